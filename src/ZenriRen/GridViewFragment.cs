/*
 * Shows a grid for one of three pages (horoscope, gallery or videos), chosen from
 * Utility.selectedMenuItemEnglishName when the host activity is created. OnActivityCreated wires
 * the swipe-refresh and header buttons, then calls PopulateData. PopulateData sets the heading for
 * the selected language and fetches the first batch through BratavelPageData.GetData on a
 * thread-pool thread. It hands that batch back on the UI thread to OnSuccessfulLoadData, which
 * builds a fresh adapter. Scrolling to the end starts AsyncListViewGetMoreData, which fetches the
 * next batch with the adapter's count as offset and appends it; loadMoreData and detaching the
 * Scroll handler stop paging while a batch is in flight or once data runs out.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using SlidingMenuSharp;
using System;
using ZenriRen.Util;
using Android.Util;
using Square.Picasso;
using ZenriRen.Models;
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using Android.Content;
using System.Threading;
using Android.Graphics;
using Android.OS;
using ZenriRen.Fragments;
using Android.Support.V4.Widget;

namespace ZenriRen
{
    [Activity (ScreenOrientation = ScreenOrientation.Portrait)]
    public class GridViewFragment : BaseFragment
    {
        /// <summary>
        /// Null until the first load succeeds; the scroll handler ignores events until then, and
        /// each successful first load replaces it.
        /// </summary>
        APHDataAdapter adapter;
        string pageName = string.Empty;
        GridView gridview;
		/// <summary>
		/// Set by a swipe or a retry tap and passed as GetData's second argument; only
		/// OnSuccessfulLoadData clears it, so after a failed load the next load still passes true.
		/// </summary>
		bool isrefresh;
        /// <summary>
        /// Paging gate: cleared when a page task starts, set again when the task ends with an error
        /// or a non-empty batch.
        /// </summary>
        bool loadMoreData = true;
        /// <summary>
        /// Written on the worker thread in PopulateData and read later on the UI thread inside
        /// RunOnUiThread.
        /// </summary>
        List<BrataVelBaseModel> aphModel;
        /// <summary>
        /// The menu handed to the base is what SlidingMenu.Toggle uses after a connection error.
        /// </summary>
        public GridViewFragment(SlidingMenu slideMenu) : base(slideMenu)
        {
        }
        public GridViewFragment()
        {
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;
            try
            {
                view = inflater.Inflate(Resource.Layout.fragmentGrid, container, false);
                gridview = view.FindViewById<GridView>(Resource.Id.gridview);
                gridview.ItemClick += Gridview_ItemClick;
				// Removing before adding leaves exactly one subscription even if the view is
				// created again, which also re-enables paging that was switched off by detaching
				// this handler.
				gridview.Scroll -= Gridview_Scroll;
				gridview.Scroll += Gridview_Scroll;
              
            }
            catch (Exception ex)
            {
                // If inflation or lookup fails, the warning is logged and whatever view was built,
                // possibly null, is returned.
                Log.Warn("BrataVel", ex.Message);
            }
            return view;
        }

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			try
			{
				base.OnActivityCreated(savedInstanceState);
				// The swipe layout and the header buttons belong to the host activity's layout,
				// not to this fragment's inflated view.
				SwipeRefreshLayout swipe = Activity.FindViewById<SwipeRefreshLayout>(Resource.Id.swipe);
				swipe.SetColorSchemeResources(Resource.Color.blue, Resource.Color.blue, Resource.Color.blue, Resource.Color.blue);
				// A swipe passes true to PopulateData so no progress dialog is shown on top of the
				// swipe spinner.
				swipe.Refresh += (sender, args) =>
				{
					isrefresh = true;
					swipe.Refreshing = true;
					PopulateData(true);
				};
                if (Activity == null)
                    return;
                 
				Activity.FindViewById<LinearLayout>(Resource.Id.menulay).Click += MenuToggle_Click;
				// Read once here; this name selects the heading, the GetData key, the item-click
				// target and whether paging is allowed.
				pageName = Utility.selectedMenuItemEnglishName;
				Activity.FindViewById<LinearLayout>(Resource.Id.languageSelecterLayout).Click += Language_Click;
				Activity.FindViewById<LinearLayout>(Resource.Id.refreshLay).Click += RefreshMe;
				// The first load uses the current isrefresh, which is false unless a swipe or
				// retry has set it.
				PopulateData();
			}
			catch (Exception ex)
			{
				BrataVelExceptionHandler.Instance.HandleExceptions(ex, Activity);
			}
		}

		private void PopulateData(bool isSwipeRefresh = false)
        {
            try
            {
                if (Activity == null)
                    return;
                    
                TextView heading = Activity.FindViewById<TextView>(Resource.Id.heading);
                ImageView logoName = Activity.FindViewById<ImageView>(Resource.Id.imgLocalLang);
                string lang = AppSettings.GetSelectedLanguage;

                // The language is compared upper-cased, so "telugu" also matches; any other value
                // takes the else branch with its own logo and default bold typeface.
                if (lang.ToUpper().Equals("TELUGU"))
                {
                    logoName.SetImageResource(Resource.Drawable.apleft);
					Utility.SetTeluguFontSizeForTablet(Activity, heading, 32f);
                    // The font file name is built from a setting, so a TeluguFont value of "X"
                    // loads "fonts/X.ttf" from the assets.
                    Typeface typeface = Typeface.CreateFromAsset(Activity.Assets, "fonts/" + AppSettings.TeluguFont + ".ttf");
                    heading.SetTypeface(typeface, TypefaceStyle.Bold);
                    if (pageName.ToUpper().Equals("HOROSCOPE"))
                    {
                        heading.Text = "జ్యోతిష్యం";
                    }
                    else if (pageName.ToUpper().Equals("GALLERY"))
                    {
                        heading.Text = "గ్యాలరి";
                        // Gallery and videos hide the language selector; the horoscope page leaves
                        // its visibility unchanged.
                        Activity.FindViewById<LinearLayout>(Resource.Id.languageSelecterLayout).Visibility = ViewStates.Invisible;
                    }
                    else if (pageName.ToUpper().Equals("VIDEOS"))
                    {
                        heading.Text = "వీడియోలు";
                        Activity.FindViewById<LinearLayout>(Resource.Id.languageSelecterLayout).Visibility = ViewStates.Invisible;
                    }
                }
                else
                {
                    logoName.SetImageResource(Resource.Drawable.tfleft);
                    if (pageName.ToUpper().Equals("HOROSCOPE"))
                    {
                        heading.Text = "horoscope";
                    }
                    else if (pageName.ToUpper().Equals("GALLERY"))
                    {
                        heading.Text = "gallery";
                        Activity.FindViewById<LinearLayout>(Resource.Id.languageSelecterLayout).Visibility = ViewStates.Invisible;
                    }
                    else if (pageName.ToUpper().Equals("VIDEOS"))
                    {
                        heading.Text = "videos";
                        Activity.FindViewById<LinearLayout>(Resource.Id.languageSelecterLayout).Visibility = ViewStates.Invisible;
                    }
                    heading.SetTypeface(null, TypefaceStyle.Bold);
                }
                // A normal load shows a blocking dialog; every completion path below dismisses it.
                if(!isSwipeRefresh)
				{
					Utility.ShowProgessDialog(Activity, "Loading...");
				}
                // The network fetch runs off the UI thread; this method returns as soon as the
                // work item is queued.
                ThreadPool.QueueUserWorkItem(state =>
                {
                    try
                    {
                        switch (pageName.ToUpper())
                        {
                            case "HOROSCOPE":
                                // Every case asks for offset 0 with the upper-cased page key; an
                                // unlisted page name matches no case and aphModel keeps its
                                // previous value.
                                aphModel = BratavelPageData.GetData(pageName.ToUpper(), isrefresh, lang.ToUpper(), 0, false, false);
                                break;
                            case "GALLERY":
                                aphModel = BratavelPageData.GetData("GALLERY", isrefresh, lang.ToUpper(), 0, false, false);
                                break;
                            case "VIDEOS":
                                aphModel = BratavelPageData.GetData(pageName.ToUpper(), isrefresh, lang.ToUpper(), 0, false, false);
                                break;
                        }
                        // The adapter and views may only be touched on the UI thread. A fragment
                        // detached meanwhile has no Activity, and the result is dropped.
                        Activity?.RunOnUiThread(() =>
                        {
                            // For horoscope the fetched list is replaced by
                            // Utility.GetHoroScopeData for the same language before display.
                            if (pageName.ToUpper().Equals("HOROSCOPE"))
                            {
                                aphModel = Utility.GetHoroScopeData(lang.ToUpper());
                            }
							Activity.FindViewById<SwipeRefreshLayout>(Resource.Id.swipe).Refreshing = false;
                            // The fragment type string keeps pageName's casing, so "Gallery"
                            // becomes "Galleryfragment".
                            OnSuccessfulLoadData(aphModel, pageName + "fragment");
                        });
                    }
                    catch (ConnectivityException ex)
                    {
                        // Errors while reporting a connection failure are swallowed so the worker
                        // thread does not fault.
                        try
                        {
                            Activity?.RunOnUiThread(() =>
                            {
                                Utility.DismissProgessDialog();
                                Activity.FindViewById<SwipeRefreshLayout>(Resource.Id.swipe).Refreshing = false;
                                Utility.ShowMessage(Activity, ex.Message, "CONNECTION ISSUE!");
                                // Only a connection failure also toggles the sliding menu.
                                SlidingMenu.Toggle();
                            });
                        }
                        catch { }
                    }
                    catch (NoDataAvailabilityException ex)
                    {
                        // Missing data only shows the message; the menu is left as it is.
                        Activity?.RunOnUiThread(() =>
                        {
                            Utility.DismissProgessDialog();
                            Activity.FindViewById<SwipeRefreshLayout>(Resource.Id.swipe).Refreshing = false;
                            Utility.ShowMessage(Activity, ex.Message, "BrataVel");
                        });
                    }
                    catch (Exception ex)
                    {
                        Activity?.RunOnUiThread(() =>
                        {
                            Utility.DismissProgessDialog();
                            Activity.FindViewById<SwipeRefreshLayout>(Resource.Id.swipe).Refreshing = false;
                            BrataVelExceptionHandler.Instance.HandleExceptions(ex, Activity);
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                // This catch covers failures before the work is queued, such as the heading and
                // logo lookups.
                Utility.DismissProgessDialog();
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, Activity);
            }
        }
        void RefreshMe(object sender, EventArgs args)
        {
            try
            {
                // Marks the next GetData call as a refresh.
                isrefresh = true;
                // The retry handler is detached while a load is starting, so repeated taps do not
                // queue extra loads, and attached again on both exit paths.
                Activity.FindViewById<LinearLayout>(Resource.Id.refreshLay).Click -= RefreshMe;
                // Without a network the load is not attempted and the handler is restored at once.
                if (!Utility.ISNETWORKAVAILABLE)
                {
                    Utility.ShowMessage(Activity, "Check your wifi or cellular data connection and retry", "CONNECTION ISSUE!");
                    Activity.FindViewById<LinearLayout>(Resource.Id.refreshLay).Click += RefreshMe;
                    return;
                }
                // PopulateData returns once the work is queued, so the handler is attached again
                // before the data arrives.
                PopulateData();
                Activity.FindViewById<LinearLayout>(Resource.Id.refreshLay).Click += RefreshMe;
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, Activity);
            }
        }
        void OnSuccessfulLoadData(List<BrataVelBaseModel> aphModel, string typeofFragment)
        {
            try
            {
                // Cleared before the null check, so even an empty result ends refresh mode.
                isrefresh = false;
                // A null list dismisses the dialog and leaves the current adapter and grid as they
                // were.
                if (aphModel == null)
                {
                    Utility.DismissProgessDialog();
                    return;
                }
                // A new adapter replaces the old one, so a refresh replaces the grid rather than
                // appending, and paging continues from the new count.
                this.adapter = new APHDataAdapter(this, aphModel, typeofFragment);
                gridview.Adapter = adapter;
                Utility.DismissProgessDialog();
               
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, Activity);
                Utility.DismissProgessDialog();
            }
        }
        void Gridview_Scroll(object sender, AbsListView.ScrollEventArgs e)
        {
            try
            {
                // An empty grid never triggers paging.
                if (e.TotalItemCount == 0)
                    return;
                
                if (adapter == null)
                {
                    return;
                }
                // The last row is visible when first plus visible reaches the total: first 12,
                // visible 8, total 20 gives 20 >= 20, so a page is requested unless a task already
                // cleared loadMoreData.
                if ((e.FirstVisibleItem + e.VisibleItemCount >= e.TotalItemCount) && loadMoreData)
                {
					// The horoscope page never pages.
					if (!string.IsNullOrEmpty(pageName) && pageName.ToUpper().Equals("HOROSCOPE"))
					{
						return;
					}
                    if (!Utility.ISNETWORKAVAILABLE)
					{
						// Detaching the handler stops paging entirely; only OnCreateView attaches
						// it again.
						gridview.Scroll -= Gridview_Scroll;
						Utility.ShowMessage(Activity, "Check your wifi or cellular data connection and retry", "CONNECTION ISSUE!");
						return;
					}
                    new AsyncListViewGetMoreData(this).Execute();
                }
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, Activity);
            }
        }
        void Gridview_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // The chosen item reaches the next activity through a user preference rather than
                // the Intent.
                BrataVelBaseModel singleDataArticle = adapter.GetItemAtPosition(e.Position);
                if (!string.IsNullOrEmpty(pageName))
                {
                    switch (pageName.ToUpper())
                    {
                        case "HOROSCOPE":
                            // The stored value joins type and id, so ContentType "article" with Id
                            // 42 stores "article_42".
                            Utility.SetUserPreference("CategoryType", singleDataArticle.ContentType + "_" + singleDataArticle.Id);
                            StartActivity(new Intent(Activity, typeof(InnerArticleActivity)));
                            break;
                        case "GALLERY":
                            Utility.SetUserPreference("selectedGallerId", singleDataArticle.Id.ToString());
							StartActivity(new Intent(Activity, typeof(InnerGalleryActivity)));
                            break;
                        case "VIDEOS":
                            // Videos store the item's DetailUrl; gallery stores only the id.
                            Utility.SetUserPreference("VideoUrl", singleDataArticle.DetailUrl.ToString());
                            StartActivity(new Intent(Activity, typeof(VideoPlayActivity)));
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, Activity);
            }
        }
        /// <summary>
        /// Fetches one further batch for the fragment and appends it to the existing adapter; Retry
        /// in its error dialog starts a new instance.
        /// </summary>
        class AsyncListViewGetMoreData : AsyncTask
        {
            GridViewFragment fragment;
            /// <summary>
            /// Filled in DoInBackground and read in OnPostExecute; stays null if the fetch threw.
            /// </summary>
            IList<BrataVelBaseModel> list;
            public AsyncListViewGetMoreData(GridViewFragment fragment)
            {
                this.fragment = fragment;
            }
            protected override void OnPreExecute()
            {
                try
                {
                    base.OnPreExecute();
                    Utility.ShowProgessDialog(fragment.Activity, "Loading...");
                    // Cleared before the background work so scroll events during the fetch do not
                    // start another task.
                    fragment.loadMoreData = false;
                }
                catch (NoDataAvailabilityException ex)
                {
                    Utility.DismissProgessDialog();
                    fragment.Activity.RunOnUiThread(() =>
                    {
                        Utility.ShowMessage(fragment.Activity, ex.Message, "BrataVel");
                    });
                }
                catch (Exception ex)
                {
                    Log.Debug(Utility.BRATAVEL, "APHBaseActivity PopulateData" + ex.ToString());
                }
            }
            /// <summary>
            /// Returns "CONNECTION" or "INTERNAL" as an error marker, or null when the fetch
            /// succeeded or found no data.
            /// </summary>
            protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
            {
                string exception = null;
                try
                {
                    fragment.loadMoreData = false;
                    try
                    {
                        // The offset is the number of items already shown, so with 20 in the grid
                        // the request starts at 20; the refresh argument is always true here.
                        this.list = BratavelPageData.GetData(fragment.pageName.ToUpper(), true, AppSettings.GetSelectedLanguage.ToUpper(), fragment.adapter.Count , true, false);
                    }
                    catch (ConnectivityException ex)
                    {
                        exception = "CONNECTION";
                        Log.Debug(Utility.BRATAVEL, "APHBaseActivity PopulateData ProgressBar" + ex.ToString());
                    }
                    catch (NoDataAvailabilityException ex)
                    {
                        // No data is reported here on the UI thread and detaches paging; the
                        // result stays null, so OnPostExecute then reaches its empty-list branch.
                        fragment.Activity.RunOnUiThread(() =>
                        {
                            Utility.DismissProgessDialog();
                            fragment.gridview.Scroll -= fragment.Gridview_Scroll;
                            Utility.ShowMessage(fragment.Activity, ex.Message, "BrataVel");
                        });
                    }
                    catch (Exception ex)
                    {
                        exception = "INTERNAL";
                        Log.Debug(Utility.BRATAVEL, "APHBaseActivity Activity PopulateData : " + ex.ToString());
                    }
                    Utility.DismissProgessDialog();
                }
                catch (Exception ex)
                {
                    Log.Debug(Utility.BRATAVEL, "APHBaseActivity PopulateData" + ex.ToString());
                }
                return exception;
            }
            protected override void OnPostExecute(Java.Lang.Object result)
            {
                try
                {
                    base.OnPostExecute(result);
                    // On a connection failure the user gets a dialog whose Retry starts a fresh
                    // task from the same offset.
                    if ("CONNECTION" == 
                        (string)result)
                    {
                        Utility.DismissProgessDialog();

                        var networkCheck = new AlertDialog.Builder(fragment.Activity);
                        networkCheck.SetTitle("Network Error");
                        networkCheck.SetMessage("Network Not Available.");
                        networkCheck.SetPositiveButton("Retry", (sender, args) =>
                        {
                            // Retry builds a new task because an AsyncTask instance can run only
                            // once.
                            new AsyncListViewGetMoreData(fragment).Execute();
                        });
                        networkCheck.SetNegativeButton("Cancel", (sender, args) =>
                       {
                            networkCheck.Dispose();
                       });
                        networkCheck.Show();
                    }

                    // A failed request leaves paging on, so Retry or the next scroll asks again.
                    if (result != null)
                    {
                        fragment.loadMoreData = true;
                        return;
                    }

                    // An empty batch ends paging: the Scroll handler is detached and loadMoreData
                    // stays false.
                    if (list == null || list.Count <= 0)
                    {
                        Utility.ShowMessage(fragment.Activity, "NO DATA AVAILABLE", "BrataVel");
                        fragment.gridview.Scroll -= fragment.Gridview_Scroll;
                        return;
                    }
                    // Items are added one by one and the grid is notified once after the whole
                    // batch.
                    foreach (var i in list.ToList())
                    {
                        fragment.adapter.Add(i);
                    }
                    fragment.adapter.NotifyDataSetChanged();
                    // Paging is enabled again only after the new items are in the adapter, so the
                    // next end-of-list scroll asks for the following offset.
                    fragment.loadMoreData = true;
                }
                catch (Exception ex)
                {
                    Log.Debug(Utility.BRATAVEL, "APHBaseActivity PopulateData ProgressBar" + ex.ToString());
                }
                finally
                {
                    // Runs on every exit, including the early returns above, so the dialog never
                    // outlives the task.
                    Utility.DismissProgessDialog();
                }
            }
        }
    }
}
