/*
 * Shows the contact screen inside the sliding-menu host. OnCreateView inflates the layout, and
 * OnActivityCreated sets the header language and wires each link to a handler that hands an Intent
 * to another app. The four social text views share one handler, which picks the address from each
 * view's Tag. The phone and email views use inline delegates. Every handler catches all exceptions
 * and passes them to the shared exception handler, so a missing app or a failed start leaves the
 * screen as it was.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using ZenriRen.Util;
using Android.Content;
using Android.Net;
using Android.Views;
using Android.Content.PM;
using SlidingMenuSharp;
using Android.Graphics;

namespace ZenriRen
{
	[Activity (ScreenOrientation = ScreenOrientation.Portrait)]
	public class ContactUsFragment : BaseFragment
	{
		public ContactUsFragment (SlidingMenu slideMenu) : base (slideMenu)
		{
		}

		public ContactUsFragment ()
		{
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            return inflater.Inflate(Resource.Layout.ContactUsView, null);
		}

		public override void OnActivityCreated (Bundle savedInstanceState)
		{
			base.OnActivityCreated (savedInstanceState);
            try
            {

                // Telugu gets the bundled font, loaded from assets under fonts/, and a
                // tablet-aware size; any other language gets the English title.
                var txtHeader = Activity.FindViewById<TextView>(Resource.Id.txtHeader);
                var language = AppSettings.GetSelectedLanguage;
                if (language.ToUpper().Equals("TELUGU"))
                {
                    Utility.SetTeluguFontSizeForTablet(Activity, txtHeader, 32);
                    txtHeader.Text = "సంప్రదించండి";
                    var font = Typeface.CreateFromAsset(Activity.Assets, "fonts/" + AppSettings.TeluguFont + ".ttf");
                    txtHeader.SetTypeface(font, TypefaceStyle.Bold);
                }
                else
                {
                    txtHeader.Text = "contact us";
                }

                var menuToggle = Activity.FindViewById<LinearLayout>(Resource.Id.menutoggle);
                menuToggle.Click += MenuToggle_Click;
                var bttnshare = Activity.FindViewById<LinearLayout>(Resource.Id.bttnshare);
                bttnshare.Click += Socialshare_Click;
                var txtPhone = Activity.FindViewById<TextView>(Resource.Id.txtPhone);
                var txtBratavel = Activity.FindViewById<TextView>(Resource.Id.fbtxtbratavel);
                var txtBratavelFb = Activity.FindViewById<TextView>(Resource.Id.fbtxtbratavelfb);
                var fbtxtstwittere = Activity.FindViewById<TextView>(Resource.Id.fbtxtstwittere);
                var fbtxtgpluse = Activity.FindViewById<TextView>(Resource.Id.fbtxtgpluse);

                // All four views share Contactfb_Click, and the Tag set on each view tells them
                // apart.
                txtBratavel.Click += Contactfb_Click;
                txtBratavelFb.Click += Contactfb_Click;
                fbtxtstwittere.Click += Contactfb_Click;
                fbtxtgpluse.Click += Contactfb_Click;
                txtPhone.Click += delegate
                {
                    try
                    {
                        // ActionCall places the call straight away instead of opening the dialer
                        // with the number filled in.
                        var intent = new Intent(Intent.ActionCall);
                        intent.SetData(Android.Net.Uri.Parse("tel:01234567890"));
                        StartActivity(intent);
                    }
                    catch (Exception ce)
                    {
                        BrataVelExceptionHandler.Instance.HandleExceptions(ce, Activity);
                    }
               
                };
                var txtEmailId = Activity.FindViewById<TextView>(Resource.Id.txtEmailId);
                txtEmailId.Click += delegate
                {
                    try
                    {
	                    var emailIntent = new Intent(Intent.ActionSend);
	                    // The recipient is read from the view's text at click time, so it is
	                    // whatever the layout or later code put in that view.
	                    emailIntent.PutExtra(Intent.ExtraEmail, new []{ txtEmailId.Text });
	                    emailIntent.SetType("plain/text");
	                    StartActivity(emailIntent);
                    }
                    catch (Exception ce)
                    {
                        BrataVelExceptionHandler.Instance.HandleExceptions(ce, Activity);
                    }
                };
                // Keeps the header's width and height but gives it a weight of 7 in its parent
                // LinearLayout, so it fills most of the row.
                var param = txtHeader.LayoutParameters;
                txtHeader.LayoutParameters = new LinearLayout.LayoutParams(param.Width, param.Height, 7f);
                txtHeader.RequestLayout();
            }
            catch (Exception ce)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ce, Activity);
            }
		}
		void Contactfb_Click (object sender, EventArgs e)
		{

		    try{
			    // The Tag is compared upper-cased, so "bratavelfb" and "BratavelFb" both match. An
			    // unknown tag does nothing, and a null Tag throws and is handled below.
			    switch (((TextView)sender).Tag.ToString ().ToUpper ()) {
			    case "BRATAVEL":
				    StartActivity (new Intent (Intent.ActionView, Android.Net.Uri.Parse ("http://www.newsportal.example/")));
				    break;
			    case "BRATAVELFB":
				    StartActivity (new Intent (Intent.ActionView, Android.Net.Uri.Parse ("http://www.fb.com/newsportal")));
				    break;
			    case "BRATAVELTWITTER":
				    StartActivity (new Intent (Intent.ActionView, Android.Net.Uri.Parse ("https://twitter.com/newsportal")));
				    break;
			    case "BRATAVELGPLUSE":
				    StartActivity (new Intent (Intent.ActionView, Android.Net.Uri.Parse ("https://plus.google.com/+Newsportal/posts")));
				    break;
			    default:
				    break;
			    }
		    }catch (Exception ce)
		    {
			    BrataVelExceptionHandler.Instance.HandleExceptions(ce, Activity);
		    }
		}

		void Socialshare_Click (object sender, EventArgs e)
		{
			try{
				// The subject and the text both carry the site address, so apps that show only one
				// of them still share the link.
				var emailIntent = new Intent(Intent.ActionSend);
				emailIntent.SetType ("text/plain");
				emailIntent.PutExtra (Intent.ExtraText, "http://www.newsportal.example");
				emailIntent.PutExtra (Intent.ExtraSubject, "http://www.newsportal.example");
				Intent chooserIntent = Intent.CreateChooser (emailIntent, "Share");
				StartActivity (chooserIntent);
			}catch (Exception ce) {
				BrataVelExceptionHandler.Instance.HandleExceptions(ce, Activity);
			}
		}
	}
}
