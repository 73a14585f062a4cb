/*
 * Runs a settings screen with two toggle switches, one for push notifications and one for image
 * loading, and saves both through Utility user preferences. OnActivityCreated sets the title for
 * the selected language and loads the stored preferences into the switches while their shared
 * handler is detached. It then attaches Switch1_CheckedChange. The image switch only writes a
 * preference. The notification switch shows a progress dialog and runs registration or
 * unregistration on a pool thread, then returns to the UI thread for OnSuccessfulRegister,
 * OnSuccessfulUnRegister or an error message.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZenriRen.Util;
using PushSharp.Client;

namespace ZenriRen
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingsFragment : BaseFragment
    {
        public SettingsFragment(SlidingMenuSharp.SlidingMenu slideMenu)
            : base(slideMenu)
        {
        }

        public SettingsFragment()
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, 
            Bundle savedInstanceState)
        {
            // The layout is inflated with no parent, so its root's layout parameters are not
            // applied against a container here.
            View view = inflater.Inflate(Resource.Layout.Setting_layout, null);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            try
            {
                // Views are looked up through the host Activity rather than the fragment's own
                // view, because by OnActivityCreated the inflated layout is already attached to
                // it.
                var settingsmenuToggle = this.Activity.FindViewById<LinearLayout>(Resource.Id.settingsmenuToggle);

                settingsmenuToggle.Click += MenuToggle_Click;

                var loadImageSwitch = this.Activity
                    .FindViewById<ToggleButton>(Resource.Id.switchLoadImage);
                var notificationSwitch = this.Activity
                    .FindViewById<ToggleButton>(Resource.Id.notificationSwitch);

                // Detaching first stops the Checked assignments below from firing the handler,
                // which would start a register or unregister network call just from opening the
                // screen. It also prevents a double subscription if this method runs again.
                loadImageSwitch.CheckedChange -= Switch1_CheckedChange;
                notificationSwitch.CheckedChange -= Switch1_CheckedChange;

                var txtsettings = this.Activity.FindViewById<TextView>(Resource.Id.textsettings);

                // Only a case-insensitive match on TELUGU selects the Telugu title at size 32 with
                // the bold font loaded from fonts/<TeluguFont>.ttf in the assets. Every other
                // language gets the English title.
                var selected_lang = AppSettings.GetSelectedLanguage;

                if (selected_lang.ToUpper().Equals("TELUGU"))
                {
                    Utility.SetTeluguFontSizeForTablet(this.Activity, txtsettings, 32);
                    txtsettings.Text = "సెట్టింగ్స్";

                    var faceteluguheader = Android.Graphics.Typeface.CreateFromAsset(this.Activity.Assets,
                   "fonts/" + AppSettings.TeluguFont + ".ttf");

                    txtsettings.SetTypeface(faceteluguheader, Android.Graphics.TypefaceStyle.Bold);

                }

                else
                {
                    txtsettings.Text = "settings";
                }

                var notificationPreference =
                    Utility.GetUserPreference("NotificationPreferences");

                // An empty or missing value means notifications are on, which matches the
                // string.Empty that OnSuccessfulRegister stores. Any other value, such as the
                // "disabled" written by OnSuccessfulUnRegister, shows the switch off.
                if (string.IsNullOrEmpty(notificationPreference))
                {
                    notificationSwitch.Checked = true;
                }
                else
                {
                    notificationSwitch.Checked = false;
                }

                var loadImageSwitchPreference =
                    Utility.GetUserPreference("loadimagesenabled");

                // Images default to on: only a stored value equal to FALSE, ignoring case,
                // unchecks the switch. A missing value, "true" or anything else leaves it checked.
                if (!string.IsNullOrEmpty(loadImageSwitchPreference) &&
                    loadImageSwitchPreference.ToUpper().Equals("FALSE"))
                {
                    loadImageSwitch.Checked = false;
                }
                else
                {
                    loadImageSwitch.Checked = true;
                }

                // The handler is attached only after both switches show the stored state, so it
                // fires only for later changes.
                loadImageSwitch.CheckedChange += Switch1_CheckedChange;
                notificationSwitch.CheckedChange += Switch1_CheckedChange;
            }
            catch (Exception exception)
            {
                // Any failure during setup, such as a view that is not found, goes to the app-wide
                // handler.
                BrataVelExceptionHandler.Instance.HandleExceptions(exception, Activity);
            }
        }

        /// <summary>
        /// Both switches share this handler, which dispatches on Tag. NOTIFICATION takes the
        /// network paths, and any other tag is treated as the image switch. e.IsChecked is the new
        /// state.
        /// </summary>
        public void Switch1_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                var mySwitch = sender as ToggleButton;

                if (mySwitch.Tag.ToString().Equals("NOTIFICATION"))
                {
                    if (e.IsChecked)
                    {
                        // Every exit path of the worker dismisses this dialog, either in a catch
                        // block or in the success callback.
                        Utility.ShowProgessDialog(Activity, "Please Wait...");

                        // The network calls run on a pool thread to keep the UI thread free; every
                        // path back touches views only through RunOnUiThread, and none once the
                        // screen is left and the fragment has no Activity.
                        ThreadPool.QueueUserWorkItem(state =>
                        {
                            try
                            {
                                if (!Utility.ISNETWORKAVAILABLE)
                                {
                                    throw new ConnectivityException("Check your wifi or cellular data connection and retry");
                                }

                                // Connectivity and no-data exceptions from this call show their
                                // own message as an alert. Any other exception goes to the
                                // exception handler.
                                APHUtilities.NotificationRegister(Activity);

                                Activity?.RunOnUiThread(() =>
                                {
                                    OnSuccessfulRegister();
                                });
                            }
                            catch (ConnectivityException connectivityException)
                            {
                                // The preference is written only in the success callbacks. After a
                                // failure the switch keeps its new position while the stored value
                                // stays as before, and the stored value is what the switch shows
                                // the next time the screen opens.
                                Activity?.RunOnUiThread(() =>
                                {
                                    Utility.DismissProgessDialog();
                                    Utility.ShowMessage(Activity, connectivityException.Message, "BrataVel");
                                });
                            }
                            catch (NoDataAvailabilityException noDataException)
                            {
                                Activity?.RunOnUiThread(() =>
                                {
                                    Utility.DismissProgessDialog();
                                    Utility.ShowMessage(Activity, noDataException.Message, "BrataVel");
                                });
                            }
                            catch (Exception exception)
                            {
                                Activity?.RunOnUiThread(() =>
                                {
                                    Utility.DismissProgessDialog();
                                    BrataVelExceptionHandler.Instance.HandleExceptions(exception, Activity);
                                });
                            }
                        });
                    }
                    else
                    {

                        Utility.ShowProgessDialog(Activity, "Please Wait...");

                        ThreadPool.QueueUserWorkItem(state =>
                        {
                          try
                          {
                              if (!Utility.ISNETWORKAVAILABLE)
                              {
                                  throw new ConnectivityException("Check your wifi or cellular data connection and retry");
                              }

                              // Unregistration is keyed by the device id. With no id, the dialog
                              // closes and the method returns with no message and no change to the
                              // preference.
                              var deviceId =
                                  Utility.GetDeviceUniqueId(Activity);

                              if (string.IsNullOrEmpty(deviceId))
                              {
                                  Activity?.RunOnUiThread(() =>
                                  {
                                      Utility.DismissProgessDialog();
                                  });
                                  return;
                              }

                              // The server call runs first. Only after it returns does
                              // OnSuccessfulUnRegister unregister the push client and store the
                              // disabled state.
                              Services.NetworkAPI.UnRegisterDeviceForNotification(deviceId);

                              Activity?.RunOnUiThread(() =>
                              {
                                  OnSuccessfulUnRegister();
                              });

                          }
                          catch (ConnectivityException connectivityException)
                          {
                              Activity?.RunOnUiThread(() =>
                              {
                                  Utility.DismissProgessDialog();
                                  Utility.ShowMessage(Activity, connectivityException.Message, "BrataVel");
                              });
                          }
                          catch (NoDataAvailabilityException noDataException)
                          {
                              Activity?.RunOnUiThread(() =>
                              {
                                  Utility.DismissProgessDialog();
                                  Utility.ShowMessage(Activity, noDataException.Message, "BrataVel");
                              });
                          }
                          catch (Exception exception)
                          {
                              Activity?.RunOnUiThread(() =>
                              {
                                  Utility.DismissProgessDialog();
                                  BrataVelExceptionHandler.Instance.HandleExceptions(exception, Activity);
                              });
                          }
                        });
                    }
                }
                else
                {
                    // The value is stored as the string true or false, which the FALSE check in
                    // OnActivityCreated reads back.
                    if (e.IsChecked)
                    {
                        Utility.SetUserPreference("loadimagesenabled",
                            "true");
                    }
                    else
                    {
                        Utility.SetUserPreference("loadimagesenabled",
                            "false");
                    }
                }
            }
            catch (Exception exception)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(exception, Activity);
            }
        }

        private void OnSuccessfulUnRegister()
        {
            try
            {
                // This runs on the UI thread once the server call has succeeded.
                PushClient.UnRegister(Activity);

                Utility.SetUserPreference("NotificationPreferences",
                    "disabled");

                Utility.DismissProgessDialog();

                Toast.MakeText(Activity, "Notification Service has been Disabled", ToastLength.Short).Show();
            }
            catch (Exception exception)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(exception, Activity);
            }
        }

        private void OnSuccessfulRegister()
        {
            try
            {
                // Writing an empty string is what marks notifications as enabled, because
                // OnActivityCreated treats an empty value as on.
                Utility.SetUserPreference("NotificationPreferences",
                    string.Empty);
                Utility.DismissProgessDialog();

                Toast.MakeText(Activity, "Notification Service has been Enabled", ToastLength.Short).Show();
            }
            catch (Exception exception)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(exception, Activity);
            }
        }
    }
}
