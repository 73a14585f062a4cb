/*
 * Shows one photo gallery as a swipeable pager of WebView pages, with save, share and back actions
 * in a header. OnCreate builds the pager. A thread-pool worker then finds the gallery in cached
 * page data, or fetches it by the id saved in preferences, and posts it to OnSuccessfulLoadData on
 * the UI thread, which loads the first two photos. HoriPager_ScreenChanged requests one more page
 * as the user swipes. After the last photo it adds a blank page that returns the pager to the
 * first. The gallery, loadedCount and ItemIndex fields are shared by these handlers and by the
 * save and share buttons.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using System;
using System.Linq;
using Android.Webkit;
using System.IO;
using Java.Net;
using Android.Graphics;
using Android.Widget;
using Android.Provider;
using ZenriRen.Models;
using ZenriRen.Util;
using Android.Content;
using Android.Views;
using System.Threading;
using ZenriRen.Services;
using System.Net;
using Java.IO;
using Android.Util;

namespace ZenriRen
{
  /// <summary>
  /// Rotation is handled in OnConfigurationChanged instead of recreating the activity, so the pager
  /// and its loaded pages survive a turn of the screen.
  /// </summary>
  [Activity(Label = "Gallery", Theme = "@style/ExampleTheme", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
  public class InnerGalleryActivity : Activity
  {
    private HorizontalPager horiPager;

    /// <summary>
    /// Highest photo number requested so far. It starts at 2 because OnSuccessfulLoadData requests
    /// photos 1 and 2. BeginDownloadingImage has a parameter of the same name that hides this
    /// field.
    /// </summary>
    int loadedCount = 2;
    /// <summary>
    /// One-based number of the photo on screen, used to pick the file to save and the number in the
    /// shared link.
    /// </summary>
    int ItemIndex = 1;
    /// <summary>
    /// Assigned on the worker thread in OnCreate and read by the UI-thread handlers. While it is
    /// still null, their dereferences throw into their own catch blocks.
    /// </summary>
    BrataVelBaseModel gallery;

    public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
    {
      try
      {
        base.OnConfigurationChanged(newConfig);

        var toolBar = FindViewById<LinearLayout>(Resource.Id.header);
        var line = FindViewById<View>(Resource.Id.footer_line);

        // Checks the orientation of the screen
        switch (newConfig.Orientation)
        {
          // Only landscape hides the header bar and its footer line. Every other orientation value
          // shows both again.
          case Android.Content.Res.Orientation.Landscape:
            toolBar.Visibility = ViewStates.Gone;
            line.Visibility = ViewStates.Gone;
            break;

          case Android.Content.Res.Orientation.Portrait:
            toolBar.Visibility = ViewStates.Visible;
            line.Visibility = ViewStates.Visible;
            break;

          case Android.Content.Res.Orientation.Square:
            toolBar.Visibility = ViewStates.Visible;
            line.Visibility = ViewStates.Visible;
            break;

          case Android.Content.Res.Orientation.Undefined:
            toolBar.Visibility = ViewStates.Visible;
            line.Visibility = ViewStates.Visible;
            break;

          default:
            toolBar.Visibility = ViewStates.Visible;
            line.Visibility = ViewStates.Visible;
            break;
        }
      }
      catch (Exception ex)
      {
        BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
      }
    }

    protected override void OnCreate(Android.OS.Bundle bundle)
    {
      base.OnCreate(bundle);
      try
      {
        // RequestWindowFeature has to run before SetContentView, or Android throws when the
        // feature is requested.
        RequestWindowFeature(WindowFeatures.NoTitle);
        SetContentView(Resource.Layout.InnerGallery);
        // The dialog stays up until OnSuccessfulLoadData or one of the error paths below dismisses
        // it.
        ZenriRen.Util.Utility.ShowProgessDialog(this, "Loading...");
        var display = WindowManager.DefaultDisplay;
        horiPager = new HorizontalPager(this, display);
        horiPager.ScreenChanged += HoriPager_ScreenChanged;

        Android.Widget.TableRow.LayoutParams param = new Android.Widget.TableRow.LayoutParams(Android.Widget.TableRow.LayoutParams.MatchParent, Android.Widget.TableRow.LayoutParams.MatchParent);
        horiPager.LayoutParameters = param;

        var backLinear = FindViewById<LinearLayout>(Resource.Id.gallery_back_layout);

        // Back, save and share all use one handler, which tells them apart by the tag set on each
        // layout.
        backLinear.Click += Linear_Click;

        var layout = FindViewById<LinearLayout>(Resource.Id.innerGalleryHack);

        layout.AddView(horiPager);

        var saveBtn = FindViewById<LinearLayout>(Resource.Id.save_layout);

        saveBtn.Click += Linear_Click;

        var shareLinear = FindViewById<LinearLayout>(Resource.Id.share_layout);

        shareLinear.Click += Linear_Click;

        // Id chosen on the previous screen. An empty value skips the cache lookup and goes to the
        // network path.
        string galleryId = Utility.GetUserPreference("selectedGallerId");

        string notificationGalleryId = string.Empty;

        // The cache lookup and network fetch run off the UI thread, and UI updates from here are
        // posted back with RunOnUiThread.
        ThreadPool.QueueUserWorkItem((state) =>
        {
          try
          {
            if (!string.IsNullOrEmpty(galleryId))
            {
              // Searches the cached gallery list for the saved id. Convert.ToInt64 throws on a
              // non-numeric id, which lands in the general catch.
              gallery = BratavelPageData.GetData("GALLERY", false, "ENGLISH", 0, false, false).Where(m => m.Id == Convert.ToInt64(galleryId)).FirstOrDefault();
            }
            if (gallery == null)
            {
              // Reached with no cached match and no network: the message is shown on the UI thread
              // and its OK closes the screen instead of showing an empty pager.
              if (!ZenriRen.Util.Utility.ISNETWORKAVAILABLE)
              {
                RunOnUiThread(() =>
                {
                  Utility.ShowConnectionErrorMessage(this, "Check your wifi or cellular data connection and retry", "CONNECTION ISSUE!");
                  Utility.DismissProgessDialog();
                });
                return;
              }

              // notificationGalleryId is still empty here, so the saved galleryId is what gets
              // requested.
              gallery = NetworkAPI.GetArticleData(string.IsNullOrEmpty(notificationGalleryId) ? galleryId.ToString() : notificationGalleryId, "Gallery");
              // Fetched items get an image name ending in 72x72.jpg, and that token is later
              // replaced by a photo number. With a DetailUrl, only ids at or above 81403 get it,
              // with underscores turned into hyphens. For example, 'a_b_' becomes 'a-b-72x72.jpg',
              // and photo 3 is then 'a-b-3.jpg'.
              if (!string.IsNullOrEmpty(gallery.DetailUrl))
              {
                if (gallery.Id >= 81403L)
                {
                  gallery.Imageurl = gallery.DetailUrl.Replace("_", "-") + "72x72.jpg";
                }
              }
              else
              {
                gallery.Imageurl = gallery.Imageurl + "72x72.jpg";

              }


              // Copies the counts from the lowercase fields only when the fetched item has no
              // ToNumber. The cached branch below always copies them.
              if (!gallery.ToNumber.HasValue)
              {
                gallery.ToNumber = gallery.toNumber;
                gallery.FromNumber = gallery.fromNumber;
              }

            }
            else
            {
              // Cached items build the image name from DetailUrl as it stands, without the
              // underscore replacement done for fetched items.
              gallery.Imageurl = gallery.DetailUrl + "72x72.jpg";
              gallery.ToNumber = gallery.toNumber;
              gallery.FromNumber = gallery.fromNumber;
            }

            RunOnUiThread(() =>
            {
              OnSuccessfulLoadData(gallery);

            });

          }
          catch (ConnectivityException cEx)
          {
            try
            {
              // Connectivity failures show the exception's own message in the connection dialog.
              RunOnUiThread(() =>
              {
                Utility.DismissProgessDialog();
                Utility.ShowConnectionErrorMessage(this, cEx.Message, "CONNECTION ISSUE!");
              });
            }
            catch { }
          }
          catch (NoDataAvailabilityException cEx)
          {
            Utility.DismissProgessDialog();

            RunOnUiThread(() =>
              {
                Utility.ShowMessage(this, cEx.Message, "BrataVel");
              });
          }
          catch (WebException webEx)
          {
            Utility.DismissProgessDialog();
            // Web errors show a generic server message and log the detail. Any other exception
            // goes to the shared handler.
            RunOnUiThread(() =>
            {
              Utility.ShowMessage(this, "OOPS!!! Internal error, please retry. If problem persists close & restart application.", "SERVER ERROR !");
            });
            Android.Util.Log.Warn("Inner Article activity", webEx.Message);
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
      catch (Exception ex)
      {
        Utility.DismissProgessDialog();
        BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
      }
    }

    /// <summary>
    /// Requests photos 1 and 2 as pager screens 0 and 1 when the gallery's toNumber is above 1, and
    /// only photo 1 otherwise. The 0 passed as loadedCount never equals ToNumber + 1 for a
    /// non-negative count, so these calls build WebView pages.
    /// </summary>
    private void OnSuccessfulLoadData(BrataVelBaseModel mainItem)
    {
      try
      {
        SetImagesCountInHeader(1);

        if (gallery.toNumber > 1)
        {
          for (int cnt = 1; cnt <= 2; cnt++)
          {
            BeginDownloadingImage(gallery.Imageurl.Replace("72x72", cnt.ToString()), 0, cnt);
          }
        }
        else
        {
          BeginDownloadingImage(gallery.Imageurl.Replace("72x72", "1"), 0, 1);
        }
        Utility.DismissProgessDialog();
      }
      catch (Exception ex)
      {
        Utility.DismissProgessDialog();
        BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
      }
    }

    /// <summary>
    /// Writes 'n of N photos' for N above 1, 'no photos' for 0, and 'n of N photo' otherwise. A
    /// null ToNumber fails both comparisons and takes the last branch with an empty total. A float
    /// such as 3 prints as '3'.
    /// </summary>
    private void SetImagesCountInHeader(float movingCount)
    {
      try
      {
        if (gallery.ToNumber > 1)
        {
          FindViewById<TextView>(Resource.Id.item_count_gallery_TextView).Text = movingCount + " of " + gallery.ToNumber + " photos";
        }
        else if (gallery.ToNumber == 0)
        {
          FindViewById<TextView>(Resource.Id.item_count_gallery_TextView).Text = "no photos";
        }
        else
        {
          FindViewById<TextView>(Resource.Id.item_count_gallery_TextView).Text = movingCount + " of " + gallery.ToNumber + " photo";
        }
      }
      catch (Exception ex)
      {
        BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
      }
    }

    /// <summary>
    /// Dispatches on the tapped layout's Tag, upper-cased, so case does not matter. Unknown tags do
    /// nothing, and a missing Tag throws into the catch.
    /// </summary>
    private void Linear_Click(object sender, EventArgs e)
    {
      try
      {
        string tag = (sender as LinearLayout).Tag.ToString().ToUpper();
        switch (tag)
        {

          case "SAVE":
            {
              // The photo number comes from ItemIndex, so the saved file is the one on screen.
              string imageUrl = "http://images.gallery.example/ImageStore/" + gallery.Imageurl.Replace("72x72", ItemIndex.ToString());

              // OnPostExecute runs later on the UI thread, so the dialog shown next is already up
              // when it is dismissed there.
              new AsyncTaskContextMenuData(this, imageUrl, gallery.Title).Execute();
              Utility.ShowProgessDialog(this, "Saving Image...");

            }
            break;

          case "SHARE":
            {
              // The link carries the gallery id, a trimmed title and the photo on screen, and goes
              // out as plain text through the system chooser.
              string shareurl = "http://www.gallery.example/Gallery/ViewGalleryPage/" + gallery.Id + "/" + APHUtilities.TrimTitle(gallery.Title) + "/" + ItemIndex.ToString();

              var shareIntent = new Intent(Intent.ActionSend);
              shareIntent.SetType("text/plain");
              shareIntent.PutExtra(Intent.ExtraText, shareurl);
              shareIntent.PutExtra(Intent.ExtraSubject, gallery.Title);
              StartActivity(Intent.CreateChooser(shareIntent, "Share"));
            }
            break;

          case "BACK":
            Finish();
            break;
        }
      }
      catch (Exception ex)
      {
        BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
      }
    }

    /// <summary>
    /// Per-page client that hides that page's spinner when its HTML finishes, and on a load error
    /// swaps in a bundled default image.
    /// </summary>
    public class CustomWebViewClient : WebViewClient
    {
      ProgressBar progress = null;
      InnerGalleryActivity context;
      public CustomWebViewClient(InnerGalleryActivity instance, ProgressBar progressBar)
      {
        context = instance;
        progress = progressBar;
      }

      public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
      {
        base.OnPageStarted(view, url, favicon);
      }

      public override void OnPageFinished(WebView view, string url)
      {
        try
        {
          base.OnPageFinished(view, url);
          context.RunOnUiThread(() =>
          {
            progress.Visibility = ViewStates.Gone;
          });
        }
        catch (Exception ex)
        {
          BrataVelExceptionHandler.Instance.HandleExceptions(ex, context);
        }
      }

      public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
      {
        try
        {
          base.OnReceivedError(view, errorCode, description, failingUrl);
          // Loads the bundled asset in place of the failed page and clears the shared progress
          // dialog so it does not stay up.
          view.LoadUrl("file:///android_asset/aphdefault.jpg");
          context.RunOnUiThread(() =>
          {
            Utility.DismissProgessDialog();
          });
        }
        catch (Exception ex)
        {
          BrataVelExceptionHandler.Instance.HandleExceptions(ex, context);
        }
      }
    }

    /// <summary>
    /// Appends one pager page. When loadedCount equals ToNumber + 1 the photos are used up, and a
    /// blank ImageView is added as the trailing page that HoriPager_ScreenChanged uses to wrap to
    /// the start. Otherwise a WebView page is built around an img tag for the photo. currentCount
    /// only changes how that page reacts to a failed image.
    /// </summary>
    private void BeginDownloadingImage(string imageUrl, int loadedCount, int currentCount = 1)
    {
      try
      {
        if (loadedCount == gallery.ToNumber + 1)
        {
          ImageView imageView = new ImageView(this);
          horiPager.AddView(imageView);
          Utility.DismissProgessDialog();
        }
        else
        {
          string baseUrl = string.Empty;
          // Uses the same id threshold as OnCreate; ids at or above it load from the mobile
          // folder.
          if (gallery.Id >= 81403L)
          {
            baseUrl = "http://images.gallery.example/imagestore/mobile/";
          }
          else
          {
            baseUrl = "http://images.gallery.example/imagestore/";
          }

          var galleryLayout = LayoutInflater.Inflate(Resource.Layout.InnerWebGallery, null);
          WebView webImage = galleryLayout.FindViewById<WebView>(Resource.Id.webgallery_imageview);
          ProgressBar progressBar = galleryLayout.FindViewById<ProgressBar>(Resource.Id.progress_webgallery);

          webImage.SetWebViewClient(new CustomWebViewClient(this, progressBar));
          webImage.Settings.JavaScriptEnabled = true;
          webImage.Settings.BuiltInZoomControls = true;
          webImage.Settings.UseWideViewPort = false;
          webImage.Settings.LoadWithOverviewMode = true;
          webImage.SetOnCreateContextMenuListener(this);
          webImage.Settings.CacheMode = CacheModes.Default;
          webImage.Settings.SetAppCacheEnabled(true);
          // A WebChromeClient is needed for the page's JavaScript alert to appear as a dialog.
          webImage.SetWebChromeClient(new WebChromeClient());

          String htmlstring = "<html style='background-color:#ffff'><head>";
          htmlstring = htmlstring +
              @"<style type='text/css'>body{width:auto;height:auto;text-align:center}img{display: inline; height: auto;width: 100%;} </style>";
          // On a failed image, a page built with currentCount 2 swaps to the bundled default
          // silently, and other pages alert first. OnSuccessfulLoadData passes 1 and 2 and later
          // pages pass 1, so only the second initial page stays silent.
          htmlstring = htmlstring +
              @"<script>var count =" + currentCount + @"; function imagefailed(){if(count != 2){ alert('Failed to load image!');} document.getElementById('imgGallery').src='file:///android_asset/aphdefault.jpg';}</script>";

          // The URL is HTML-encoded because it sits inside a double-quoted src attribute.
          htmlstring = htmlstring + @"</head><body><table style='width: 100%;height: 100%;text-align: center;'><tbody><tr><td><img id='imgGallery' onerror='imagefailed()'  src=""" + System.Net.WebUtility.HtmlEncode(baseUrl + imageUrl) + "\"></td></tr></tbody></table></body></html>";

          webImage.LoadDataWithBaseURL(null, htmlstring, "text/html", "utf-8", null);
          horiPager.AddView(galleryLayout);
        }

      }
      catch (Exception ex)
      {
        BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
        Utility.DismissProgessDialog();
      }
    }

    /// <summary>
    /// Keeps one page ahead of the screen. Example with ToNumber 3: on screen 1, 2 &gt;=
    /// loadedCount 2, so photo 3 is requested. On screen 2, loadedCount becomes 4, which equals
    /// ToNumber + 1 and adds the blank page. Swiping onto that blank screen 3 gives 4 == ToNumber +
    /// 1 and sends the pager to screen 0.
    /// </summary>
    void HoriPager_ScreenChanged(object sender, EventArgs e)
    {
      try
      {
        HorizontalPager hp = sender as HorizontalPager;
        Android.Util.Log.Warn("BrataVel", "horizantal screen changed is at :---  " + hp.CurrentScreen.ToString() + "DateTime : " + DateTime.Now.Second);
        // Updated first so Save and Share act on the page now shown.
        ItemIndex = hp.CurrentScreen + 1;

        // The lower bound stops repeat requests when swiping back over loaded pages. The upper
        // bound stops once the blank page exists.
        if (hp.CurrentScreen + 1 < gallery.ToNumber + 1 && hp.CurrentScreen + 1 >= loadedCount)
        {
          loadedCount++;
          BeginDownloadingImage(gallery.Imageurl.Replace("72x72", loadedCount.ToString()), loadedCount, 1);
        }
        if (hp.CurrentScreen + 1 == gallery.ToNumber + 1)
        {
          hp.SetCurrentScreen(0, true);
        }
        SetImagesCountInHeader(hp.CurrentScreen + 1);
      }
      catch (Exception ex)
      {
        Utility.DismissProgessDialog();
        BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
      }
    }

    /// <summary>
    /// Downloads one image URL to a Bitmap on a background thread, then inserts it into the
    /// device's media store and reports the outcome in a message.
    /// </summary>
    private class AsyncTaskContextMenuData : AsyncTask
    {
      Activity activityObj;
      string imageUrl;
      string imageName;
      ImageView image;

      public AsyncTaskContextMenuData(Activity activityObj, string imageUrl, string imageName)
      {
        this.activityObj = activityObj;
        this.imageUrl = imageUrl;
        this.imageName = imageName;
      }

      public AsyncTaskContextMenuData(Activity activityObj, string imageUrl, ImageView imageView)
      {
        this.activityObj = activityObj;
        this.imageUrl = imageUrl;
        this.image = imageView;
      }

      protected override void OnPreExecute()
      {
        base.OnPreExecute();
      }

      /// <summary>
      /// Returns null on any download or decode failure, after closing the stream and logging, and
      /// OnPostExecute treats null as a failed save.
      /// </summary>
      protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
      {
        Bitmap bm = null;
        Stream stream = null;

        try
        {
          stream = new URL(imageUrl).OpenStream();

          bm = BitmapFactory.DecodeStream(stream);
          if (stream != null)
          {
            stream.Close();
          }
        }
        catch (Exception e)
        {
          if (stream != null)
          {
            stream.Close();
          }

          Android.Util.Log.Warn(Utility.BRATAVEL, "Problem in ContextMenu doInBackground " + e.ToString());
        }

        return bm;
      }

      protected override void OnPostExecute(Java.Lang.Object result)
      {
        try
        {
          base.OnPostExecute(result);

          // A null bitmap is thrown to the outer catch, which dismisses, logs and tells the user
          // that the save failed.
          if (result == null)
          {
            throw new Exception("No Bitmap Data Available in Post Execute");
          }

          if (result != null)
          {
            try
            {
              Utility.DismissProgessDialog();
              // InsertImage writes the bitmap into the shared image collection with imageName as
              // its title.
              MediaStore.Images.Media.InsertImage(activityObj.ContentResolver, (Android.Graphics.Bitmap)result, imageName, "MyPicture");
              Utility.ShowMessage(activityObj, "Image Saved to Gallery", "Save Image");
            }
            catch (Exception e)
            {
              Utility.DismissProgessDialog();
              Utility.ShowMessage(activityObj, "Failed to save Image ! Try again", "BrataVel");
              Android.Util.Log.Debug(Utility.BRATAVEL, "Failed to save Image" + e.ToString());
            }
          }
          else
          {
            image.SetImageResource(Resource.Drawable.imagenotfound);
          }
        }
        catch (Exception ex)
        {
          Utility.DismissProgessDialog();
          Utility.ShowMessage(activityObj, "Failed to save Image ! Try again", "BrataVel");
          Android.Util.Log.Debug(Utility.BRATAVEL, "Failed to Load Image into Gallery" + ex.ToString());
        }
        finally
        {
          // Recycles the bitmap once the insert has written it, freeing its pixel memory, so it
          // must not be used afterwards.
          if (result != null)
          {
            ((Bitmap)result).Recycle();
            result = null;
          }
        }
      }
    }
  }
}
