/*
 * Launcher splash that hands off straight to FragmentChangeActivity. It queues device registration
 * for notifications on a worker thread, presets the selected menu to the horoscope entry at index
 * 0, then starts the next screen and finishes itself.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Net;
using Android.Provider;
using ZenriRen.Fragments;
using ZenriRen.Util;
using Point = Android.Graphics.Point;
using ZenriRen.Models;
using System.Threading;

namespace ZenriRen
{
  [Activity(Label = "BRATAVEL", ScreenOrientation = ScreenOrientation.Portrait, MainLauncher = true, Icon = "@drawable/app_icon", Theme = "@style/Theme.Splash")]
  public class MainActivity : Activity
  {
    public MainActivity()
    {
    }

    protected override void OnCreate(Bundle bundle)
    {
      try
      {
        base.OnCreate(bundle);
        SetContentView(Resource.Layout.main);

        ThreadPool.QueueUserWorkItem(state =>
        {
          // Register the devices.
          string notificationPreferenceObj = Utility.GetUserPreference("NotificationPreferences");
          // Registration runs only while no notification preferences are stored, and the device id
          // is saved before NotificationRegister is called.
          if (string.IsNullOrEmpty(notificationPreferenceObj))
          {
            string deviceId = Utility.GetDeviceUniqueId(this);
            Utility.SetUserPreference("DeviceUniqueId", deviceId);

            APHUtilities.NotificationRegister(this);
          }
        });

        Utility.selectedMenuItemEnglishName = "HOROSCOPE";

        Constants.MENUSELECTEDINDEX = 0;

        Intent intent = new Intent(this, typeof(FragmentChangeActivity));
        // ClearTop with NewTask, together with the Finish below, keeps the splash off the back
        // stack, so Back from the next screen does not return here.
        intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
        this.StartActivity(intent);
        this.Finish();
      }
      catch (Exception ex)
      {
        BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
      }
    }
  }
}
