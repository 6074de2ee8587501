// Stand-in for the phone that the app runs on: what the Android platform would show the user
// (toasts, dialogs, lists, started screens and intents) is printed and kept here, with the
// permissions that the user has answered, so that the host (the example, the tests) can read
// the screen and answer as the user would.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Android
{
    public static class Device
    {
        public static readonly List<string> Toasts = new List<string>();
        public static readonly List<AlertDialog> Dialogs = new List<AlertDialog>();
        public static readonly List<Intent> Intents = new List<Intent>();
        public static readonly List<Activity> Activities = new List<Activity>();

        public static readonly HashSet<string> Granted = new HashSet<string>();
        public static readonly HashSet<string> Refused = new HashSet<string>();
        public static readonly HashSet<string> RefusedForGood = new HashSet<string>();

        // The last permission request, waiting for the user's answer.
        public static Activity Requester;
        public static string[] Requested;
        public static int RequestCode;

        /// <summary>The screen in front: the last started activity that has not finished.</summary>
        public static Activity Current => Activities.LastOrDefault(a => !a.IsFinishing);

        public static void Show(string what) => Console.WriteLine(what);

        /// <summary>
        /// The user answers the last permission request; the result is delivered to the activity
        /// that asked, as Android does.
        /// </summary>
        public static void AnswerPermissions(bool grant, bool forGood = false)
        {
            Activity requester = Requester;
            string[] asked = Requested;
            Requester = null;
            Requested = null;
            foreach (string p in asked)
            {
                (grant ? Granted : Refused).Add(p);
                if (grant) Refused.Remove(p);
                else if (forGood) RefusedForGood.Add(p);
            }
            Permission[] results = asked.Select(p => Granted.Contains(p) ? Permission.Granted : Permission.Denied).ToArray();
            requester.OnRequestPermissionsResult(RequestCode, asked, results);
        }

        public static void Reset()
        {
            Toasts.Clear(); Dialogs.Clear(); Intents.Clear(); Activities.Clear();
            Granted.Clear(); Refused.Clear(); RefusedForGood.Clear();
            Requester = null; Requested = null;
        }
    }
}
