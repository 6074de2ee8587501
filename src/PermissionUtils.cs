/*
 * Runs permission requests for an activity, which must also implement PermissionResultCallback
 * because the constructor casts it. check_permission asks Android only for the permissions still
 * missing, or calls PermissionGranted at once. The activity must pass the answer on to
 * onRequestPermissionsResult, which ends in PermissionGranted, in NeverAskAgain, or in a dialog
 * that explains the need. The list and message of the last check_permission are kept so that the
 * dialog's Ok can ask again with them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Support.V4.App;
using Android.Support.V4.Content;

namespace dalririo
{
    /// <summary>
    /// Asks for the permissions not yet granted and reports the outcome to the activity, which is
    /// also its PermissionResultCallback. Refused permissions are explained with the given message
    /// and can be asked for again.
    /// </summary>
    public class PermissionUtils
    {
        Activity current_activity;
        PermissionResultCallback permissionResultCallback;

        List<string> permission_list = new List<string>();
        string dialog_content = "";

        public PermissionUtils(Activity activity)
        {
            current_activity = activity;
            permissionResultCallback = (PermissionResultCallback)activity;
        }

        public void check_permission(List<string> permissions, string dialog_content, int request_code)
        {
            this.permission_list = permissions;
            this.dialog_content = dialog_content;

            // With read granted and write not, only write is asked for; with nothing missing, no
            // request goes out and the callback comes at once.
            string[] listPermissionsNeeded = permissions.Where(p => ContextCompat.CheckSelfPermission(current_activity, p) != Permission.Granted).ToArray();
            if (listPermissionsNeeded.Length > 0)
                ActivityCompat.RequestPermissions(current_activity, listPermissionsNeeded, request_code);
            else
                permissionResultCallback.PermissionGranted(request_code);
        }

        public void onRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Results line up with permissions by index, and anything other than Granted counts as
            // refused.
            List<string> refused = permissions.Where((p, i) => grantResults[i] != Permission.Granted).ToList();
            if (refused.Count == 0)
            {
                permissionResultCallback.PermissionGranted(requestCode);
                return;
            }

            // Android no longer explains a permission that was refused for good.
            if (refused.Any(p => !ActivityCompat.ShouldShowRequestPermissionRationale(current_activity, p)))
            {
                // One permission refused for good is enough to end here, even if the others could
                // still be asked for again.
                permissionResultCallback.NeverAskAgain(requestCode);
                return;
            }

            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(current_activity);
            alert.SetMessage(dialog_content);
            alert.SetPositiveButton("Ok", (sender, args) => check_permission(permission_list, dialog_content, requestCode));
            alert.SetNegativeButton("Cancel", (sender, args) =>
            {
                // Checks the whole saved list, not only the permissions just refused, so grants
                // from an earlier round count.
                List<string> granted = permission_list.Where(p => ContextCompat.CheckSelfPermission(current_activity, p) == Permission.Granted).Distinct().ToList();
                if (granted.Count == 0)
                    permissionResultCallback.PermissionDenied(requestCode);
                else
                    permissionResultCallback.PartialPermissionGranted(requestCode, granted);
            });
            alert.Show();
        }
    }
}
