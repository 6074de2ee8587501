using System;
using System.IO;
using System.Linq;
using Android;
using Android.App;
using Android.OS;
using Android.Telephony;
using SQLitePCL;
using Xunit;

// logic and the stand-in's screen are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace dalririo.Tests
{
    /// <summary>
    /// A fresh phone for each test: its storage in a new folder, the screen and logic cleared.
    /// </summary>
    public abstract class Phone
    {
        protected readonly string Folder = Directory.CreateTempSubdirectory("phone").FullName;
        protected string DataFile => Folder + "/Android/data/BACData/licmdbcust.s3db";

        protected Phone()
        {
            System.Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", Folder);
            System.Environment.SetEnvironmentVariable("ANDROID_DATA", Folder + "/system");
            Build.VERSION.SdkInt = BuildVersionCodes.Q;
            Device.Reset();
            SmsManager.Default.Sent.Clear();
            logic.isFamily = false;
        }

        /// <summary>Starts the app as Android does; the user answers a permission request.</summary>
        protected void Launch(bool grant = true)
        {
            Application.Context.StartActivity(typeof(SplashActivity));
            if (Device.Requested != null) Device.AnswerPermissions(grant);
        }

        /// <summary>An empty data file made from src/schema.sql.</summary>
        protected static void MakeDataFile(string file)
        {
            Batteries_V2.Init();
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            raw.sqlite3_open(file, out sqlite3 db);
            Assert.Equal(raw.SQLITE_OK, raw.sqlite3_exec(db, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql"))));
            db.Dispose();
        }

        /// <summary>Launches the app on an empty data file: logic.db is open on it.</summary>
        protected void Open()
        {
            MakeDataFile(DataFile);
            Launch();
        }

        protected static void Insert(string table, string columns, params string[] values) =>
            logic.db.sqldb.ExecSQL("INSERT INTO " + table + " (" + columns + ") VALUES (" + string.Join(",", values.Select(v => "?")) + ")",
                values.Select(v => (Java.Lang.Object)v).ToArray());

        /// <summary>A policy of client F1/1, with the dates given.</summary>
        protected static void Policy(string no, string next_premium, string issue_date = "2010-06-01", string mode = "Q",
            string pr_end_date = "2099-01-01", string mat_date = "2099-01-01", string loan_dt = "") =>
            Insert("policies", "policy_no, familycode, perscode, plan, payment_mode, premium, tpremium, sum_assured, issue_date, next_premium, pr_end_date, mat_date, loan_dt",
                no, "F1", "1", "814", mode, "1000", "1045", "100000", issue_date, next_premium, pr_end_date, mat_date, loan_dt);

        protected static string Day(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");

        protected static Bundle Filter(params string[] keysAndValues)
        {
            Bundle b = new Bundle();
            for (int i = 0; i < keysAndValues.Length; i += 2) b.PutString(keysAndValues[i], keysAndValues[i + 1]);
            return b;
        }
    }
}
