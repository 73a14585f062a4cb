/*
 * Shows a modal error dialog offering to send a plain-text bug report through the platform send
 * intent. The report includes OS version, model, screen size, the exception message, stack trace
 * and inner exception. One lazily created shared instance is exposed through Instance and holds no
 * other state. Network exceptions get a server-specific title and message.
 */
using System;
using Android.App;
using Java.Lang;
using Android.Content;

namespace ZenriRen.Util
{
	public class BrataVelExceptionHandler 
	{
		private static BrataVelExceptionHandler instance;

		public BrataVelExceptionHandler()
		{
		}

		public static BrataVelExceptionHandler Instance
		{
			get
			{
				// Created on first access and reused afterwards.
				if (instance == null) 
				{
					instance= new BrataVelExceptionHandler ();
				}
				return instance;
			}
		}

		public void HandleExceptions(System.Exception exception,Activity activity)
		{
			try 
			{
				// A null activity makes this a no-op; errors while building or showing the dialog
				// are only logged.
				if (activity != null) 
				{
					AlertDialog.Builder alert = new AlertDialog.Builder (activity);
					alert.SetIcon (Resource.Drawable.icon);
					// Not cancelable, so the user must choose SEND or CANCEL.
					alert.SetCancelable (false);
					alert.SetPositiveButton ("SEND", (b, e) => 
						{
							Intent LeadsEmailOptionsIntent = new Intent(Intent.ActionSend);
							LeadsEmailOptionsIntent.PutExtra(Intent.ExtraEmail, new string[]{"bugs@appmaker.example"});
							LeadsEmailOptionsIntent.PutExtra(Intent.ExtraSubject, "BugReport");
							// Everything here is evaluated when SEND is tapped; the line number
							// comes from frame 2 of the current Java thread's stack, not from the
							// exception.
							LeadsEmailOptionsIntent.PutExtra(Intent.ExtraText, "Android Version:"+Android.OS.Build.VERSION.Release+"\nTablet Model:"+Android.OS.Build.Model+"\nScreen Resolution :"+activity.WindowManager.DefaultDisplay.Width+"x"+activity.WindowManager.DefaultDisplay.Height+"\n"+activity.GetString(Resource.String.errormessage)+"\n LineNumber : "+Thread.CurrentThread().GetStackTrace()[2].LineNumber+" Message :"+ exception.Message+"\n"+exception.StackTrace+"\n"+exception.InnerException);
							LeadsEmailOptionsIntent.SetType("text/plain");

							activity.StartActivity(LeadsEmailOptionsIntent);
						});

					alert.SetNegativeButton ("CANCEL", (b, e) => 
						{

						});

					alert.SetTitle ("BrataVel");
					alert.SetMessage ("OOPS! Some Problem, Send a Mail to Developer ?");
					// A WebException replaces the generic title and message set just above.
					if(exception is System.Net.WebException)
					{							
						alert.SetTitle ("Server Issue!");
						alert.SetMessage ("Unable to Connect to Server, Send a Mail to Developer ?");							
					}
					alert.Create ();
					alert.Show ();
				}
			}
			catch (System.Exception ex) 
			{
				Android.Util.Log.Debug ("BrataVel", ex.Message);
			}
		}
	}
}
