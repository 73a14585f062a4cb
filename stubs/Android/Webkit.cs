// Stand-in for Android: Android.Webkit, as far as the app uses it. It keeps the page it is given; it renders nothing.
using Android.Content;
using Android.Graphics;
using Android.Views;
using StandIn;

namespace Android.Webkit
{
    public enum CacheModes { Default = -1 }
    public enum ClientError { Unknown = -1 }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebSettings : Java.Lang.Object
    {
        public enum PluginState { On = 0, OnDemand = 1, Off = 2 }

        public bool JavaScriptEnabled { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool PluginsEnabled { get; set; }
        public CacheModes CacheMode { get; set; }
        public int TextZoom { get; set; } = 100;

        public void SetAppCacheEnabled(bool flag) { }
        public void SetPluginState(PluginState state) { }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
    }

    public class WebChromeClient : Java.Lang.Object { }

    /// <summary>Holds the loaded page and its address, and tells its client when a page starts and finishes.</summary>
    public class WebView : View
    {
        WebViewClient client;

        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        internal string Url { get; private set; }
        internal string Html { get; private set; }

        public void SetWebViewClient(WebViewClient client) => this.client = client;
        public void SetWebChromeClient(WebChromeClient client) { }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Load(baseUrl ?? "about:blank", data);
        public void LoadData(string data, string mimeType, string encoding) => Load("about:blank", data);

        /// <summary>A javascript: address runs on the page, which this stand-in has no engine for.</summary>
        public void LoadUrl(string url)
        {
            if (!url.StartsWith("javascript:")) Load(url, "");
        }

        /// <summary>
        /// The callback always receives null, posted to the device queue, whereas Android passes it
        /// the script's result.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback) =>
            Device.Current.Post(() => resultCallback?.OnReceiveValue(null));

        /// <summary>
        /// Does nothing here, whereas Android goes back to the previous page in its history.
        /// </summary>
        public void GoBack() { }

        void Load(string url, string html)
        {
            Url = url;
            Html = html;
            var current = client;
            if (current == null) return;
            // Start and finish are posted at once with no loading in between, and OnReceivedError
            // is never called.
            Device.Current.Post(() => current.OnPageStarted(this, url, null));
            Device.Current.Post(() => current.OnPageFinished(this, url));
        }
    }
}
