using System;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace PushSharp.Client
{
    /// <summary>
    /// Registers the device with Google's push service (GCM) and checks that the app is set up for it.
    /// </summary>
    public static class PushClient
    {
        public const string IntentFromGcmRegistrationCallback = "com.google.android.c2dm.intent.REGISTRATION";
        public const string IntentFromGcmMessage = "com.google.android.c2dm.intent.RECEIVE";
        public const string IntentFromGcmLibraryRetry = "com.google.android.gcm.intent.RETRY";
        public const string IntentToGcmRegistration = "com.google.android.c2dm.intent.REGISTER";
        public const string IntentToGcmUnregistration = "com.google.android.c2dm.intent.UNREGISTER";
        public const string PermissionGcmIntents = "com.google.android.c2dm.permission.SEND";
        public const string PermissionGcmReceive = "com.google.android.c2dm.permission.RECEIVE";

        /// <summary>
        /// GCM needs Android 2.2 (API level 8) or later.
        /// </summary>
        public static void CheckDevice(Context context)
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.Froyo)
            {
                throw new InvalidOperationException("Device must be at least API Level 8 (instead of " + (int)Build.VERSION.SdkInt + ")");
            }
        }

        /// <summary>
        /// The manifest must define the app's C2D_MESSAGE permission, ask for GCM's receive permission, and hold a
        /// receiver that only GCM may send to.
        /// </summary>
        public static void CheckManifest(Context context)
        {
            var packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, PackageInfoFlags.Permissions | PackageInfoFlags.Receivers);
            string permissionName = context.PackageName + ".permission.C2D_MESSAGE";

            if (!packageInfo.Permissions.Any(p => p.Name == permissionName))
            {
                throw new InvalidOperationException("Application does not define permission: " + permissionName);
            }
            if (!packageInfo.RequestedPermissions.Contains(PermissionGcmReceive))
            {
                throw new InvalidOperationException("Application does not use permission: " + PermissionGcmReceive);
            }
            if (!packageInfo.Receivers.Any(r => r.Permission == PermissionGcmIntents))
            {
                throw new InvalidOperationException("No receiver allowed to receive " + PermissionGcmIntents);
            }
        }

        /// <summary>
        /// GCM answers with a REGISTRATION intent that carries the registration id.
        /// </summary>
        public static void Register(Context context, params string[] senderIds)
        {
            var intent = new Intent(IntentToGcmRegistration);
            intent.PutExtra("sender", string.Join(",", senderIds));
            context.StartService(intent);
        }

        public static void UnRegister(Context context)
        {
            context.StartService(new Intent(IntentToGcmUnregistration));
        }
    }
}
