/*
 * Callback contract for the outcome of a permission request, each method receiving the originating
 * request code.
 */
using System;
using System.Collections.Generic;

namespace dalririo
{
    public interface PermissionResultCallback
    {
        void PermissionGranted(int request_code);

        void PartialPermissionGranted(int request_code, List<String> granted_permissions);

        void PermissionDenied(int request_code);


        void NeverAskAgain(int request_code);

    }
}
