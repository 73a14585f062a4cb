using Android.App;
using Android.Content;

namespace PushSharp.Client
{
    /// <summary>
    /// Turns GCM's intents into calls: a REGISTRATION becomes OnRegistered, OnUnRegistered, OnRecoverableError or
    /// OnError, a RECEIVE becomes OnMessage, and a RETRY registers again.
    /// </summary>
    public abstract class PushHandlerServiceBase : IntentService
    {
        private readonly string[] senderIds;

        protected PushHandlerServiceBase(params string[] senderIds)
        {
            this.senderIds = senderIds;
        }

        protected abstract void OnRegistered(Context context, string registrationId);

        protected abstract void OnUnRegistered(Context context, string registrationId);

        protected abstract void OnMessage(Context context, Intent intent);

        protected abstract void OnError(Context context, string errorId);

        /// <summary>
        /// Returning true asks for the registration to be tried again.
        /// </summary>
        protected virtual bool OnRecoverableError(Context context, string errorId)
        {
            return true;
        }

        protected override void OnHandleIntent(Intent intent)
        {
            // Intents with any other action are ignored.
            switch (intent.Action)
            {
                case PushClient.IntentFromGcmRegistrationCallback:
                    string registrationId = intent.GetStringExtra("registration_id");
                    string unregistered = intent.GetStringExtra("unregistered");
                    string error = intent.GetStringExtra("error");
                    // A registration id wins over the other extras. An empty id falls through,
                    // while an unregistered extra counts even when it is empty.
                    if (!string.IsNullOrEmpty(registrationId))
                    {
                        OnRegistered(this, registrationId);
                    }
                    else if (unregistered != null)
                    {
                        OnUnRegistered(this, unregistered);
                    }
                    else if (error == "SERVICE_NOT_AVAILABLE")
                    {
                        if (OnRecoverableError(this, error))
                        {
                            // Registers again at once, with the sender ids given to the
                            // constructor.
                            PushClient.Register(this, senderIds);
                        }
                    }
                    else
                    {
                        OnError(this, error);
                    }
                    break;
                case PushClient.IntentFromGcmMessage:
                    OnMessage(this, intent);
                    break;
                case PushClient.IntentFromGcmLibraryRetry:
                    // This is the same registration as the recoverable case, but
                    // OnRecoverableError is not asked first.
                    PushClient.Register(this, senderIds);
                    break;
            }
        }
    }
}
