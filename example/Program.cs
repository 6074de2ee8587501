// The host's part, and no more: starts the app on a phone whose external storage is FOLDER, as
// Android would, answers the permission request as the user would (granted, unless "deny"), and
// on the main screen taps each report named. What the screens show is printed as they show it.
//   dotnet run --project example -- FOLDER [deny] [REPORT ...]
using System;
using System.IO;
using System.Linq;
using Android;
using Android.App;
using dalririo;

if (args.Length == 0)
{
    Console.WriteLine("usage: dotnet run --project example -- FOLDER [deny] [REPORT ...]");
    return 1;
}
bool deny = args.Length > 1 && args[1] == "deny";
System.Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", Path.GetFullPath(args[0]));

Application.Context.StartActivity(typeof(SplashActivity));
if (Device.Requested != null)
    Device.AnswerPermissions(!deny);
if (deny)
{
    Device.Dialogs.Last().Press("Cancel");
    return 0;
}

foreach (string report in args.Skip(1))
{
    var screen = Device.Current as ListActivity;
    int position = Enumerable.Range(0, screen?.ListAdapter.Count ?? 0).FirstOrDefault(i => (string)screen.ListAdapter.GetItem(i) == report, -1);
    if (position < 0)
    {
        Console.WriteLine("No report \"" + report + "\" on this screen.");
        continue;
    }
    screen.ListView.PerformItemClick(null, position, position);
    Device.Dialogs.LastOrDefault()?.Press("Ok");
}
return 0;
