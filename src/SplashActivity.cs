/*
 * Launcher splash screen that asks for a fixed set of permissions on every resume through
 * PermissionUtils and reacts to the outcome through its PermissionResultCallback methods. A full
 * grant sets up shared storage paths and the database on logic, then opens one of two activities.
 * A partial grant or a denial shows a dialog that either opens the app settings or closes the
 * splash. The system's permission result is passed to the PermissionUtils instance that OnResume
 * creates, so OnResume must run before that result arrives.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Content.PM;
using System;
using Android.Content;
using Android.Net;
using Permission = Android.Content.PM.Permission;
using Android.Support.V4.App;
using System.Collections.Generic;

namespace dalririo
{
    [Activity(Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : Activity, PermissionResultCallback, ActivityCompat.IOnRequestPermissionsResultCallback
    {
        const int RequestLocationId = 0;

        PermissionUtils permission;
        List<string> permissions = new List<string>();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
       
        }

        public void PermissionGranted(int request_code)
        {
            checkRegistration();
        }

        public void PartialPermissionGranted(int request_code, List<string> granted_permissions)
        {
            showPermissionMsg();
     
        }

        public void PermissionDenied(int request_code)
        {
            showPermissionMsg();
        }

        /// <summary>
        /// Left empty, so this outcome shows no dialog and never reaches checkRegistration.
        /// </summary>
        public void NeverAskAgain(int request_code)
        {
           
        }

        void showPermissionMsg()
        {
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
            // Ok opens this package's details page in system settings, where permissions can be
            // granted by hand; any failure to start it is shown through logic.msg.
            alert.SetPositiveButton("Ok", (sender, args) => {

               try
                {
                    Intent intent = new Intent();
                    intent.SetAction("android.settings.APPLICATION_DETAILS_SETTINGS");
                    Android.Net.Uri uri = Android.Net.Uri.Parse("package:" + Android.App.Application.Context.PackageName);
                    intent.SetData(uri);
                    StartActivity(intent);
                }
                catch (Exception e)
                {
                    logic.msg(this, e.Message);
                }

            });

            // Cancel closes the splash without going on.
            alert.SetNegativeButton("Cancel", (sender, args) => {
                Finish();
            });

            alert.SetMessage(logic.productname + " requires permissions in order to work. Please grant permissions.");
            alert.SetTitle(logic.productname);
            alert.Show();
        }

        protected override void OnResume()
        {
            permissions.Add(Android.Manifest.Permission.WriteExternalStorage);
            permissions.Add(Android.Manifest.Permission.ReadExternalStorage);
            permissions.Add(Android.Manifest.Permission.AccessNetworkState);
            permissions.Add(Android.Manifest.Permission.ReadPhoneState);
            permissions.Add(Android.Manifest.Permission.Internet);
            permissions.Add(Android.Manifest.Permission.AccessWifiState);

            // A fresh PermissionUtils bound to this activity is built on each resume, replacing
            // the one OnRequestPermissionsResult forwards to.
            permission = new PermissionUtils(this);
            permission.check_permission(permissions, logic.productname + " requires permissions in order to work. Please grant permissions.", 1);
            base.OnResume();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Depends on OnResume having assigned permission; the field is null before then.
            permission.onRequestPermissionsResult(requestCode, permissions, grantResults);
        }


        void checkRegistration()
        {

            string sdpath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;

            // Default data location under external storage, kept unless the version check below
            // replaces it.
            logic.path = System.IO.Path.Combine(sdpath, "Android/data/BACData");

            logic.upc = "BACON";

            // Above Android 10 (Q), both logic.path and sdpath switch to the app's private data
            // directory, so gPath and every path built from it move there too.
            if (Build.VERSION.SdkInt > BuildVersionCodes.Q)
            {
                logic.path = this.ApplicationInfo.DataDir + "/";
                sdpath = this.ApplicationInfo.DataDir + "/";
            }

            logic.importpath = logic.path + "/import/";

            logic.gPath = System.IO.Path.Combine(sdpath, "Android/data/BLIM/");
            logic.gImportpath = logic.gPath + "import/";
            logic.dataPath = logic.gPath + "data/";
            logic.sharePath = logic.gPath + "shared/";

            // The database object is created before its file is checked, on both branches.
            logic.db = new Database(this);

            // The existence of the database file decides the next screen: Activity1 if present,
            // the import activity otherwise, with isActivity1 recording which one was chosen.
            if (System.IO.File.Exists(logic.path + "/" + logic.dbName))
            {
                logic.isActivity1 = true;
                StartActivity(typeof(Activity1));
            }
            else
            {
                logic.isActivity1 = false;
                StartActivity(typeof(activity_agent_import));
            }
        }
    }
}
