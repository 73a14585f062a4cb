/*
 * Shows one article as HTML in a WebView, lets the user fling left or right to move through a list
 * of articles, and offers text size, background colour, a dark/light toggle, a horoscope language
 * toggle and sharing. OnCreate finds the article in one of two ways: it parses a notification
 * message and fetches that article from the server, or it reads a cached JSON list chosen by the
 * selected menu name and language. In the cached case it numbers the list's items 1..n in Count
 * and sets StartCount to the shown item's position. The nested ArticleWebView reads and writes the
 * activity's StartCount, SwipeDataModel, modelData and selectedArticelId to change articles. Work
 * that blocks runs on ThreadPool threads and posts WebView loads and messages back with
 * RunOnUiThread. Font size and background are kept as user preferences, and the nested
 * WebViewClient sets TextZoom again from the saved size after each page finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using ZenriRen.Models;
using ZenriRen.Services;
using ZenriRen.Util;
using ZenriRen.Fragments;
using Newtonsoft.Json;
using System.Net;

using Android.Content;


namespace ZenriRen
{
    /// <summary>
    /// The title bar is also removed in OnCreate through RequestWindowFeature before the content
    /// view is set.
    /// </summary>
    [Activity(Label = "Article",Theme="@style/ExampleTheme" ,ScreenOrientation = ScreenOrientation.Portrait)]
    public class InnerArticleActivity : Activity
    {
        /// <summary>
        /// Starts as an empty model and is replaced on a worker thread in OnCreate; it becomes null
        /// only when a lookup by id finds no match.
        /// </summary>
        BrataVelBaseModel mainItem = new BrataVelBaseModel();
        /// <summary>
        /// Holds -1 until OnCreate parses an id from the notification message or from
        /// SelectedArticle. The swipe handler stores the new StartCount position in it, not an
        /// article id.
        /// </summary>
        long selectedArticelId = -1;

        /// <summary>
        /// Both field initializers run when the activity object is constructed, before OnCreate.
        /// They are read only there and passed to ApplySavedTheme; later changes are read fresh
        /// from preferences.
        /// </summary>
        string fontSizeStoreLocal = Utility.GetUserPreference("fontSize");
        string bgcolor = Utility.GetUserPreference("backgrouncolor");

        /// <summary>
        /// Screen position of the font button, recorded in OnWindowFocusChanged; the font popup
        /// opens only once this is non-null.
        /// </summary>
        Point pointObj;
        /// <summary>
        /// Language used when rendering in OnCreate and GetDataAndPopulate, taken from AppSettings
        /// in OnCreate. LanguageChange_Click switches it between ENGLISH and TELUGU.
        /// </summary>
        string currentLanguage;
        /// <summary>
        /// Underscore-separated key from the "CategoryType" preference, or the notification's
        /// subcategory. The second part is parsed as the article id, the third is tested for
        /// EDITORPICS in the POPULAR case, and BuildAPHUrl reads the first.
        /// </summary>
        string SelectedArticle;
        /// <summary>
        /// Article currently on screen. The share, brightness, background and language handlers
        /// render or describe this item.
        /// </summary>
        BrataVelBaseModel modelData;
        WebView webview;
        /// <summary>
        /// The popup window and its inflated layout are created once in ShowPopup and reused on
        /// every later opening.
        /// </summary>
        PopupWindow window;
        View layout;

        /// <summary>
        /// WebView that sends touches to a GestureDetector and treats quick horizontal flings as
        /// next and previous article. It reaches into the activity through context to change the
        /// shared swipe state and reload the page.
        /// </summary>
        private class ArticleWebView : WebView, Android.Views.GestureDetector.IOnGestureListener
        {
            private InnerArticleActivity context;
            /// <summary>
            /// Detector built with this view as its listener, so OnDown, OnFling and the other
            /// callbacks below receive its gestures.
            /// </summary>
            GestureDetector gestureScanner;

            // Swipe properties, you can change it to make the swipe
            // longer or shorter and speed
            private static int swipeMinDistance = 120;
            /// <summary>
            /// Largest vertical travel, in pixels, a fling may have and still count as a horizontal
            /// swipe.
            /// </summary>
            private static int swipeMaxOffPath = 250;
            /// <summary>
            /// Smallest horizontal fling speed accepted; GestureDetector reports velocity in pixels
            /// per second.
            /// </summary>
            private static int swipeThresholdVelocity = 200;

            /// <summary>
            /// The activity instance is both the WebView's Android context and the object whose
            /// state the swipe handler changes.
            /// </summary>
            public ArticleWebView(InnerArticleActivity instance) : base(instance)
            {
                this.context = instance;
                gestureScanner = new GestureDetector(this);
            }

            /// <summary>
            /// Instead of the normal dispatch, each event goes straight to the WebView's own touch
            /// handling, so the page still scrolls and zooms. It then goes to the detector, and the
            /// detector's result is what this returns.
            /// </summary>
            public override bool DispatchTouchEvent(MotionEvent e)
            {
                base.OnTouchEvent(e);
                return gestureScanner.OnTouchEvent(e);
            }

            /// <summary>
            /// DispatchTouchEvent calls base.OnTouchEvent directly, so this override is not reached
            /// from there; any other caller gets only the detector's result.
            /// </summary>
            public override bool OnTouchEvent(MotionEvent e)
            {
                return gestureScanner.OnTouchEvent(e);
            }

            #region IOnGestureListener implementation
            /// <summary>
            /// Returning true makes the detector report the down event as handled.
            /// DispatchTouchEvent then returns true, so the rest of the gesture keeps arriving at
            /// this view.
            /// </summary>
            public bool OnDown(MotionEvent e)
            {
                return true;
            }

            /// <summary>
            /// Long press and show press do nothing; only flings change the article.
            /// </summary>
            public void OnLongPress(Android.Views.MotionEvent e)
            {
            }

            public void OnShowPress(Android.Views.MotionEvent e)
            {
            }

            // Method where we handle the swipe
            public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
            {
                // The whole handler is guarded: any exception is logged at 157 and the method
                // still returns true.
                try
                {
                    // The list is null when the activity was opened from a notification, for the
                    // SEARCH menu, or when the cache was empty, so no swipe is possible.
                    if (context.SwipeDataModel == null)
                    {
                        return false;
                    }

                    // A fling drifting more than 250 px vertically is ignored. For example, RawY
                    // going from 300 to 600 drifts 300 and returns false.
                    if (Math.Abs(e1.RawY - e2.RawY) > swipeMaxOffPath)
                    {
                        return false;
                    }

                    // Finger moving right to left means the next article. It needs more than 120
                    // px of travel and more than 200 px/s; RawX 700 to 500 at -900 px/s gives 200
                    // px and passes.
                    if (e1.RawX > e2.RawX && Math.Abs(e1.RawX - e2.RawX) > swipeMinDistance && Math.Abs(velocityX) > swipeThresholdVelocity)
                    {
                        // Counts run 1..n, so the upper bound is reached at StartCount n. With 5
                        // items and StartCount 5, 5 > 4 clamps StartCount to 5 and nothing loads.
                        if (context.StartCount > (context.SwipeDataModel.Count - 1))
                        {
                            context.StartCount = (context.SwipeDataModel.Count);
                            return false;
                        }

                        // The position moves forward before the lookup; if no item has the new
                        // Count, it stays advanced even though nothing is shown.
                        context.StartCount++;
                        context.selectedArticelId = context.StartCount;
                        // Items are found by the 1-based Count that OnCreate or
                        // LanguageChange_Click wrote into each item of the list.
                        context.modelData = (from e in context.SwipeDataModel where e.Count == context.StartCount select e).FirstOrDefault();
                        if (context.modelData == null)
                        {
                            return false;
                        }
                        // An item without a detail URL is fetched from the server on a worker
                        // thread when online; offline, the cached item is rendered as it is.
                        if (context.modelData.DetailUrl == null && Utility.ISNETWORKAVAILABLE)
                        {
                            // The item is copied to a local so the queued work fetches this
                            // article even if another swipe replaces modelData first.
                            var item = context.modelData;
                            // The fetch blocks on a ThreadPool thread; GetDataAndPopulate posts
                            // the WebView load back to the UI thread itself.
                            ThreadPool.QueueUserWorkItem(state => context.GetDataAndPopulate(item.Id, item));
                            return true;
                        }

                        // The item is looked up again by Id in the list. It is rendered with the
                        // AppSettings language rather than currentLanguage.
                        string Html = APHUtilities.ConvertToHtml((from e in context.SwipeDataModel where e.Id == context.modelData.Id select e).FirstOrDefault(),AppSettings.GetSelectedLanguage, context);
                        // A null MIME type makes the WebView treat the data as text/html; the null
                        // base and history URLs give the page no origin to resolve relative links
                        // against.
                        context.webview.LoadDataWithBaseURL(null, Html, null, "utf-8", null);
                    }
                    else if (e1.RawX < e2.RawX && e2.RawX - e1.RawX > swipeMinDistance && Math.Abs(velocityX) > swipeThresholdVelocity)
                    {
                        // Position 1 is the lower bound; a right swipe there resets StartCount to
                        // 1 and loads nothing.
                        if (context.StartCount <= 1)
                        {
                            context.StartCount =1;
                            return false;
                        }

                        // Moving back mirrors the forward branch: step, look up by Count, then
                        // fetch or render.
                        context.StartCount--;
                        context.selectedArticelId = context.StartCount;
                        context.modelData = (from e in context.SwipeDataModel where e.Count == context.StartCount select e).FirstOrDefault();
                        if (context.modelData == null)
                        {
                            return false;
                        }
                        // As in the forward branch, a missing detail URL with the network
                        // available sends the item to GetDataAndPopulate on a worker thread.
                        if (context.modelData.DetailUrl == null && Utility.ISNETWORKAVAILABLE)
                        {
                            var item = context.modelData;
                            ThreadPool.QueueUserWorkItem(state => context.GetDataAndPopulate(item.Id, item));
                            return true;
                        }

                        // Rendered from the list entry with the same Id, using the AppSettings
                        // language.
                        string Html = APHUtilities.ConvertToHtml((from e in context.SwipeDataModel where e.Id == context.modelData.Id select e).FirstOrDefault(), AppSettings.GetSelectedLanguage,context);
                        context.webview.LoadDataWithBaseURL(null, Html, null, "utf-8", null);
                    }
                }
                catch (Exception ex)
                {
                    // Errors in swiping are only logged at debug level; the user sees nothing.
                    Android.Util.Log.Debug(Utility.BRATAVEL, "Swiping Problem .............." + ex.ToString());
                }
                // True is also returned for flings that matched neither direction, and after a
                // caught exception.
                return true;
            }

            /// <summary>
            /// Scrolling needs no handling here because DispatchTouchEvent already passes every
            /// event to the WebView's own touch code.
            /// </summary>
            public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
            {
                return true;
            }

            #endregion

            /// <summary>
            /// Taps are reported as handled without any action.
            /// </summary>
            public bool OnSingleTapUp(MotionEvent e)
            {
                return true;
            }
        }

        /// <summary>
        /// 1-based position of the shown article in SwipeDataModel. OnCreate sets it to 1, then to
        /// the matched item's Count; for HOROSCOPE it is set to the matched item's Id instead.
        /// </summary>
        public int StartCount { get; set; }

        /// <summary>
        /// Articles reachable by swiping, numbered 1..n through Count. It is set on a worker thread
        /// in OnCreate and replaced by LanguageChange_Click.
        /// </summary>
        public List<BrataVelBaseModel> SwipeDataModel { get; set; }

        /// <summary>
        /// base.OnBackPressed finishes the activity first. HandleBackPress then may start the main
        /// screen and calls Finish again.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            HandleBackPress();
        }

        /// <summary>
        /// Runs whenever focus is gained or lost. By the first focus the layout has been measured,
        /// so the font button's on-screen position read here is valid.
        /// </summary>
        public override void OnWindowFocusChanged(bool hasFocus)
        {
            try
            {
                int[] location = new int[2];
                LinearLayout linear = FindViewById<LinearLayout>(Resource.Id.linear_font);
                //Left is 0 and Top is 1
                linear.GetLocationOnScreen(location);

                // Once set, pointObj lets LinearFontChange_Click open the popup.
                pointObj = new Android.Graphics.Point();
                pointObj.X = location[0];
                pointObj.Y = location[1];
            }
            catch (Exception ex)
            {
                // A missing view or any other failure is only logged, and the font popup then
                // stays unavailable.
                Android.Util.Log.Error("error", ex.Message);
            }
        }

        /// <summary>
        /// Sets up the toolbar and the WebView on the UI thread, then loads the article on a
        /// ThreadPool thread. Android requires the window feature request at 209 to come before
        /// SetContentView.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                RequestWindowFeature(WindowFeatures.NoTitle); //for removing title
                SetContentView(Resource.Layout.inner_article_layout);

                // Default position, used when the shown article is not found in the swipe list.
                StartCount = 1;
                // This dialog is dismissed by the worker paths below or by OnPageFinished when the
                // page has loaded.
                Utility.ShowProgessDialog(this, "Loading...");
                LinearLayout root = FindViewById<LinearLayout>(Resource.Id.web);

                //UI bind
                ImageView back = FindViewById<ImageView>(Resource.Id.back);
                back.Click += LinearBack_Click;

                LinearLayout font = FindViewById<LinearLayout>(Resource.Id.linear_font);
                font.Click += LinearFontChange_Click;

                LinearLayout share = FindViewById<LinearLayout>(Resource.Id.linear_layshare);
                share.Click += LinearshareContent_Click;

                LinearLayout bright = FindViewById<LinearLayout>(Resource.Id.linear_brightness);
                bright.Click += Linearbrightness_Click;

                ImageView language = FindViewById<ImageView>(Resource.Id.language);
                language.Click += LanguageChange_Click;
                // The language toggle stays hidden unless the menu below turns out to be
                // HOROSCOPE.
                language.Visibility = ViewStates.Invisible;
                // The gesture WebView is created in code with this activity as its context and
                // added to the "web" container at 243.
                webview = new ArticleWebView(this);
                RelativeLayout.LayoutParams LP = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
                LP.AddRule(LayoutRules.CenterInParent);
                webview.LayoutParameters = LP;

                // The custom client shows and hides the progress dialog around page loads and
                // applies the saved text size after each load.
                webview.SetWebViewClient(new CustomWebViewClient(this));
                // JavaScript is needed by ApplySavedTheme, which sets the body text colour through
                // javascript: scripts.
                webview.Settings.JavaScriptEnabled = true;
                webview.Settings.BuiltInZoomControls = true;
                webview.Settings.LoadWithOverviewMode = true;
                webview.Settings.CacheMode = CacheModes.Default;
                webview.Settings.SetAppCacheEnabled(true);
                root.AddView(webview);

                webview.Settings.UseWideViewPort = true;
                webview.Settings.AllowFileAccess = true;
                webview.Settings.DomStorageEnabled = true;

                webview.SetWebChromeClient(new WebChromeClient());

                // Default article key; a notification message replaces it with the notification's
                // subcategory.
                SelectedArticle = Utility.GetUserPreference("CategoryType");
                currentLanguage = AppSettings.GetSelectedLanguage;
                // The notification text is expected as "id^contentType^subCategory"; for example
                // "1234^article^MOVIES_REVIEWS" gives id 1234 from the reviews endpoint.
                string NotificationMsg = Intent.GetStringExtra("NOTIFICATIONMSG");
                string notifySubCategory = string.Empty;
                string notifyContentType = string.Empty;
                if (!string.IsNullOrEmpty(NotificationMsg))
                {
                    Constants.NOTIFICATION_COUNTER = 1;
                    string[] notifyMsgArray;
                    // Without a '^', nothing is parsed and selectedArticelId keeps -1. That is not
                    // 0, so the fetch below still runs, with id "-1" and an empty content type.
                    if (NotificationMsg.Contains("^"))
                    {
                        notifyMsgArray = NotificationMsg.Split('^');
                        // A non-numeric first part makes Convert.ToInt64 throw on the UI thread;
                        // the outer catch at 529 handles it.
                        selectedArticelId = Convert.ToInt64(notifyMsgArray[0]);
                        notifyContentType = notifyMsgArray[1];
                        notifySubCategory = notifyMsgArray[2];
                        SelectedArticle = notifySubCategory;                        
                    }
                    if (selectedArticelId != 0)
                    {
                        // Server calls block, so they run on a ThreadPool thread. Each catch below
                        // dismisses the dialog and shows its message on the UI thread.
                        ThreadPool.QueueUserWorkItem(state =>
                        {
                            try
                            {
                                // Only the MOVIES_REVIEWS subcategory uses the review endpoint;
                                // every other value, including empty, goes to the article endpoint
                                // with the parsed content type.
                                if (!string.IsNullOrEmpty(notifySubCategory) && notifySubCategory.ToUpper().Equals("MOVIES_REVIEWS"))
                                {
                                    mainItem = NetworkAPI.GetReviewData(selectedArticelId.ToString());
                                }
                                else
                                {
                                    mainItem = NetworkAPI.GetArticleData(selectedArticelId.ToString(), notifyContentType);
                                }
                                // modelData is set before the UI post so that share and theme
                                // actions work on this article. SwipeDataModel stays null on this
                                // path, so flings do nothing.
                                modelData = mainItem;
                                RunOnUiThread(() =>
                                {
                                    try
                                    {
                                        // The progress dialog is dismissed also when the server
                                        // returns no item.
                                        Utility.DismissProgessDialog();
                                        if (mainItem != null)
                                        {
                                            // Rendered with currentLanguage from AppSettings; a
                                            // null item leaves the WebView empty with only the
                                            // dialog dismissed.
                                            string Html = APHUtilities.ConvertToHtml(mainItem, currentLanguage, this);
                                            webview.LoadDataWithBaseURL(null, Html, null, "utf-8", null);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
                                    }
                                });
                            }
                            catch (ConnectivityException ex)
                            {
                                RunOnUiThread(() =>
                                {
                                    Utility.DismissProgessDialog();
                                    Utility.ShowConnectionErrorMessage(this, ex.Message, "CONNECTION ISSUE!");
                                });
                            }
                            catch (NoDataAvailabilityException ex)
                            {
                                // Here the dialog is dismissed from the worker thread directly and
                                // only the message is posted to the UI thread.
                                Utility.DismissProgessDialog();
                                RunOnUiThread(() => { Utility.ShowMessage(this, ex.Message, "BrataVel"); });
                            }
                            catch (WebException ex)
                            {
                                Utility.DismissProgessDialog();
                                // Server faults show a fixed message; the exception text is only
                                // logged.
                                RunOnUiThread(() => { Utility.ShowMessage(this, "OOPS!!! Internal error, please retry. If problem persists close & restart application.", "SERVER ERROR !"); });
                                Android.Util.Log.Warn("Inner Article activity", ex.Message);
                            }
                            catch (Exception ex)
                            {
                                Utility.DismissProgessDialog();
                                RunOnUiThread(() =>
                                {
                                    BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
                                });
                            }
                        });
                    }
                }
                else
                {
                    // Uses the second non-empty part after splitting on '_'. For example
                    // "NEWS_123_X" gives id 123; a value without '_' leaves the id at -1.
                    if (!string.IsNullOrEmpty(SelectedArticle) && SelectedArticle.Contains("_"))
                    {
                        selectedArticelId = Convert.ToInt64(SelectedArticle.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries)[1]);
                    }

                    // An unset menu name is treated as HOROSCOPE and stored back into the shared
                    // Utility field.
                    if (string.IsNullOrEmpty(Utility.selectedMenuItemEnglishName))
                    {
                        Utility.selectedMenuItemEnglishName = "HOROSCOPE";
                    }

                    if (Utility.selectedMenuItemEnglishName.ToUpper().Equals("HOROSCOPE"))
                    {
                        language.Visibility = ViewStates.Visible;
                    }

                    // The cached lists are read and deserialized on a ThreadPool thread. Each case
                    // sets SwipeDataModel and picks mainItem by selectedArticelId.
                    ThreadPool.QueueUserWorkItem(state =>
                    {
                        try
                        {
                            string key;
                            switch (Utility.selectedMenuItemEnglishName.ToUpper())
                            {
                                case "POPULAR":
                                    key = string.Empty;
                                    // This split keeps empty entries and needs at least three
                                    // parts; a shorter SelectedArticle throws and is handled by
                                    // the generic catch at 504.
                                    if (!string.IsNullOrEmpty(SelectedArticle) && SelectedArticle.Split('_')[2].ToUpper().Contains("EDITORPICS"))
                                    {
                                        // The cache key is the list name followed by the
                                        // upper-cased language, e.g. "EDITORPICKS" + "ENGLISH"
                                        // gives "EDITORPICKSENGLISH".
                                        key = "EDITORPICKS" + currentLanguage.ToUpper();
    
                                    }
                                    else
                                    {
                                       key = "MOSTVIEWED" + currentLanguage.ToUpper();
                                    }
                                    string EditorPicsdata = Utility.ReadFromLocalStorage(key);
                                    if (!string.IsNullOrEmpty(EditorPicsdata))
                                    {
                                        List<BrataVelBaseModel> editorpics = JsonConvert.DeserializeObject<List<BrataVelBaseModel>>(EditorPicsdata);
                                        if (editorpics != null && editorpics.Count > 0)
                                        {
                                            // Only "article" items are swipeable, but mainItem is
                                            // searched in the whole list. A non-article item can
                                            // be shown while StartCount stays 1.
                                            SwipeDataModel = editorpics.Where(s => s.ContentType.ToLower() == "article").ToList();
                                            mainItem = editorpics.Where(m => m.Id == selectedArticelId).FirstOrDefault();
                                            modelData = mainItem;
                                        }
                                    }
                                    break;
                                case "REVIEWS":
                                    // Reviews are cached under "REVIEWS" plus the upper-cased
                                    // current language.
                                    string data = Utility.ReadFromLocalStorage("REVIEWS" + currentLanguage.ToUpper());
                                    if (!string.IsNullOrEmpty(data))
                                    {
                                        List<BrataVelBaseModel> editorpicdata = JsonConvert.DeserializeObject<List<BrataVelBaseModel>>(data);
                                        if (editorpicdata != null && editorpicdata.Count > 0)
                                        {
                                            // A null ContentType in this list throws and is
                                            // handled by the generic catch.
                                            List<BrataVelBaseModel> reviewspics = editorpicdata.Where(s => s.ContentType.ToLower() == "article").ToList();
                                            SwipeDataModel = reviewspics;
                                            mainItem = reviewspics.Where(m => m.Id == selectedArticelId).FirstOrDefault();
                                            modelData = mainItem;
                                        }
                                    }
                                    break;
                                case "SEARCH":
                                    // Search results come from the in-memory search data. No swipe
                                    // list is set in this case, so flings do nothing unless
                                    // SwipeDataModel already held a list.
                                    mainItem = SearchPageData.GENEDATA.FirstOrDefault(m => m.Id == selectedArticelId);
                                    modelData = mainItem;
                                    break;
                                case "HOROSCOPE":
                                    // The horoscope cache key is the menu name plus the
                                    // AppSettings language, and entries are filtered again by
                                    // Language.
                                    string horoscopedata = Utility.ReadFromLocalStorage(Utility.selectedMenuItemEnglishName.ToUpper() + AppSettings.GetSelectedLanguage.ToUpper());
                                    if (!string.IsNullOrEmpty(horoscopedata))
                                    {
                                        List<BrataVelBaseModel> horoscopepdata = JsonConvert.DeserializeObject<List<BrataVelBaseModel>>(horoscopedata);
                                        if (horoscopepdata != null && horoscopepdata.Count > 0)
                                        {
                                            List<BrataVelBaseModel> horoscopepics = horoscopepdata.Where(s => !string.IsNullOrEmpty(s.Language) && s.Language.ToUpper().Equals(AppSettings.GetSelectedLanguage.ToUpper())).ToList();
                                            SwipeDataModel = horoscopepics;
                                            mainItem = horoscopepics.Where(m => m.Id == selectedArticelId).FirstOrDefault();
                                            modelData = mainItem;
                                        }
                                    }
                                    break;
                                default:
                                    // Any other menu uses its own name plus language as the cache
                                    // key, e.g. "POLITICS" with "ENGLISH" reads "POLITICSENGLISH".
                                    string dataold = Utility.ReadFromLocalStorage(Utility.selectedMenuItemEnglishName.ToUpper() + AppSettings.GetSelectedLanguage.ToUpper());
                                    if (!string.IsNullOrEmpty(dataold))
                                    {
                                        List<BrataVelBaseModel> editorpicdataold = JsonConvert.DeserializeObject<List<BrataVelBaseModel>>(dataold);
                                        if (editorpicdataold != null && editorpicdataold.Count > 0)
                                        {
                                            // Here items with an empty ContentType are skipped
                                            // instead of throwing.
                                            List<BrataVelBaseModel> editorpicsold = editorpicdataold.Where(m => !string.IsNullOrEmpty(m.ContentType) && m.ContentType.ToLower().Equals("article")).ToList();
                                            SwipeDataModel = editorpicsold;
                                            mainItem = editorpicsold.Where(m => m.Id == selectedArticelId).FirstOrDefault();
                                            modelData = mainItem;
                                        }
                                    }
                                    break;
                            }
                            // Items are numbered 1..n in list order; OnFling moves between
                            // articles by matching these Count values.
                            if (SwipeDataModel != null && SwipeDataModel.Count > 0)
                            {
                                int i = 1;
                                foreach (var item in SwipeDataModel)
                                {
                                    item.Count = (i++);
                                }

                                long id = -1;
                                if (!string.IsNullOrEmpty(SelectedArticle) && SelectedArticle.Contains("_"))
                                {
                                    // The shown article's position becomes StartCount. For
                                    // example, if id 77 is the third of four items, StartCount is
                                    // 3 and the next left swipe shows item 4.
                                    id = Convert.ToInt64(SelectedArticle.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries)[1]);
                                    var model = SwipeDataModel.FirstOrDefault(s => s.Id == id);
                                    if (model != null)
                                    {
                                        StartCount = (int)model.Count;
                                    }
                                }

                                // For horoscopes this replaces the position set above with the
                                // matched item's Id, cast to int, taken from entries in the
                                // selected language.
                                if (Utility.selectedMenuItemEnglishName.ToUpper().Equals("HOROSCOPE"))
                                {
                                    var model = SwipeDataModel.FirstOrDefault(s => s.Id == selectedArticelId && s.Language.ToLower() == AppSettings.GetSelectedLanguage.ToLower());
                                    if (model != null)
                                    {
                                        StartCount = (int)model.Id;
                                    }
                                }
                            }

                            if (mainItem != null)
                            {
                                // The item is fetched when it has no detail URL and the network is
                                // up, or when its Story is empty whether online or not.
                                if ((string.IsNullOrEmpty(mainItem.DetailUrl) && Utility.ISNETWORKAVAILABLE) ||
                                (string.IsNullOrEmpty(mainItem.Story)))
                                {
                                    // Called directly, so the fetch blocks this worker thread. The
                                    // dialog is dismissed after it returns, and the method posts
                                    // the page load itself.
                                    GetDataAndPopulate(selectedArticelId,mainItem);
                                    Utility.DismissProgessDialog();
                                }
                                else
                                {
                                    // HTML is built on the worker thread; only the WebView call is
                                    // posted, because views must be touched on the UI thread.
                                    string Html = APHUtilities.ConvertToHtml(mainItem, currentLanguage, this);
                                    RunOnUiThread(() =>
                                    {
                                        try
                                        {
                                            webview.LoadDataWithBaseURL(null, Html, null, "utf-8", null);
                                            Utility.DismissProgessDialog();
                                        }
                                        catch (Exception ex)
                                        {
                                            BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
                                        }
                                    });
                                }
                            }
                            else
                            {
                                // When the id is not in the cached list the dialog is dismissed
                                // and the WebView stays empty.
                                Utility.DismissProgessDialog();
                            }
                        }
                        catch (ConnectivityException ex)
                        {
                            RunOnUiThread(() =>
                            {
                                Utility.DismissProgessDialog();
                                Utility.ShowConnectionErrorMessage(this, ex.Message, "CONNECTION ISSUE!");
                            });
                        }
                        catch (NoDataAvailabilityException ex)
                        {
                            Utility.DismissProgessDialog();
                            RunOnUiThread(() => { Utility.ShowMessage(this, ex.Message, "BrataVel"); });
                        }
                        catch (WebException ex)
                        {
                            Utility.DismissProgessDialog();
                            RunOnUiThread(() => { Utility.ShowMessage(this, "OOPS!!! Internal error, please retry. If problem persists close & restart application.", "SERVER ERROR !"); });
                            Android.Util.Log.Warn("Inner Article activity", ex.Message);
                        }
                        catch (Exception ex)
                        {
                            Utility.DismissProgessDialog();
                            RunOnUiThread(() =>
                            {
                                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
                            });
                        }

                    });


                    // These run on the UI thread right after the worker is queued, so usually
                    // before the article is loaded. Background colour and TextZoom are view
                    // settings that remain through later loads, and OnPageFinished sets TextZoom
                    // again.
                    if (!string.IsNullOrEmpty(bgcolor))
                    {
                        ApplySavedTheme(bgcolor);
                    }
                    if (!string.IsNullOrEmpty(fontSizeStoreLocal))
                    {
                        ApplySavedTheme(fontSizeStoreLocal);
                    }

                }
            }
            catch (Exception ex)
            {
                // Failures on the UI-thread part of setup, such as a bad id in the notification,
                // end here.
                Utility.DismissProgessDialog();
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
            }
        }

        /// <summary>
        /// When opened from a notification, this starts the main FragmentChangeActivity with
        /// HOROSCOPE as the menu and index 0. NewTask and ClearTop are added before this activity
        /// finishes.
        /// </summary>
        private void HandleBackPress()
        {
            try
            {
                string notificationMessage = Intent.GetStringExtra("NOTIFICATIONMSG");
                if (!string.IsNullOrEmpty(notificationMessage))
                {
                    Utility.selectedMenuItemEnglishName = MenuOptionsEnum.HOROSCOPE.ToString();
                    Constants.MENUSELECTEDINDEX = 0;
                    Intent intent = new Intent(this, typeof(FragmentChangeActivity));
                    intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                    StartActivity(intent);
                }
                // Finish runs in both cases; from a normal launch, back just closes this screen.
                this.Finish();
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex,this);
            }
        }

        /// <summary>
        /// Runs on the worker thread that calls it; the network calls block, and the WebView update
        /// and any error message are posted to the UI thread.
        /// </summary>
        private void GetDataAndPopulate(long id,BrataVelBaseModel mainItem)
        {
            try
            {
                string prepareHtml = string.Empty;
                // SubCategory must be non-null; a null throws here and ends in the generic catch,
                // which shows the error on the UI thread.
                if (mainItem.SubCategory.ToUpper().Equals("MOVIES_REVIEWS"))
                {
                    // For reviews, the cached REVIEWS list for the current language is tried
                    // first, matching on the id parameter.
                    string data = Utility.ReadFromLocalStorage("REVIEWS" + currentLanguage.ToUpper());
                    if (!string.IsNullOrEmpty(data))
                    {
                        List<BrataVelBaseModel> editorpicdata = JsonConvert.DeserializeObject<List<BrataVelBaseModel>>(data);
                        if (editorpicdata != null && editorpicdata.Count > 0)
                        {
                            List<BrataVelBaseModel> reviewspics = editorpicdata.Where(s => s.ContentType.ToLower() == "article").ToList();
                            // If the id is not in the cached list, mainItem becomes null and the
                            // network fallback below runs.
                            mainItem = reviewspics.Where(m => m.Id == id).FirstOrDefault();
                        }
                    }
                    if (mainItem == null || string.IsNullOrEmpty(mainItem.Story)) {
                        // The server is asked only when the cache gave no item or an item without
                        // a Story.
                        mainItem = NetworkAPI.GetReviewData(id.ToString());
                    }
                    prepareHtml = APHUtilities.ConvertToHtml(mainItem, currentLanguage,this);
                }
                else if (mainItem.SubCategory.ToUpper().Equals("ASTROLOGY_HOROSCOPE"))
                {
                    // Horoscope items are rendered as passed, with no cache or network lookup.
                    prepareHtml = APHUtilities.ConvertToHtml(mainItem, currentLanguage,this);
                }
                else
                {
                    // All other items are fetched again from the server by their own Id and
                    // ContentType before rendering.
                    mainItem = NetworkAPI.GetArticleData(mainItem.Id.ToString(), mainItem.ContentType);
                    prepareHtml = APHUtilities.ConvertToHtml(mainItem, currentLanguage,this);
                }
                // Only the WebView load is posted; the HTML string was built on the calling
                // thread.
                RunOnUiThread(() =>
                    {
                        webview.LoadDataWithBaseURL(null, prepareHtml, null, "utf-8", null);
                    });
            }
            catch (ConnectivityException ex)
            {
                // Connectivity and internal communication errors show their message without
                // dismissing a progress dialog; callers at 461 dismiss it themselves.
                RunOnUiThread(() => { Utility.ShowMessage(this, ex.Message, "BrataVel"); });
            }
            catch (InternalCommunicationException ex)
            {
                RunOnUiThread(() => { Utility.ShowMessage(this, ex.Message, "BrataVel"); });
            }
            catch (Exception ex)
            {
                RunOnUiThread(() => { BrataVelExceptionHandler.Instance.HandleExceptions(ex,this); });
            }
        }

        private void LinearBack_Click(object sender, EventArgs e)
        {
            HandleBackPress();
        }

        /// <summary>
        /// Builds the font and background popup on first use, then on each opening highlights the
        /// saved choices and shows it near the top right of the screen.
        /// </summary>
        void ShowPopup(Activity activity, Point p)
        {
            try
            {
                // Click handlers are attached only when the layout is first inflated, so reopening
                // the popup does not add duplicate subscriptions.
                if (layout == null)
                {
                    LinearLayout viewGroup = (LinearLayout)activity.FindViewById(Resource.Id.popup);
                    LayoutInflater layoutInflater = (LayoutInflater)GetSystemService(Context.LayoutInflaterService);
                    layout = layoutInflater.Inflate(Resource.Layout.font_background_popup, viewGroup);
                    layout.FindViewById<Button>(Resource.Id.vsmall).Click += FontChange_Click;
                    layout.FindViewById<Button>(Resource.Id.small).Click += FontChange_Click;
                    layout.FindViewById<Button>(Resource.Id.large).Click += FontChange_Click;
                    layout.FindViewById<Button>(Resource.Id.vlarge).Click += FontChange_Click;

                    layout.FindViewById<Button>(Resource.Id.bg_white).Click += InnerArticleBackgroundChangeActivity_Click;
                    layout.FindViewById<Button>(Resource.Id.bg_black).Click += InnerArticleBackgroundChangeActivity_Click;
                    layout.FindViewById<Button>(Resource.Id.bg_blue).Click += InnerArticleBackgroundChangeActivity_Click;
                    layout.FindViewById<Button>(Resource.Id.bg_Yellow).Click += InnerArticleBackgroundChangeActivity_Click;

                }

                // Preferences are read again here, not from the construction-time fields, so
                // choices made earlier in the popup show as selected.
                string FontSize = Utility.GetUserPreference("fontSize");
                string Background = Utility.GetUserPreference("backgrouncolor");

                // All size buttons are reset to unselected, then the saved size gets the selected
                // drawable.
                layout.FindViewById<Button>(Resource.Id.vsmall).SetBackgroundResource(Resource.Drawable.fontunselected);
                layout.FindViewById<Button>(Resource.Id.small).SetBackgroundResource(Resource.Drawable.fontunselected);

                layout.FindViewById<Button>(Resource.Id.large).SetBackgroundResource(Resource.Drawable.fontunselected);
                layout.FindViewById<Button>(Resource.Id.vlarge).SetBackgroundResource(Resource.Drawable.fontunselected);


                if (FontSize != null)
                {
                    switch (FontSize.ToString().ToUpper())
                    {
                        case "VERYSMALL":
                            layout.FindViewById<Button>(Resource.Id.vsmall).SetBackgroundResource(Resource.Drawable.font_back);
                            break;
                        case "SMALL":
                            layout.FindViewById<Button>(Resource.Id.small).SetBackgroundResource(Resource.Drawable.font_back);
                            break;
                        case "LARGE":
                            layout.FindViewById<Button>(Resource.Id.large).SetBackgroundResource(Resource.Drawable.font_back);
                            break;
                        case "VERYLARGE":
                            layout.FindViewById<Button>(Resource.Id.vlarge).SetBackgroundResource(Resource.Drawable.font_back);
                            break;
                    }
                }

                // With no saved size, LARGE is shown as selected.
                if (FontSize == null)
                {
                    layout.FindViewById<Button>(Resource.Id.large).SetBackgroundResource(Resource.Drawable.font_back);
                }

                // The colour swatches are reset to plain colours, then the saved one gets its own
                // drawable; with none saved, white is marked.
                layout.FindViewById<Button>(Resource.Id.bg_white).SetBackgroundColor(Color.White);
                layout.FindViewById<Button>(Resource.Id.bg_black).SetBackgroundColor(Color.Black);
                layout.FindViewById<Button>(Resource.Id.bg_blue).SetBackgroundColor(Color.ParseColor("#3AE2CE"));
                layout.FindViewById<Button>(Resource.Id.bg_Yellow).SetBackgroundColor(Color.ParseColor("#D0FF00"));


                if (Background != null)
                {
                    switch (Background.ToString().ToUpper())
                    {
                        case "BGWHITE":
                            layout.FindViewById<Button>(Resource.Id.bg_white).SetBackgroundResource(Resource.Drawable.bgwhite);
                            break;
                        case "BGBLACK":
                            layout.FindViewById<Button>(Resource.Id.bg_black).SetBackgroundResource(Resource.Drawable.bgblack);
                            break;
                        case "BGYELLOW":
                            layout.FindViewById<Button>(Resource.Id.bg_Yellow).SetBackgroundResource(Resource.Drawable.bgyellow);
                            break;
                        case "BGBLUE":
                            layout.FindViewById<Button>(Resource.Id.bg_blue).SetBackgroundResource(Resource.Drawable.bgblue);
                            break;
                    }
                }
                else
                {
                    layout.FindViewById<Button>(Resource.Id.bg_white).SetBackgroundResource(Resource.Drawable.bgwhite);
                }

                // The popup is a square 65% of the screen width. For w 1080 it is 702 px. With a
                // share button 200 px wide, x = 1080 - (702 + 200) + 10 = 188, and y sits 20 px
                // below the top panel.
                int w = WindowManager.DefaultDisplay.Width;
                int h1 = FindViewById<LinearLayout>(Resource.Id.view_toppanel).Height;
                int w1 = FindViewById<LinearLayout>(Resource.Id.linear_layshare).Width;

                // The window is created once, so its size is fixed at the first opening.
                if (window == null)
                {
                    window = new PopupWindow(layout, (w * 65) / 100, (w * 65) / 100);
                    window.OutsideTouchable = true;
                    // A non-null background drawable lets outside touches dismiss the popup; older
                    // PopupWindow versions needed it for OutsideTouchable to work.
                    window.SetBackgroundDrawable(new Android.Graphics.Drawables.BitmapDrawable());
                }

                // With NoGravity, the x and y values are offsets from the top left of the screen.
                window.ShowAtLocation(layout, GravityFlags.NoGravity, w - ((w * 65 / 100) + w1) + 10, h1 + 20);

                if (window != null)
                {
                    // PopupWindow applies a Focusable change on an open popup only at the next
                    // show or update, so these settings take effect from the second opening.
                    window.Focusable = true;
                    window.Touchable = true;
                }
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
            }
        }

        /// <summary>
        /// Accepts either a background key or a font key, as saved in preferences. Unknown values
        /// change nothing, and any exception, including a null argument, is swallowed.
        /// </summary>
        private void ApplySavedTheme(string str)
        {
            try
            {
                switch (str.ToString().ToUpper())
                {
                    case "BGWHITE":
                        webview.SetBackgroundColor(Color.White);
                        // EvaluateJavascript exists from Android 4.4 (KitKat); before that,
                        // loading a javascript: URL runs the script in the current page.
                        if (Utility.isKitKatVersion())
                        {
                            // White and black backgrounds also set the body text colour; yellow
                            // and blue leave it as it was.
                            webview.EvaluateJavascript("javascript:document.body.style.color=\"black\";", new Utility.JavaScriptResult());
                        }
                        else
                        {
                            webview.LoadUrl("javascript:document.body.style.color=\"black\";");
                        }
                        break;
                    case "BGBLACK":
                        webview.SetBackgroundColor(Color.Black);
                        if (Utility.isKitKatVersion())
                        {
                            webview.EvaluateJavascript("javascript:document.body.style.color=\"white\";", new Utility.JavaScriptResult());
                        }
                        else
                        {
                            webview.LoadUrl("javascript:document.body.style.color=\"white\";");
                        }
                        break;
                    case "BGYELLOW":
                        webview.SetBackgroundColor(Color.ParseColor("#D0FF00"));
                        break;
                    case "BGBLUE":
                        webview.SetBackgroundColor(Color.ParseColor("#3AE2CE"));
                        break;
                    case "VERYSMALL":
                        // TextZoom is a percentage of normal size (100). The 90/120/150/180
                        // mapping also appears in FontChange_Click and OnPageFinished and must
                        // agree with them.
                        webview.Settings.TextZoom = 90;
                        break;
                    case "SMALL":
                        webview.Settings.TextZoom = 120;
                        break;
                    case "LARGE":
                        webview.Settings.TextZoom = 150;
                        break;
                    case "VERYLARGE":
                        webview.Settings.TextZoom = 180;
                        break;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Starts from the site root and picks a path from modelData; the first matching test wins.
        /// If modelData is null or nothing matches, the root is returned. A null SelectedArticle or
        /// Category throws, is handled, and the URL built so far is returned.
        /// </summary>
        string BuildAPHUrl()
        {
            string url = "http://www.bratavel.example/";
            try
            {
                // The first part of SelectedArticle is read before any test; it is consulted only
                // by the MOSTVIEWED branch, after every category test has failed.
                string key = SelectedArticle.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries)[0];
                if (modelData != null)
                {
                    if (modelData.Category.ToUpper() == "ASTROLOGY")
                    {
                        // Astrology replaces the whole URL with the astrology section page,
                        // without the article id.
                        url = "http://www.bratavel.example/astrology/";
                    }
                    else if (modelData.SubCategory.ToUpper().Contains("REVIEWS"))
                    {
                        // The SubCategory test comes before the MOVIES category test, so a movie
                        // review gives ".../movies/reviews/{Id}/{trimmed title}" and not the
                        // viewarticle path.
                        url = url + "movies/reviews/" + modelData.Id + "/" + APHUtilities.TrimTitle(modelData.EnglishTitle);
                    }
                    else if (modelData.Category.ToUpper() == "MOVIES")
                    {
                        url = url + "movies/viewarticle/" + modelData.Id + "/" + APHUtilities.TrimTitle(modelData.EnglishTitle);
                    }
                    else if (modelData.Category.ToUpper() == "POLITICS")
                    {
                        url = url + "politics/viewarticle/" + modelData.Id + "/" + APHUtilities.TrimTitle(modelData.EnglishTitle);
                    }
                    else if (modelData.SubCategory.ToUpper().Contains("GOSSIPS"))
                    {
                        // Gossip items share the politics article path.
                        url = url + "politics/viewarticle/" + modelData.Id + "/" + APHUtilities.TrimTitle(modelData.EnglishTitle);
                    }
                    else if (modelData.Category.ToUpper() == "ANALYSIS")
                    {
                        url = url + "movies/viewarticle/" + modelData.Id + "/" + APHUtilities.TrimTitle(modelData.EnglishTitle);
                    }
                    else if (key.ToUpper() == "MOSTVIEWED")
                    {
                        url = url + "movies/viewarticle/" + modelData.Id + "/" + APHUtilities.TrimTitle(modelData.EnglishTitle);
                    }
                }
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
            }
            return url;
        }

        /// <summary>
        /// The handler is detached while it runs and re-attached in finally, so it stays subscribed
        /// exactly once whether the body succeeds or throws.
        /// </summary>
        private void LanguageChange_Click(object sender, EventArgs e)
        {
            try
            {
                (sender as ImageView).Click -= LanguageChange_Click;
                // The toggle goes ENGLISH to TELUGU and anything else to ENGLISH, and the arrow
                // icon changes to match.
                if (currentLanguage.ToUpper() == "ENGLISH")
                {
                    currentLanguage = "TELUGU";
                    FindViewById<ImageView>(Resource.Id.language).SetImageResource(Resource.Drawable.arrow);
                }
                else
                {
                    currentLanguage = "ENGLISH";
                    FindViewById<ImageView>(Resource.Id.language).SetImageResource(Resource.Drawable.arrowLeft);
                }
                // The horoscope list is fetched synchronously on the UI thread in the new
                // language.
                List<BrataVelBaseModel> data = BratavelPageData.GetData(MenuOptionsEnum.HOROSCOPE.ToString(),false,currentLanguage,0,false,true);
                // The article is matched by the id of the article on screen, so the toggle keeps
                // the swiped-to horoscope.
                modelData = data.Where(m => m.Id == modelData.Id && m.Language.ToLower() == currentLanguage.ToLower()).FirstOrDefault();
                // The swipe list is replaced and renumbered 1..n. StartCount keeps its value, so
                // the next swipe moves from that position in the new list.
                SwipeDataModel = data.Where(s => s.Language.ToLower() == currentLanguage.ToLower()).ToList();
                int i = 1;
                foreach (var item in SwipeDataModel)
                {
                    item.Count = (i++);
                }
                // Rendered directly on the UI thread with the new currentLanguage.
                string Html = APHUtilities.ConvertToHtml(modelData, currentLanguage, this);
                webview.LoadDataWithBaseURL(null, Html, null, "utf-8", null);
            }
            catch (ConnectivityException ex)
            {
                // Connectivity and no-data errors show their message in a dialog; other exceptions
                // go to the shared handler.
                Utility.DismissProgessDialog();
                Utility.ShowMessage(this, ex.Message, "CONNECTION ISSUE!");
            }
            catch (NoDataAvailabilityException ex)
            {
                Utility.DismissProgessDialog();
                Utility.ShowMessage(this, ex.Message, "BrataVel");
            }
            catch (Exception ex)
            {
                Utility.DismissProgessDialog();
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
            }
            finally
            {
                // A null sender has nothing to re-attach to.
                if (sender != null)
                {
                    (sender as ImageView).Click += LanguageChange_Click;
                }
            }
        }

        private void LinearshareContent_Click(object sender, EventArgs e)
        {
            try
            {
                // Shares plain text: the URL from BuildAPHUrl, with the English title as subject.
                // A null modelData throws on the subject line and is passed to the handler.
                Intent shareIntent = new Intent(Intent.ActionSend);
                shareIntent.SetType("text/plain");
                shareIntent.PutExtra(Intent.ExtraText, BuildAPHUrl());
                shareIntent.PutExtra(Intent.ExtraSubject, modelData.EnglishTitle + " - Bratavel");
                StartActivity(Intent.CreateChooser(shareIntent, "Share"));
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
            }
        }

        /// <summary>
        /// Dark/light toggle state. It starts false for each new activity whatever background is
        /// saved, so the first tap always goes dark.
        /// </summary>
        bool brihgtnesscolor = false;
        /// <summary>
        /// Stays false until the first page finishes. OnCreate already shows the dialog for that
        /// first load, and OnPageStarted shows it only for later loads.
        /// </summary>
        bool progressIndicaion = false;

        /// <summary>
        /// In both branches the preference is written before the HTML is rebuilt and reloaded, and
        /// the WebView background is set directly. Any exception is swallowed.
        /// </summary>
        private void Linearbrightness_Click(object sender, EventArgs e)
        {
            try
            {
                if (!brihgtnesscolor)
                {
                    //darkmode
                    Utility.SetUserPreference("backgrouncolor", "BGBLACK");
                    webview.SetBackgroundColor(Color.ParseColor("#000000"));
                    string Html = APHUtilities.ConvertToHtml(modelData, AppSettings.GetSelectedLanguage,this);
                    webview.LoadDataWithBaseURL(null, Html, null, "utf-8", null);
                    brihgtnesscolor = true;                    
                }
                else
                {
                    //lightmode
                    webview.SetBackgroundColor(Color.White);
                    Utility.SetUserPreference("backgrouncolor", "BGWHITE");
                    string Html = APHUtilities.ConvertToHtml(modelData, AppSettings.GetSelectedLanguage,this);
                    webview.LoadDataWithBaseURL(null, Html, null, "utf-8", null);
                    brihgtnesscolor = false;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Resets every swatch to its plain colour and then marks the tapped one. The button's Tag
        /// decides which background is saved, re-rendered and applied; a null Tag throws and goes
        /// to the handler.
        /// </summary>
        private void InnerArticleBackgroundChangeActivity_Click(object sender, EventArgs e)
        {
            try
            {
                layout.FindViewById<Button>(Resource.Id.bg_white).SetBackgroundColor(Color.White);
                layout.FindViewById<Button>(Resource.Id.bg_black).SetBackgroundColor(Color.Black);
                layout.FindViewById<Button>(Resource.Id.bg_blue).SetBackgroundColor(Color.ParseColor("#3AE2CE"));
                layout.FindViewById<Button>(Resource.Id.bg_Yellow).SetBackgroundColor(Color.ParseColor("#D0FF00"));
                (sender as Button).SetBackgroundResource(Resource.Drawable.font_back);

                // A Tag matching none of the four cases leaves the tapped button with the
                // font_back drawable and changes nothing else.
                switch ((sender as Button).Tag.ToString().ToUpper())
                {
                    case "BGWHITE":
                        (sender as Button).SetBackgroundResource(Resource.Drawable.bgwhite);
                        Utility.SetUserPreference("backgrouncolor", "BGWHITE");
                        // The page is re-rendered through BackGroundTextcolor before the WebView's
                        // own background colour is set.
                        BackGroundTextcolor("BGWHITE");
                        webview.SetBackgroundColor(Color.White);
                        break;
                    case "BGBLACK":
                        (sender as Button).SetBackgroundResource(Resource.Drawable.bgblack);
                        Utility.SetUserPreference("backgrouncolor", "BGBLACK");
                        BackGroundTextcolor("BGBLACK");
                        webview.SetBackgroundColor(Color.Black);
                        break;
                    case "BGYELLOW":
                        (sender as Button).SetBackgroundResource(Resource.Drawable.bgyellow);
                        Utility.SetUserPreference("backgrouncolor", "BGYELLOW");
                        BackGroundTextcolor("BGYELLOW");
                        webview.SetBackgroundColor(Color.ParseColor("#D0FF00"));
                        break;
                    case "BGBLUE":
                        (sender as Button).SetBackgroundResource(Resource.Drawable.bgblue);
                        Utility.SetUserPreference("backgrouncolor", "BGBLUE");
                        BackGroundTextcolor("BGBLUE");
                        webview.SetBackgroundColor(Color.ParseColor("#3AE2CE"));
                        break;
                }
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
            }
        }

        /// <summary>
        /// Each of the four known values reloads modelData as HTML in the AppSettings language;
        /// other values do nothing, and errors are swallowed.
        /// </summary>
        private void BackGroundTextcolor(string str)
        {
            try
            {
                switch (str.ToUpper())
                {
                    case "BGBLACK":
                        string Html = APHUtilities.ConvertToHtml(modelData, AppSettings.GetSelectedLanguage, this);
                        webview.LoadDataWithBaseURL(null, Html, null, "utf-8", null);
                        break;
                    case "BGWHITE":
                    case "BGYELLOW":
                    case "BGBLUE":
                        Html = APHUtilities.ConvertToHtml(modelData, AppSettings.GetSelectedLanguage, this);
                        webview.LoadDataWithBaseURL(null, Html, null, "utf-8", null);
                        break;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Highlights the tapped size button, sets TextZoom and saves the size. TextZoom takes
        /// effect without reloading the page.
        /// </summary>
        private void FontChange_Click(object sender, EventArgs e)
        {
            try
            {
                // Each button first gets a flat colour and then the unselected drawable, which
                // replaces that colour as its background.
                layout.FindViewById<Button>(Resource.Id.vsmall).SetBackgroundColor(Color.ParseColor("#2F2F2F"));
                layout.FindViewById<Button>(Resource.Id.small).SetBackgroundColor(Color.ParseColor("#2F2F2F"));
                layout.FindViewById<Button>(Resource.Id.large).SetBackgroundColor(Color.ParseColor("#2F2F2F"));
                layout.FindViewById<Button>(Resource.Id.vlarge).SetBackgroundColor(Color.ParseColor("#2F2F2F"));
                layout.FindViewById<Button>(Resource.Id.vsmall).SetBackgroundResource(Resource.Drawable.fontunselected);
                layout.FindViewById<Button>(Resource.Id.small).SetBackgroundResource(Resource.Drawable.fontunselected);
                layout.FindViewById<Button>(Resource.Id.large).SetBackgroundResource(Resource.Drawable.fontunselected);
                layout.FindViewById<Button>(Resource.Id.vlarge).SetBackgroundResource(Resource.Drawable.fontunselected);
                (sender as Button).SetBackgroundResource(Resource.Drawable.font_back);
                // The button's Tag must be one of the four size names; any other Tag leaves the
                // zoom and the preference unchanged.
                switch ((sender as Button).Tag.ToString().ToUpper())
                {
                    case "VERYSMALL":
                        webview.Settings.TextZoom = 90;
                        Utility.SetUserPreference("fontSize", "VERYSMALL");

                        break;
                    case "SMALL":
                        webview.Settings.TextZoom = 120;
                        Utility.SetUserPreference("fontSize", "SMALL");
                        break;
                    case "LARGE":
                        webview.Settings.TextZoom = 150;
                        Utility.SetUserPreference("fontSize", "LARGE");
                        break;
                    case "VERYLARGE":
                        Utility.SetUserPreference("fontSize", "VERYLARGE");
                        webview.Settings.TextZoom = 180;
                        break;
                }
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
            }
        }

        /// <summary>
        /// Taps before the first OnWindowFocusChanged, or after it failed, are ignored.
        /// </summary>
        private void LinearFontChange_Click(object sender, EventArgs e)
        {
            if (pointObj != null)
                ShowPopup(this, pointObj);
        }

        /// <summary>
        /// Each page load, including the ones from LoadDataWithBaseURL, is bracketed by
        /// OnPageStarted and OnPageFinished.
        /// </summary>
        private class CustomWebViewClient : WebViewClient
        {
            InnerArticleActivity context;
            public CustomWebViewClient(InnerArticleActivity instance)
            {
                context = instance;
            }
            public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                try
                {
                    base.OnPageStarted(view, url, favicon);
                    // The first load is skipped because OnCreate already showed the dialog;
                    // progressIndicaion becomes true only after the first finished load.
                    if (context.progressIndicaion)
                    {
                        // WebViewClient callbacks already run on the UI thread, so RunOnUiThread
                        // runs the action at once.
                        context.RunOnUiThread(() =>
                        {
                            Utility.ShowProgessDialog(context, "Loading...");
                        });
                    }
                }
                catch { }
            }
            public override void OnPageFinished(WebView webview, string url)
            {
                try
                {
                    base.OnPageFinished(webview, url);
                    context.RunOnUiThread(() =>
                    {
                        Utility.DismissProgessDialog();
                        // A saved size sets the matching TextZoom; an unknown value leaves the
                        // zoom unchanged and is written back as it is.
                        if(!string.IsNullOrEmpty(Utility.GetUserPreference("fontSize"))){
                            switch (Utility.GetUserPreference("fontSize"))
                            {
                                case "VERYSMALL":
                                    webview.Settings.TextZoom = 90;
                                    break;
                                case "SMALL": 
                                    webview.Settings.TextZoom = 120;
                                    break;
                                case "LARGE":
                                    webview.Settings.TextZoom = 150;
                                    break;
                                case "VERYLARGE":
                                    webview.Settings.TextZoom = 180;
                                    break;
                            }
                            Utility.SetUserPreference("fontSize",Utility.GetUserPreference("fontSize"));
                        }
                        else
                        {
                            // With no saved size, 120 (SMALL) is used and saved, so from then on
                            // the preference is always set.
                            webview.Settings.TextZoom = 120;
                            Utility.SetUserPreference("fontSize", "SMALL");
                        }
                    });
                    // Set after every finished load; from the second load on, OnPageStarted shows
                    // the progress dialog.
                    context.progressIndicaion = true;
                }
                catch { }
            }
        }
    }
}
