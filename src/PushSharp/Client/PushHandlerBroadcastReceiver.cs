/*
 * Receives Google Cloud Messaging broadcasts and turns them into registration syncing and article
 * notifications. The receiver declares which GCM intents it accepts and hands them to
 * PushHandlerService, whose base class dispatches to the overrides here. On registration the new
 * token is compared with the one saved in user preferences and, if different, posted to the
 * backend on a thread-pool thread. On a message, an "ALERT" extra is parsed and only ARTICLE
 * messages become notifications. Both notification builders share Constants.NOTIFICATION_COUNTER
 * for ids and request codes and APHUtilities.NotificationDatetime to limit how often a sound
 * plays.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using PushSharp.Client;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using ZenriRen;
using Android.Media;
using ZenriRen.Models;
using Newtonsoft.Json;
using ZenriRen.Services;
using ZenriRen.Util;
using Android.Support.V4.App;
using System.Threading;

namespace PushSharp.Client
{
    /// <summary>
    /// Only broadcasts sent with the GCM send permission are delivered, and the three filters cover
    /// incoming messages, registration results and retry requests.
    /// </summary>
    [BroadcastReceiver(Permission = "com.google.android.c2dm.permission.SEND")]
    [IntentFilter(new string[] { "com.google.android.c2dm.intent.RECEIVE" }, Categories = new string[] { "@PACKAGE_NAME@" })]
    [IntentFilter(new string[] { "com.google.android.c2dm.intent.REGISTRATION" }, Categories = new string[] { "@PACKAGE_NAME@" })]
    [IntentFilter(new string[] { "com.google.android.gcm.intent.RETRY" }, Categories = new string[] { "@PACKAGE_NAME@" })]
    public class PushHandlerBroadcastReceiver : PushHandlerBroadcastReceiverBase<PushHandlerService>
    {
        public const string TAG = "PushSharp-GCM";

        // This broadcast receiver is provided by PushSharp.Client.Android. It handles all of the receiving and passing
        // off to your service.

        public static string[] SENDER_IDS = new string[] { "YOUR_GCM_SENDER_ID" };
    }

    /// <summary>
    /// Required intent service to be implemented. This class will receive
    /// the messages from the push notification service as well as registration and error events.
    /// </summary>
    [Service] // Must use the service tag
    public class PushHandlerService : PushHandlerServiceBase
    {
        /// <summary>
        /// Required entry point to handle messages
        /// </summary>
        public PushHandlerService() : base(PushHandlerBroadcastReceiver.SENDER_IDS) { }

        /// <summary>
        /// Invoked when the app successfully registers with GCM server
        /// </summary>
        /// <param name="context"></param>
        /// <param name="registrationId"></param>
        protected override void OnRegistered(Context context, string registrationId)
        {
            string oldregId = Utility.GetUserPreference("REGISTERID");

            Log.Verbose(PushHandlerBroadcastReceiver.TAG, "GCM Registered: New REGID : " + registrationId + 
                            " =========  Old REGID : "+oldregId);

            // The token is stored only once the backend call returns true, so a failed call is
            // sent again at the next registration.
            if (string.IsNullOrEmpty(oldregId) || (!oldregId.Equals(registrationId)))
            {
                // The as cast yields null when the context is not an Activity; Subscribe uses the
                // activity only for its error message and exception handler.
                Subscribe(context as Activity, registrationId);
            }
        }

        /// <summary>
        /// Invoked when the app successfully unregisters with GCM server
        /// </summary>
        /// <param name="context"></param>
        /// <param name="registrationId"></param>
        protected override void OnUnRegistered(Context context, string registrationId)
        {
            Log.Verbose(PushHandlerBroadcastReceiver.TAG, "GCM Unregistered: " + registrationId);
        }

        /// <summary>
        /// Invoked when the app receives the notification/message from the push notification service
        /// </summary>
        /// <param name="context"></param>
        /// <param name="intent"></param>
        protected override void OnMessage(Context context, Intent intent)
        {
            Log.Info(PushHandlerBroadcastReceiver.TAG, "VelnoTec GCM Message Received......!");
           
            try
            {
                string messageText = string.Empty;

                if (intent != null && intent.Extras != null)
                {
                    // Keys are upper-cased before comparing, so "alert" or "Alert" also match; if
                    // several keys match, the last one read wins.
                    foreach (var key in intent.Extras.KeySet())
                    {
                        if (key.ToUpper().Equals("ALERT"))
                        {
                            messageText = intent.Extras.Get(key).ToString();
                        }
                    }
                }

                if (string.IsNullOrEmpty(messageText))
                    return;

                string notificationType = "";
                string notificationMsg = "BrataVel";

                // Text without a caret keeps the empty type, so it never reaches the ARTICLE
                // branch and shows nothing.
                if (messageText.Contains("^"))
                {
                    // Field 1 is the type and field 3 the shown text, both upper-cased; for
                    // example "a^article^b^Hello" gives type "ARTICLE" and text "HELLO". Fewer
                    // than four fields throws IndexOutOfRangeException, which the catch below only
                    // logs.
                    string[] msgDtls = messageText.Split('^');
                    notificationType = msgDtls[1].ToUpper();
                    notificationMsg = msgDtls[3].ToUpper();
                }

                Intent uiIntent = null;

                if (notificationType.Equals("ARTICLE"))
                {
                    uiIntent = new Intent(Application.Context, typeof(InnerArticleActivity));
                    // The whole raw alert text is passed on, not just the parsed fields, so the
                    // article screen receives every caret-separated part.
                    uiIntent.PutExtra("NOTIFICATIONMSG", messageText);
                    // ClearTop with ReorderToFront brings an existing article screen forward
                    // instead of stacking another copy.
                    uiIntent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.ReorderToFront);
                    CreateNotification("BrataVel", notificationMsg, uiIntent);
                }
            }
            catch (Exception exception)
            {

                // Any failure while parsing or notifying is logged and swallowed, so one bad
                // message never stops the service.
                Log.Debug("BrataVel", exception.Message);
            }
        }

        /// <summary>
        /// Invoked when the app receives/handles an error event
        /// </summary>
        /// <param name="context"></param>
        /// <param name="errorId"></param>
        /// <returns></returns>
        protected override bool OnRecoverableError(Context context, string errorId)
        {
            Log.Warn(PushHandlerBroadcastReceiver.TAG, "Recoverable Error: " + errorId);
            // Defers to the base class, whose result decides whether the error is treated as
            // recoverable.
            return base.OnRecoverableError(context, errorId);
        }

        /// <summary>
        /// Invoked when the app receives message from the notification service as unrecoverable
        /// </summary>
        /// <param name="context"></param>
        /// <param name="errorId"></param>
        protected override void OnError(Context context, string errorId)
        {
            Log.Error(PushHandlerBroadcastReceiver.TAG, "GCM Error: " + errorId);
        }

        /// <summary>
        /// Change Notification Layout and show the notification to the user
        /// </summary>
        /// <param name="title"></param>
        /// <param name="desc"></param>
        /// <param name="uiIntent"></param>
        public void CreateNotification(string title, string desc, Intent uiIntent)
        {
            try
            {
                NotificationManager notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;
                var notificaitonBuilder = new NotificationCompat.Builder(this);

                // Using the counter as request code gives each notification its own pending
                // intent, so UpdateCurrent does not overwrite the extras of notifications already
                // shown.
                var uiPendingIntent = PendingIntent.GetActivity(
                                                                Application.Context,
                                                                Constants.NOTIFICATION_COUNTER,
                                                                uiIntent,
                                                                PendingIntentFlags.UpdateCurrent);

                notificaitonBuilder.SetContentIntent(uiPendingIntent);

                notificaitonBuilder.SetSmallIcon(Resource.Drawable.ic_stat_notification);
                notificaitonBuilder.SetAutoCancel(true);
                notificaitonBuilder.SetContentTitle(title);
                notificaitonBuilder.SetNumber(Constants.NOTIFICATION_COUNTER);
                notificaitonBuilder.SetContentText(desc);

                Android.App.Notification notification = notificaitonBuilder.Build();

                // Sound plays only if more than five seconds have passed since the last sounded
                // notification: last sound at 10:00:00, a notification at 10:00:03 is silent, one
                // at 10:00:06 plays and resets the timestamp.
                if(APHUtilities.NotificationDatetime.AddSeconds(5) < DateTime.Now)
                {
                    notification.Sound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                    APHUtilities.NotificationDatetime = DateTime.Now;
                }

                // The counter doubles as notification id, so each notification is added beside
                // earlier ones instead of replacing them.
                notificationManager.Notify(Constants.NOTIFICATION_COUNTER, notification);

                // Incremented only after Notify succeeds; if an earlier step throws, the next
                // notification reuses the same id and request code.
                Constants.NOTIFICATION_COUNTER++;
            }
            catch (Exception exception)
            {
                Log.Debug("BrataVel", exception.Message);
            }
        }

        /// <summary>
        /// Same steps as CreateNotification but taking the system service and builder context from
        /// the given activity, so it can be called without this service; it shares the same counter
        /// and sound timestamp.
        /// </summary>
        public static void createNotification(string title, string desc, Intent uiIntent,Activity activity)
        {
            try
            {
                NotificationManager notificationManager = activity.GetSystemService(Context.NotificationService) as NotificationManager;
                var notificaitonBuilder = new NotificationCompat.Builder(activity);

                var uiPendingIntent = PendingIntent.GetActivity(
                                                                Application.Context,
                                                                Constants.NOTIFICATION_COUNTER,
                                                                uiIntent,
                                                                PendingIntentFlags.UpdateCurrent);

                notificaitonBuilder.SetContentIntent(uiPendingIntent);

                notificaitonBuilder.SetSmallIcon(Resource.Drawable.ic_stat_notification);
                notificaitonBuilder.SetAutoCancel(true);
                notificaitonBuilder.SetContentTitle(title);
                notificaitonBuilder.SetNumber(Constants.NOTIFICATION_COUNTER);
                notificaitonBuilder.SetContentText(desc);


                Android.App.Notification notification = notificaitonBuilder.Build();

                if (APHUtilities.NotificationDatetime.AddSeconds(5) < DateTime.Now)
                {
                    notification.Sound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                    APHUtilities.NotificationDatetime = DateTime.Now;
                }

                notificationManager.Notify(Constants.NOTIFICATION_COUNTER, notification);

                Constants.NOTIFICATION_COUNTER++;
            }
            catch (Exception exception)
            {
                Log.Debug("BrataVel", exception.Message);
            }
        }

        private void Subscribe(Activity activity, string registrationId)
        {
            try
            {
                // When no network is available nothing is sent and the preference stays old, so
                // the next registration tries again.
                if (Utility.ISNETWORKAVAILABLE)
                {
                    if (string.IsNullOrEmpty(registrationId))
                    {
                        Utility.ShowMessage(activity, "No Registration Id Found", "BrataVel");
                        return;
                    }

                    // The backend call runs on a thread-pool thread, so Subscribe returns before
                    // it finishes and the outer catch cannot see its exceptions.
                    ThreadPool.QueueUserWorkItem((state) =>
                    {
                        try
                        {
                            Boolean tokensaveResult = NetworkAPI.RegisterOrUpdateDeviceToken(Utility.GetUserPreference("DeviceUniqueId"),registrationId);
                            // The new token is stored only on success, so OnRegistered will still
                            // see it as different and retry later.
                            if (tokensaveResult)
                                Utility.SetUserPreference("REGISTERID", registrationId);
                        }
                        catch (Exception exception)
                        {
                            Log.Error("BrataVel", exception.Message);
                        }
                    });
                }
            }
            catch (Exception exception) {
                // Reached only for failures before the work item is queued, such as in the network
                // check or the message dialog.
                Utility.DismissProgessDialog();
                BrataVelExceptionHandler.Instance.HandleExceptions(exception, activity);
            }
        }
    }
}
