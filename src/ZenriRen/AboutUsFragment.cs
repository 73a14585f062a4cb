/*
 * Shows the static about screen inside the sliding-menu host. OnCreateView inflates the layout,
 * and OnActivityCreated, which runs afterwards, sets the header language, wires the menu, share
 * and privacy buttons, and fills a WebView with fixed HTML. The header text and font follow the
 * language stored in AppSettings, compared without regard to case. Both click handlers hand an
 * Intent to the system, so the browsing or sharing happens in other apps. Any exception during
 * setup or in a handler goes to the shared exception handler instead of escaping.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using ZenriRen.Util;
using Android.Content;
using Android.Net;
using Android.Views;
using Android.Webkit;
using Android.Content.PM;
using SlidingMenuSharp;
using Android.Graphics;

namespace ZenriRen
{
    [Activity (ScreenOrientation = ScreenOrientation.Portrait)]
    public class AboutUsFragment : BaseFragment
	{
		/// <summary>
		/// Used when the screen is opened from the menu, so the toggle button opens that same
		/// SlidingMenu instance.
		/// </summary>
		public AboutUsFragment (SlidingMenu slideMenu) : base (slideMenu)
		{
		}

		public AboutUsFragment ()
		{
		}

		/// <summary>
		/// With a null root the inflated view is not attached here; the fragment manager attaches
		/// it to the container.
		/// </summary>
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            return inflater.Inflate(Resource.Layout.AboutUsView, null);
		}

		public override void OnActivityCreated (Bundle savedInstanceState)
		{
			base.OnActivityCreated (savedInstanceState);
            try
            {
                // Views are found through the Activity, so this works only after the inflated view
                // is attached, which is why the wiring is here and not in OnCreateView.
                var txtHeader = Activity.FindViewById<TextView>(Resource.Id.txtHeader);
                var language = AppSettings.GetSelectedLanguage;
                if (language.ToUpper().Equals("TELUGU"))
                {
                    // Telugu text gets a tablet-aware size and a bundled font, loaded from assets
                    // under fonts/ and named by AppSettings.TeluguFont.
                    Utility.SetTeluguFontSizeForTablet(Activity, txtHeader, 32);
                    txtHeader.Text = "మా గురించి";
                    var font = Typeface.CreateFromAsset(Activity.Assets, "fonts/" + AppSettings.TeluguFont + ".ttf");
                    txtHeader.SetTypeface(font, TypefaceStyle.Bold);
                }
                else
                {
                    txtHeader.Text = "about us";
                }
                var menuToggle = Activity.FindViewById<LinearLayout>(Resource.Id.menutoggle);
                menuToggle.Click += MenuToggle_Click;

                var bttnshare = Activity.FindViewById<LinearLayout>(Resource.Id.bttnshare);
                bttnshare.Click += Socialshare_Click;

                var txtPrivacy = Activity.FindViewById<LinearLayout>(Resource.Id.txtPrivacy);
                txtPrivacy.Click += Privcaypolicy_Click;

                var webContents = Activity.FindViewById<WebView>(Resource.Id.webContents);

                // The page is built in code and declares UTF-8 both in the meta tag and in
                // LoadData, so non-ASCII text renders correctly.
                string str = "<!DOCTYPE html><html style='background-color:white;'><head>";
                str += "<meta http-equiv='Content-Type' content='text/html; charset=UTF-8'/>";
                str += "</head>";
                str += "<body>";
                str += "<div style='text-align:justify;line-height: 2;font-size: 18px;'>";
                str += "<p> www.newsportal.example is New Generation Online Media, which brings weatlhy knowledge of information from PRINT media and Candid yet Fluid presentation from TV Media together for our online users with the help of dedicated journalists team of about 350 years experience;";
                str += "newsportal.example is the first and only online media to have such a dedicated team.<br/><br/>Dream of empowering over 60 lakh Telugites across the world to stay connected with their mother land [from Web, Phone, Tablet and other Smart devices] multiplies BrataVel team energy to bring the best into www.newsportal.example portal.<p>";
                str += " </div>";
                str += "</body>";
                str += "</html>";
                webContents.LoadData(str, "text/html", "utf-8");
                // Keeps the header's width and height but gives it a layout weight of 7 in its
                // LinearLayout parent, so it takes most of the spare row width beside the buttons.
                var param = txtHeader.LayoutParameters;
                txtHeader.LayoutParameters = new LinearLayout.LayoutParams(param.Width, param.Height, 7f);
                txtHeader.RequestLayout();
            }
            catch (Exception ce)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ce, Activity);
            }
		}
        void Privcaypolicy_Click(object sender, EventArgs e)
        {
            try
            {
                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://www.newsportal.example/info/privacypolicy")));
            }
            catch (Exception ce)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ce, Activity);
            }
        }
        void Socialshare_Click(object sender, EventArgs e)
        {
            try
            {
                // Starts from the host activity's action, but SetAction then replaces it with
                // ActionSend, so only the send action takes effect; the chooser lets the user pick
                // the app.
                Intent sharingIntent = new Intent(Activity.Intent.Action);
                sharingIntent.SetType("text/plain");
                sharingIntent.PutExtra(Intent.ActionAnswer, true);
                sharingIntent.PutExtra(Intent.ActionAttachData, true);
                sharingIntent.SetAction(Intent.ActionSend);
                sharingIntent.PutExtra (Intent.ExtraSubject, "Bratavel");
                sharingIntent.PutExtra (Intent.ExtraText, "http://www.newsportal.example");
                StartActivity (Intent.CreateChooser (sharingIntent, "Share With Us.."));
            }
            catch (Exception ce)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ce, Activity);
            }
        }
	}
}
