using Android.Content;

namespace PushSharp.Client
{
    /// <summary>
    /// Receives GCM's intents and hands each, with its action and extras, to the app's push service.
    /// </summary>
    public class PushHandlerBroadcastReceiverBase<TService> : BroadcastReceiver where TService : PushHandlerServiceBase
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var serviceIntent = new Intent(context, typeof(TService));
            serviceIntent.SetAction(intent.Action);
            if (intent.Extras != null)
            {
                serviceIntent.PutExtras(intent.Extras);
            }
            context.StartService(serviceIntent);
        }
    }
}
