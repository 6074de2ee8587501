// Stand-in for the smaller parts of the Android platform that the app names: the permission
// constants, the support library's permission calls, toasts and list widgets, and the
// namespaces that the app only names in a using.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string Internet = "android.permission.INTERNET";
            public const string AccessWifiState = "android.permission.ACCESS_WIFI_STATE";
        }
    }

    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleListItem1 = 17367043;
        }
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public interface IOnRequestPermissionsResultCallback
        {
            void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults);
        }

        /// <summary>Kept in Android.Device until the user answers it.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            Device.Requester = activity;
            Device.Requested = permissions;
            Device.RequestCode = requestCode;
            Device.Show("[permissions asked] " + string.Join(", ", permissions));
        }

        /// <summary>True for a permission that the user refused, unless refused for good.</summary>
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) =>
            Device.Refused.Contains(permission) && !Device.RefusedForGood.Contains(permission);
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        /// <summary>
        /// Every permission counts as denied until answered here, including INTERNET,
        /// ACCESS_NETWORK_STATE and ACCESS_WIFI_STATE, which Android grants at install as normal
        /// permissions.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission) =>
            Device.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
    }
}

namespace Android.Views
{
    public class View { }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast
    {
        string text;

        /// <summary>
        /// The duration and context are ignored, and the toast is recorded at once rather than
        /// shown for a time.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show()
        {
            Device.Toasts.Add(text);
            Device.Show("[toast] " + text);
        }
    }

    public interface IListAdapter
    {
        int Count { get; }
        object GetItem(int position);
    }

    public class ArrayAdapter<T> : IListAdapter
    {
        readonly IList<T> objects;

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) { this.objects = objects; }

        public int Count => objects.Count;

        public object GetItem(int position) => objects[position];
    }

    public class ListView : View
    {
        readonly ListActivity owner;

        public ListView(ListActivity owner) { this.owner = owner; }

        /// <summary>A tap on the row at this position.</summary>
        public bool PerformItemClick(View view, int position, long id)
        {
            Device.Show("[tap] " + owner.ListAdapter.GetItem(position));
            owner.Click(this, view, position, id);
            return true;
        }
    }
}

namespace Android.Support.V7.App { }
namespace Android.Provider { }
namespace Android.Util { }
namespace Android.Runtime { }
