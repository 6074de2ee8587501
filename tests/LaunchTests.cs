/*
 * Checks start-up through the device model: which screen the splash opens, where the app keeps its
 * files at each SDK level, and how refused permissions are handled. Launch starts SplashActivity
 * and answers its permission request, and the test then reads the dialogs, permission requests and
 * intents the device recorded.
 */
using System.Linq;
using Android;
using Android.OS;
using Xunit;

namespace dalririo.Tests
{
    public class LaunchTests : Phone
    {
        [Fact]
        public void Launch_with_a_data_file_opens_the_main_screen_on_it()
        {
            Open();

            Assert.IsType<Activity1>(Device.Current);
            Assert.True(logic.isActivity1);
            // The data file that Open made is found and opened.
            Assert.True(logic.db.DatabaseAvailable);
            Assert.True(logic.db.sqldb.IsOpen);
        }

        [Fact]
        public void Launch_without_a_data_file_opens_the_import_screen()
        {
            Launch();

            Assert.IsType<activity_agent_import>(Device.Current);
            Assert.False(logic.isActivity1);
        }

        [Fact]
        public void Paths_follow_external_storage_up_to_sdk_29_then_the_apps_own_folder()
        {
            // Phone sets SDK Q, so every path sits under the external storage folder.
            Launch();
            Assert.Equal(Folder + "/Android/data/BACData", logic.path);
            Assert.Equal(Folder + "/Android/data/BLIM/import/", logic.gImportpath);
            Assert.Equal(Folder + "/Android/data/BLIM/data/", logic.dataPath);

            // From SDK R the paths move under ANDROID_DATA, in data/ and the package name.
            // Launching again recomputes them.
            Build.VERSION.SdkInt = BuildVersionCodes.R;
            Launch();
            string own = Folder + "/system/data/dalririo.dalririo/";
            Assert.Equal(own, logic.path);
            Assert.Equal(own + "Android/data/BLIM/data/", logic.dataPath);
            Assert.Equal(own + "Android/data/BLIM/shared/", logic.sharePath);
        }

        [Fact]
        public void Refused_permissions_are_explained_asked_again_then_sent_to_settings_or_the_app_closes()
        {
            string message = logic.productname + " requires permissions in order to work. Please grant permissions.";
            Launch(grant: false);
            Assert.Equal(message, Device.Dialogs.Single().Message);

            Device.Dialogs.Single().Press("Ok");
            // Ok asks again for six permissions, and refusing them brings a second dialog.
            Assert.Equal(6, Device.Requested.Length);
            Device.AnswerPermissions(false);
            Device.Dialogs.Single().Press("Cancel");
            // Cancel on that dialog brings the app's own dialog, whose Ok opens the settings page
            // for the package.
            var own = Device.Dialogs.Single();
            Assert.Equal(logic.productname, own.Title);
            Assert.Equal(message, own.Message);
            own.Press("Ok");
            Assert.Equal("android.settings.APPLICATION_DETAILS_SETTINGS", Device.Intents.Single().Action);
            Assert.Equal("package:dalririo.dalririo", Device.Intents.Single().Data.ToString());

            // Some granted: the same message, whose Cancel closes the splash.
            Device.Granted.Add(Manifest.Permission.Internet);
            Launch(grant: false);
            // The first Cancel leads to one more dialog, and its Cancel finishes the splash.
            Device.Dialogs.Single().Press("Cancel");
            Device.Dialogs.Single().Press("Cancel");
            Assert.True(Device.Activities.Last().IsFinishing);
            Assert.Empty(Device.Dialogs);

            // Refused for good: Android explains nothing more.
            Device.Granted.Clear();
            Android.App.Application.Context.StartActivity(typeof(SplashActivity));
            Device.AnswerPermissions(false, forGood: true);
            Assert.Empty(Device.Dialogs);
        }
    }
}
