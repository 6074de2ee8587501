// Stand-in for Android.OS of the Android platform. External storage is the folder named by the
// EXTERNAL_STORAGE variable, as on a phone (default /sdcard); the SDK level is a setting that
// starts at 29.
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void PutString(string key, string value) => values[key] = value;
        public void PutDouble(string key, double value) => values[key] = value;
        public void PutInt(string key, int value) => values[key] = value;

        public string GetString(string key) => values.TryGetValue(key, out object v) ? v as string : null;
        public double GetDouble(string key) => values.TryGetValue(key, out object v) && v is double d ? d : 0;
        public int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
    }

    public enum BuildVersionCodes { Q = 29, R = 30 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Q;
            public static string Sdk => ((int)SdkInt).ToString();
        }
    }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory =>
            new Java.IO.File(System.Environment.GetEnvironmentVariable("EXTERNAL_STORAGE") ?? "/sdcard");
    }
}
