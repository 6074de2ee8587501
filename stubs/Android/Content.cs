// Stand-in for Android.Content, Android.Content.PM and Android.Net of the Android platform.
// The app's private data folder is $ANDROID_DATA/data/PACKAGE, as on a phone (ANDROID_DATA
// defaults to /data).
using System;
using Android.App;

namespace Android.Content
{
    public class Context
    {
        public string PackageName => "dalririo.dalririo";

        public PM.ApplicationInfo ApplicationInfo => new PM.ApplicationInfo
        {
            DataDir = (System.Environment.GetEnvironmentVariable("ANDROID_DATA") ?? "/data") + "/data/" + PackageName
        };

        /// <summary>Creates the activity and runs OnCreate, then OnResume, as Android does.</summary>
        public void StartActivity(Type type)
        {
            Activity activity = (Activity)Activator.CreateInstance(type);
            Device.Activities.Add(activity);
            Device.Show("[screen] " + type.Name);
            activity.Launch();
        }

        public void StartActivity(Intent intent)
        {
            Device.Intents.Add(intent);
            Device.Show("[intent] " + intent.Action + " " + intent.Data);
        }
    }

    public class Intent
    {
        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }

        public Intent SetAction(string action) { Action = action; return this; }

        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }

    public class ApplicationInfo
    {
        public string DataDir { get; set; }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => text;
    }
}

namespace Android.Content.Res { }
