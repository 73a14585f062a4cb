/*
 * Plays the video whose embed URL is stored in preferences. The id after '/embed/' is handed to
 * the YouTube app, or opened as a web watch page if no app takes it, and the activity then
 * finishes. When nothing follows '/embed/', a dialog offers the app's store listing or inline
 * playback. Inline playback uses the WebView that prePareWebview sets up, with CustomWebViewClient
 * driving the shared progress dialog.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using System;
using System.Linq;
using Android.Webkit;
using ZenriRen.Util;
using ZenriRen.Models;
using ZenriRen.Services;
using Android.Net;
using System.IO;
using Android.Graphics;
using Android.Provider;
using Android.Views;

namespace ZenriRen
{
    [Activity(Label = "My Activity", Theme = "@style/ExampleTheme", ScreenOrientation = ScreenOrientation.Landscape)]
    public class VideoPlayActivity : Activity
    {
        WebView webview = null;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            try
            {
                RequestWindowFeature(WindowFeatures.NoTitle);

                SetContentView(Resource.Layout.InnerWebView);
                // Closes any progress dialog still showing before the checks below, which can
                // return early.
                Utility.DismissProgessDialog();

                // Without a network the activity stays open behind the connection message and
                // loads nothing.
                if (!Utility.ISNETWORKAVAILABLE)
                {
                    Utility.ShowConnectionErrorMessage(this, "Check your wifi or cellular data connection and retry", "CONNECTION ISSUE!");
                    return;
                }

                string mainItemUrl = Utility.GetUserPreference("VideoUrl");

                if (string.IsNullOrEmpty(mainItemUrl))
                {
                    Utility.ShowMessage(this, "No Video Found", "BrataVel");
                    return;
                }
                // Everything after '/embed/' is taken as the video id; for example,
                // '//host/embed/abc123' gives 'abc123'. A URL without '/embed/' splits into one
                // part, so parts[1] throws and the outer catch handles it.
                string[] parts = mainItemUrl.Split(new string[] { "/embed/" }, StringSplitOptions.None);
                string id = parts[1];
                if (!string.IsNullOrEmpty(id))
                {
                    WatchYoutubeVideo(id);
                }
                else
                {
                    // An empty id, as for a URL ending in '/embed/', leads to a non-cancelable
                    // choice between getting the YouTube app and playing inline.
                    var builder = new AlertDialog.Builder(this);
                    builder.SetIcon(Resource.Drawable.app_icon);

                    builder.SetTitle("BrataVel");
                    builder.SetCancelable(false);
                    // OK opens the YouTube app's listing through the market: scheme, and this
                    // activity stays open.
                    builder.SetPositiveButton("OK", new EventHandler<DialogClickEventArgs>((object sender, DialogClickEventArgs e) =>
                    {
                        Intent intent = new Intent(Intent.ActionView);
                        intent.SetData(Android.Net.Uri.Parse("market://details?id=com.google.android.youtube"));
                        this.StartActivity(intent);
                    }));

                    builder.SetNegativeButton("NO", new EventHandler<DialogClickEventArgs>((object sender, DialogClickEventArgs e) =>
                    {
                        prePareWebview();

                        if (string.IsNullOrEmpty(mainItemUrl))
                        {
                            mainItemUrl = "//www.youtube.com/embed/JEi5iild-zQ";
                        }

                		// A value containing 'youtube' is treated as protocol-relative and gets
                		// 'http:' prefixed. Anything else is treated as a bare id appended to the
                		// embed path. The result is HTML-encoded because it sits in a
                		// single-quoted src attribute.
                		String iframeStr = "<html><head><meta http-equiv='Content-Type' content='text/html; charset=UTF-8'/><meta name='viewport' content='width=device-width' /></head><body><div style='width:100% !important;height:100% !important'><iframe id='iframeurldata' style='width:100% !important;height:100% !important' src='"+ System.Net.WebUtility.HtmlEncode(mainItemUrl.ToLower().Contains("youtube")?"http:"+mainItemUrl:"http://www.youtube.com/embed/"+ mainItemUrl) + "'></iframe></div></body></html>";
                        // A null MIME type makes the WebView fall back to text/html.
                        this.webview.LoadDataWithBaseURL(null, iframeStr,null , "utf-8", null);
                    }));

                    builder.SetMessage("Need YouTube Upgrade or Install");
   
                    builder.Create();
                    builder.Show();
                    // Returns before the black background is set, leaving the rest to the dialog's
                    // button handlers.
                    return;
                }
                this.Window.DecorView.SetBackgroundColor(Android.Graphics.Color.Black);
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);

            }
        }
        /// <summary>
        /// Tries the YouTube app's vnd.youtube: scheme first. If no activity handles it,
        /// StartActivity throws ActivityNotFoundException and the watch page is opened as a web
        /// link instead. Both paths finish this activity.
        /// </summary>
        public void WatchYoutubeVideo(string id)
        {
            var appIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("vnd.youtube:" + id));
            var webIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://www.youtube.com/watch?v=" + id));
            try
            {
                base.StartActivity(appIntent);
                Finish();
            }
            catch (ActivityNotFoundException)
            {
                base.StartActivity(webIntent);
                Finish();
            }
        }

        private void OnSuccessfulLoadData(BrataVelBaseModel mainItem)
        {
            try
            {
                Utility.DismissProgessDialog();
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
                Utility.DismissProgessDialog();
            }
        }

        /// <summary>
        /// Shows the shared progress dialog while a page loads and dismisses it when the page
        /// finishes, posting both through RunOnUiThread.
        /// </summary>
        public class CustomWebViewClient : WebViewClient
        {
            VideoPlayActivity _context = null;

            public CustomWebViewClient(VideoPlayActivity context)
            {
                _context = context;
            }

            public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                try
                {
                    base.OnPageStarted(view, url, favicon);
                    _context.RunOnUiThread(() =>
                    {
                        Utility.ShowProgessDialog(_context, "Loading...");
                    });
                }
                catch (Exception ex)
                {
                    BrataVelExceptionHandler.Instance.HandleExceptions(ex, _context);
                }
            }

            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);
                try
                {
                    _context.RunOnUiThread(() =>
                    {
                        Utility.DismissProgessDialog();
                    });
                }
                catch (Exception ex)
                {
                    BrataVelExceptionHandler.Instance.HandleExceptions(ex, _context);
                }
            }
        }

        /// <summary>
        /// Must run before anything is loaded into webview. It binds the field to the layout's
        /// WebView, which the back and key handlers check for null, and turns on JavaScript, DOM
        /// storage, file access and a WebChromeClient.
        /// </summary>
        public void prePareWebview()
        {
            webview = FindViewById<WebView>(Resource.Id.innerWebView1);
            webview.Settings.JavaScriptEnabled = true;
            webview.Settings.UseWideViewPort = true;
            webview.SetWebViewClient(new CustomWebViewClient(this));
            webview.Settings.AllowFileAccess = true;

            // Plugin support is switched on through PluginsEnabled before Froyo and through
            // SetPluginState from Froyo on.
            if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.Froyo)
            {
                webview.Settings.PluginsEnabled = true;
            }
            else
            {
                webview.Settings.SetPluginState(WebSettings.PluginState.On);
            }
            webview.Settings.DomStorageEnabled = true;

            webview.SetWebChromeClient(new WebChromeClient());
        }

        private string getYoutubePlay(string youtubeId)
        {
            string myHtml = "<!DOCTYPE html>" +
           "<html><meta http-equiv='Content-Type' content='text/html; charset=utf-8'>" +
           "<meta name='viewport' content='width=device-width, initial-scale=1, maximum-scale=1'>" +
           "<style type='text/css'>" +
           "html,body{margin: 0;padding: 0;height:100%;width:100%;}" +
           "body{width:100%;height:100%;text-align:center;margin:0px auto;background-color:#000000} " +
           "#player{display: inline;width: 100%;height:100%;} " +
           "</style><body>" +
           "<script>var tag = document.createElement('script');" +
           "tag.src = 'http://www.youtube.com/iframe_api';var firstScriptTag = document.getElementsByTagName('script')[0];" +
           "firstScriptTag.parentNode.insertBefore(tag, firstScriptTag);" +
           "var player;function onYouTubeIframeAPIReady() {" +
           "player = new YT.Player('player', {" +
           "videoId: '" + youtubeId + "',events: {'onReady': onPlayerReady,'onStateChange': onPlayerStateChange}});}function onPlayerReady(event) {event.target.playVideo();}var done = false;function onPlayerStateChange(event) {if (event.data == YT.PlayerState.PLAYING && !done) {done = true;}}function stopVideo() {player.stopVideo();}</script>" +
           "<table style='width: 100%;height: 100%;text-align: center;vertical-align:middle;'>" +
           "<tbody><tr><td>" +
           "<iframe id='player' src='https://www.youtube.com/embed/" + youtubeId + "?autoplay=1&rel=0'   webkitAllowFullScreen mozallowfullscreen allowFullScreen></iframe>" +
           "</td></tr></tbody>" +
           "</table></body></html>";


            return myHtml;
        }

        /// <summary>
        /// Any result returned to this activity closes it.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);
                Finish();
            }
            catch { }
        }
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (webview != null)
                webview.LoadData("", "text/html", "utf-8"); // clear html in webview to prevent video from playing in the background
            Finish();
        }

        /// <summary>
        /// Back empties the WebView first so audio stops, then closes the screen; other keys,
        /// such as volume, leave it open.
        /// </summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                if (webview != null)
                {
                    webview.LoadData("", "text/html", "utf-8");
                    webview.GoBack();
                }
                Finish();
            }
            return base.OnKeyDown(keyCode, e);
        }
    }
}
