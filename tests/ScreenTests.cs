/*
 * These tests drive app launches and the main report screen on the device that Phone provides, and
 * check the resulting toasts, dialogs and current activity. The import test launches three times:
 * first with no zip, then with a zip that lacks the data file, then with a complete zip. After the
 * complete import it checks the client list, the logo path and a path-escaping entry. The report
 * test seeds one client and one policy, taps reports by their labels and reads the dialogs that
 * open. It ends by checking that Activity1 reports a data file it cannot open.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using Android;
using Android.App;
using Android.Database.Sqlite;
using Xunit;

namespace dalririo.Tests
{
    public class ScreenTests : Phone
    {
        /// <summary>
        /// Writes one client row into a fresh data file, then packs agent.zip. The data file goes
        /// in only when withDataFile is true, so the same helper also builds a zip that must fail
        /// to import.
        /// </summary>
        void PlaceZip(bool withDataFile)
        {
            string made = Folder + "/made.s3db";
            File.Delete(made);
            MakeDataFile(made);
            var db = SQLiteDatabase.OpenDatabase(made, null, DatabaseOpenFlags.OpenReadwrite);
            db.ExecSQL("INSERT INTO client (familycode, perscode, name) VALUES (?, ?, ?)", new Java.Lang.Object[] { "F1", "1", "Imported Client" });
            db.Close();
            // ZipArchiveMode.Create refuses to open an existing file, so a zip left by the earlier
            // call must be deleted first.
            File.Delete(logic.gImportpath + "agent.zip");
            using var zip = ZipFile.Open(logic.gImportpath + "agent.zip", ZipArchiveMode.Create);
            if (withDataFile) zip.CreateEntryFromFile(made, logic.dbName);
            zip.CreateEntry("Profile/logo.png").Open().Dispose();
            // The name climbs out of the extraction folder; the last assertion of the import test
            // checks it is not written to gPath.
            zip.CreateEntry("../outside.txt").Open().Dispose();
        }

        [Fact]
        public void Import_unzips_the_agents_data_and_opens_the_main_screen_on_it()
        {
            Launch();
            Assert.Equal("Place your data zip in " + logic.gImportpath + " and open " + logic.productname + " again.", Device.Toasts.Single());

            PlaceZip(withDataFile: false);
            Launch();
            Assert.Equal("Import of agent.zip failed.", Device.Toasts.Last());
            // A failed import leaves the import activity on screen.
            Assert.IsType<activity_agent_import>(Device.Current);

            PlaceZip(withDataFile: true);
            Launch();
            Assert.IsType<Activity1>(Device.Current);
            Assert.True(logic.isActivity1);
            Assert.Equal("Imported Client", logic.db.getClientList("Client List", new Android.OS.Bundle()).Single().Name);
            Assert.Equal(logic.dataPath + "Profile/logo.png", logic.getLogoFile());
            Assert.False(File.Exists(logic.gPath + "outside.txt"));
        }

        [Fact]
        public void Main_screen_runs_the_tapped_report_on_the_data_file()
        {
            Open();
            Insert("client", "familycode, perscode, name, mobileno", "F1", "1", "Asha", "9876543210");
            Policy("P100", Day(-40));
            var screen = (ListActivity)Device.Current;
            // Single finds the one adapter position whose label matches and throws if that label
            // is missing or duplicated.
            void Tap(string report) => screen.ListView.PerformItemClick(null, Enumerable.Range(0, screen.ListAdapter.Count).Single(i => (string)screen.ListAdapter.GetItem(i) == report), 0);

            Assert.Equal(19, screen.ListAdapter.Count);
            Tap("Outstanding List");
            var rows = Device.Dialogs.Single();
            Assert.Equal("Outstanding List", rows.Title);
            // The row lists name, policy number, premium with its mode and the FUP date, taken
            // from Day(-40).
            Assert.StartsWith("Asha | P100 | " + logic.toCurrency(1000) + " Quarterly | FUP " + logic.formatDate(Day(-40)), rows.Message);
            Assert.Contains(" | 1 due, ", rows.Message);
            rows.Press("Ok");

            Tap("Client List");
            Assert.StartsWith("Asha | 9876543210 | DOB N/A", Device.Dialogs.Single().Message);
            Device.Dialogs.Single().Press("Ok");

            Tap("Lapsed List");
            // A report with no rows shows a toast instead of opening a dialog.
            Assert.Equal("No records found", Device.Toasts.Single());
            Assert.Empty(Device.Dialogs);

            // A new Database replaces the one holding the opened file, so the next start of
            // Activity1 must show the open-failure toast.
            logic.db = new Database();
            Application.Context.StartActivity(typeof(Activity1));
            Assert.StartsWith("The data file could not be opened", Device.Toasts.Last());
        }
    }
}
