/*
 * Shows two content screens of the app. PopularFragment loads most-viewed items and editor's picks
 * on a thread-pool thread. Back on the UI thread it puts the first list in a ListView and the
 * second in a HorizontalPager, adding pager pages one at a time as the user swipes; the shared
 * itemCount field ties OnSuccessfulGetData, HoriPager_ScreenChanged and
 * PopulateData(BrataVelBaseModel) together. SearchFragment runs a keyword search the same way when
 * the search box fires an editor action, and lists the results. In both, a tapped item is opened
 * by writing its id or URL to user preferences and starting the matching detail activity.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Graphics.Drawable;

using ZenriRen.Util;
using ZenriRen.Models;
using SlidingMenuSharp;
using Java.IO;
using Android.Util;
using Newtonsoft.Json;
using System.Threading;
using Android.Views.InputMethods;
using Android.Graphics.Drawables;
using System.Collections.Generic;
using Android.Text;
using Android.Graphics.Drawables.Shapes;
using Com.Squareup.Picasso;

namespace ZenriRen
{
	[Activity(Label = "My Activity")]	
	public class PopularFragment : BaseFragment
	{
		/// <summary>
		/// Swipeable strip of editor's picks, built in code in OnActivityCreated and placed inside
		/// the izlytMiniGallery layout.
		/// </summary>
		HorizontalPager horiPager;
		/// <summary>
		/// Adapter over the most-viewed list; Listview_ItemClick looks up the tapped model through
		/// it.
		/// </summary>
		APHDataAdapter adapter;
		/// <summary>
		/// Editor's picks from the latest load. The worker thread assigns it and the pager methods
		/// on the UI thread read it, so it is null until the first load returns.
		/// </summary>
		List<BrataVelBaseModel> aphModel;
		/// <summary>
		/// Most-viewed items from the latest load, also written on the worker thread.
		/// </summary>
		List<BrataVelBaseModel> popular;
		ListView listview;
		/// <summary>
		/// Passed to BratavelPageData.GetData for both lists. The refresh button and the swipe
		/// gesture set it, and only OnSuccessfulGetData clears it.
		/// </summary>
		bool isrefresh;

        /// <summary>
        /// Index of the last editor's pick already added to the pager. OnSuccessfulGetData adds
        /// picks 0 and 1, so it starts at 1 (at 0 when there is a single pick).
        /// </summary>
        int itemCount = 1;
		/// <summary>
		/// The menu is handed to BaseFragment; the parameterless overload below lets Android
		/// recreate the fragment.
		/// </summary>
		public PopularFragment(SlidingMenu slideMenu) : base(slideMenu)
		{}
		public PopularFragment()
		{}

		// inflate the existing layout
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            View view = null;
            try {
                // Inflated without attaching to the container, since the fragment manager attaches
                // the returned view itself.
                view = inflater.Inflate(Resource.Layout.popularactivity, container, false);

                listview = view.FindViewById<ListView>(Resource.Id.listview);
				listview.ItemClick += Listview_ItemClick;
            }
            catch (Exception ex) {
                // On failure the returned view is null and listview stays unset, so the setup in
                // OnActivityCreated ends in its own catch block.
                Log.Warn ("BrataVel", "listview_RefreshActivated  " + ex.Message);
            }
			return view;
		}

		// For Finding the view and set the initial setTings like Profile , SWipe to Refresh etc
		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
            try {
                // Views are looked up through the Activity, since the fragment's view is already
                // part of the activity's hierarchy at this point.
                SwipeRefreshLayout swipe = Activity.FindViewById<SwipeRefreshLayout>(Resource.Id.refreshLayout);
                swipe.SetColorSchemeResources(Resource.Color.Red, Resource.Color.Red, Resource.Color.Red, Resource.Color.Red);
                // The swipe gesture passes true so PopulateData skips the progress dialog, because
                // the refresh spinner already shows progress.
                swipe.Refresh += delegate {
                    swipe.Refreshing = true;
                    isrefresh = true;
					PopulateData(true);
					
                };
                Display display = Activity.WindowManager.DefaultDisplay;
                // The pager is created in code rather than inflated, using the default display.
                horiPager = new HorizontalPager(Activity, display);
                horiPager.ScreenChanged += HoriPager_ScreenChanged;
				
                listview.SetSelector(Resource.Drawable.SelectItemBg);
                Activity.FindViewById<LinearLayout>(Resource.Id.lytRefresh).Click += RefreshMe;

				Activity.FindViewById<LinearLayout>(Resource.Id.lytLang).Click+=Language_Click;

				// Match-parent parameters make the pager fill the gallery container it is added
				// to.
				TableRow.LayoutParams mLayout = new TableRow.LayoutParams(TableRow.LayoutParams.MatchParent, TableRow.LayoutParams.MatchParent);
				 horiPager.LayoutParameters = mLayout;
				 var izlytMiniGallery = Activity.FindViewById<LinearLayout>(Resource.Id.izlytMiniGallery);
				 izlytMiniGallery.AddView(horiPager);

            // for Slider Menu
            Activity.FindViewById<LinearLayout>(Resource.Id.lytMainContainer).Click += MenuToggle_Click;
				TextView txtPopular = Activity.FindViewById<TextView> (Resource.Id.txtTitle);
            // Handle Language Specific Changes
				if (AppSettings.GetSelectedLanguage.ToUpper().Equals("TELUGU"))
                {
					Utility.SetTeluguFontSizeForTablet (Activity, txtPopular, 32);
					txtPopular.Text="పాపులర్";
					Activity.FindViewById<ImageView> (Resource.Id.imgProfile).SetImageResource (Resource.Drawable.tabmenu_brown);
					// The font file name is built from settings as fonts/<TeluguFont>.ttf inside
					// the app assets.
					Typeface typeface= Typeface.CreateFromAsset(Activity.Assets,"fonts/" + AppSettings.TeluguFont + ".ttf");
					txtPopular.SetTypeface (typeface, TypefaceStyle.Normal);
                }
                else
                {
                    txtPopular.Text = "popular";
					Activity.FindViewById<ImageView> (Resource.Id.imgProfile).SetImageResource (Resource.Drawable.tab_eng_simple);

                }

                // The first load shows the progress dialog, because isSwipeRefresh defaults to
                // false.
                PopulateData();
            }
            catch (Exception ex) {
                Utility.DismissProgessDialog ();
                BrataVelExceptionHandler.Instance.HandleExceptions (ex, Activity);
            }
        }

		// The Refresh Button is clicked
		private void RefreshMe(object sender, EventArgs args)
		{
            try {
                isrefresh = true;
                // The handler detaches itself while it starts a load and reattaches on both normal
                // exits. PopulateData only queues the work, so the handler is back in place before
                // the load finishes.
                Activity.FindViewById<LinearLayout>(Resource.Id.lytRefresh).Click -= RefreshMe;
                if (!Utility.ISNETWORKAVAILABLE)
                {
                    Utility.ShowMessage(Activity, "Check your wifi or cellular data connection and retry", "CONNECTION ISSUE!");
                    Activity.FindViewById<LinearLayout>(Resource.Id.lytRefresh).Click += RefreshMe;
                    return;
                }
                PopulateData ();
                Activity.FindViewById<LinearLayout>(Resource.Id.lytRefresh).Click += RefreshMe;
            }
            catch (Exception ex) {
                
                BrataVelExceptionHandler.Instance.HandleExceptions (ex, Activity);
            }
		}

        /// <summary>
        /// Starts a load of both lists and returns at once; results arrive through
        /// OnSuccessfulGetData or one of the failure branches below.
        /// </summary>
        private void PopulateData(bool isSwipeRefresh = false) {
            try
			{
					// A fragment no longer attached to an activity has nothing to show results in,
					// so no load is started.
					if(Activity == null)
						{return;}
                if (!isSwipeRefresh) {
                    Utility.ShowProgessDialog(Activity, "Loading...");
                };
				// Network calls run off the UI thread. Every outcome, including each failure type,
				// is posted back with RunOnUiThread, because dialogs and views may only be touched
				// there; a fragment detached meanwhile has no Activity, and the outcome is dropped.
				ThreadPool.QueueUserWorkItem (o => {
					try {
                        // Both lists are fetched one after the other with the same refresh flag
                        // and language. A failure in either skips the success post entirely.
                        popular = BratavelPageData.GetData ("MOSTVIEWED",isrefresh,
                            AppSettings.GetSelectedLanguage.ToUpper());
                        aphModel = BratavelPageData.GetData("EDITORPICKS",isrefresh,
                            AppSettings.GetSelectedLanguage.ToUpper());

                        Activity?.RunOnUiThread(() =>{ 
							OnSuccessfulGetData(aphModel,popular);
						});
					}
					catch (ConnectivityException cx) {
						try
						
						{
							// Besides the message, a connection failure stops the spinner and
							// toggles the sliding menu.
							Activity?.RunOnUiThread(() =>{ 
								Utility.DismissProgessDialog();
								Activity.FindViewById<SwipeRefreshLayout>(Resource.Id.refreshLayout).Refreshing = false;
								Utility.ShowMessage (Activity, cx.Message, "CONNECTION ISSUE!");
								SlidingMenu.Toggle();
							});
						}
						catch {
						}
					}
					catch (NoDataAvailabilityException nx) {
						Activity?.RunOnUiThread(() =>{ 
							Utility.DismissProgessDialog();
							Activity.FindViewById<SwipeRefreshLayout>(Resource.Id.refreshLayout).Refreshing = false;
						});
						
						// The message is posted separately after the dismissal, so the UI thread
						// handles the two in this order.
						Activity?.RunOnUiThread(() =>{ 
							Utility.ShowMessage(Activity, nx.Message, "BrataVel");
						});
					}
					catch(System.Exception ex) {
						Activity?.RunOnUiThread(() =>{Utility.DismissProgessDialog();});
						Activity?.RunOnUiThread(() =>{ 
							Activity.FindViewById<SwipeRefreshLayout>(Resource.Id.refreshLayout).Refreshing = false;
							BrataVelExceptionHandler.Instance.HandleExceptions(ex, Activity);
						});
					}
		        });
            }
            catch (Exception ex) {
                Utility.DismissProgessDialog ();
                BrataVelExceptionHandler.Instance.HandleExceptions (ex, Activity);
            }
		}

		/// <summary>
		/// Runs on the UI thread with both lists. It clears the refresh state, then rebuilds the
		/// list and restarts the pager strip.
		/// </summary>
		private void OnSuccessfulGetData(List <BrataVelBaseModel> bratavelModel,List<BrataVelBaseModel> popular)
		{
            try {
                isrefresh = false;
                Utility.DismissProgessDialog();
				SwipeRefreshLayout swipe = Activity.FindViewById<SwipeRefreshLayout>(Resource.Id.refreshLayout);
				swipe.Refreshing = false;

				// Connectivity is checked again after the load, so this message can appear even
				// when data was returned.
				if (!Utility.ISNETWORKAVAILABLE)
				{
					Utility.ShowMessage(Activity, "Check your wifi or cellular data connection and retry","CONNECTION ISSUE!");
				}

                // With an empty or null list, the adapter is not replaced, so the previous results
                // stay on screen under the message.
                if(popular!=null && popular.Count > 0) {
                    adapter = new APHDataAdapter(this,popular,"PopularFragment");
					listview.Adapter = adapter;
                }
               else {
                   Utility.ShowMessage(Activity, "No data available ..check internet connection", "BrataVel");
                }

                // With no picks, the pager keeps whatever pages it already had.
                if (bratavelModel != null && bratavelModel.Count > 0) {
					// Only the first two picks are added up front; the rest are added one by one
					// from HoriPager_ScreenChanged as the user swipes. A refresh starts the strip over.
					horiPager.RemoveAllViews();
					itemCount = Math.Min(1, bratavelModel.Count - 1);
					for(int i=0;i<2 && i<bratavelModel.Count;i++){
						PopulateData(bratavelModel[i]);
						}
					// Jumps back to the first page without animation, so a refresh never leaves
					// the user on a removed page.
					horiPager.SetCurrentScreen(0, false);
					
                }
            }
            catch (Exception ex) {
                BrataVelExceptionHandler.Instance.HandleExceptions (ex, Activity);
                Utility.DismissProgessDialog ();
            }
		}

		/// <summary>
		/// Adds the next pick once the user reaches the last added page. With 5 picks, itemCount
		/// starts at 1: reaching screen 1 raises it to 2 and adds pick 2, screen 2 adds pick 3,
		/// screen 3 adds pick 4. Screen 4 raises it to 5, equal to the count, so a blank page is
		/// appended instead.
		/// </summary>
		private void HoriPager_ScreenChanged(object sender, EventArgs e)
		{
            try {
                if (horiPager.CurrentScreen < aphModel.Count && horiPager.CurrentScreen >= itemCount)
                {
                    itemCount++;
                    if (itemCount != aphModel.Count)
                    {
                        PopulateData(aphModel[itemCount]);
                    }
                    else
                    {
                        PopulateData(null);
                    }
                }

                // The blank page at index Count acts as a wrap marker: landing on it scrolls back
                // to the first pick with animation.
                if (horiPager.CurrentScreen == aphModel.Count)
                {
                    horiPager.SetCurrentScreen(0, true);
                }
            }
            catch (Exception ex) {
                BrataVelExceptionHandler.Instance.HandleExceptions (ex, Activity);
            }
		}

        /// <summary>
        /// Builds one pager page for a pick and appends it to horiPager. A null argument is handled
        /// by the itemCount check, which runs before any use of the model.
        /// </summary>
        private void PopulateData(BrataVelBaseModel aphModelData)
        {
            try {
                // Once itemCount reaches the pick count, only the blank trailing page is added;
                // HoriPager_ScreenChanged uses it to wrap back to the start.
                if (itemCount == aphModel.Count)
                {
				ImageView img =new ImageView(Activity);
				horiPager.AddView (img);

                    Utility.DismissProgessDialog();
                }
                else
                {
                    View view = Activity.LayoutInflater.Inflate(Resource.Layout.michildposter, null);
                    view.Click += Slider_Click;
                    // The whole model is stored as JSON in the view's Tag so Slider_Click can
                    // rebuild it from the tapped view alone.
                    view.Tag = JsonConvert.SerializeObject(aphModelData);

                    ImageView imgSource = view.FindViewById<ImageView>(Resource.Id.izigPageView);
                    TextView txtMini = view.FindViewById<TextView>(Resource.Id.txtmini);
					ProgressBar progress_bar= view.FindViewById<ProgressBar>(Resource.Id.progress);
                    // Images whose path contains /DEFAULT/ (any case) or images turned off in
                    // settings get the bundled placeholder, and the spinner is hidden.
                    if (AppSettings.IsImageLoadingTrue() && !aphModelData.Imageurl.ToUpper().Contains("/DEFAULT/"))
					{
						// The path's 72x72 size segment is swapped for 415x250, so a path like
						// a/72x72/b.jpg is requested as a/415x250/b.jpg under the image store
						// host.
						BeginDownloadingImage(imgSource, "http://images.bratavel.com/ImageStore/" + aphModelData.Imageurl.Replace("72x72","415x250"), "popularfragment", Activity, progress_bar);
                    }
                    else
                    {
                        imgSource.SetImageResource(Resource.Drawable.big_place_holder);
						progress_bar.Visibility=ViewStates.Gone;
                    }
                    
                    // The title is set for every pick; only the typeface depends on the language.
                    txtMini.Text = aphModelData.Title;

                    if (AppSettings.GetSelectedLanguage.ToUpper().Equals("TELUGU"))
                    {
                        Typeface typeface = Typeface.CreateFromAsset(Activity.Assets, "fonts/" + AppSettings.TeluguFont + ".ttf");
                        txtMini.SetTypeface(typeface, TypefaceStyle.Normal);
                    }

                    horiPager.AddView(view);
                }
            }
            catch (Exception ex) {
                BrataVelExceptionHandler.Instance.HandleExceptions (ex, Activity);
            }
        }

        private void Slider_Click(object sender,EventArgs e)
        {
            // The poster layout's root is expected to be a LinearLayout carrying the JSON Tag set
            // in PopulateData.
            LinearLayout layout = sender as LinearLayout;
            if (!string.IsNullOrEmpty(layout.Tag.ToString()))
            {
                BrataVelBaseModel aphModel = JsonConvert.DeserializeObject<BrataVelBaseModel>(layout.Tag.ToString());
                if (aphModel != null) {
					// Content types are matched by substring after upper-casing, and types
					// matching neither ARTICLE nor GALLERY do nothing on tap.
					if (aphModel.ContentType.ToUpper().Contains("ARTICLE")) {
                        // The article is identified as ContentType_Id_EditorPics, so a pick of
                        // type Article with id 42 is stored as Article_42_EditorPics.
                        Utility.SetUserPreference("CategoryType", aphModel.ContentType+"_"+aphModel.Id+"_EditorPics");
						StartActivity (new Intent (Activity, typeof(InnerArticleActivity)));
					} else if (aphModel.ContentType.ToUpper().Contains("GALLERY")) {
                        Utility.SetUserPreference("selectedGallerId", aphModel.Id.ToString());
						StartActivity (new Intent (Activity, typeof(InnerGalleryActivity)));
					}
                }
            }
        }
		private void Listview_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
            try {
				BrataVelBaseModel model = adapter.GetItemAtPosition(e.Position);
                // Unlike the pager, the list matches the whole upper-cased type exactly and
                // recognises VIDEOS in the plural.
                if (model.ContentType.ToUpper() == "GALLERY")
                {
                    Utility.SetUserPreference("selectedGallerId", model.Id.ToString());
                    StartActivity(new Intent(Activity, typeof(InnerGalleryActivity)));
                }
                else if (model.ContentType.ToUpper() == "ARTICLE")
                {
                    // Here the key is built from Category rather than ContentType, with the suffix
                    // _MostViewedData.
                    Utility.SetUserPreference("CategoryType", model.Category+"_" + model.Id+"_MostViewedData");
                    StartActivity(new Intent(Activity, typeof(InnerArticleActivity)));
                }
                else if (model.ContentType.ToUpper() == "VIDEOS")
                {
                    Utility.SetUserPreference("VideoUrl", model.DetailUrl.ToString());
                    StartActivity(new Intent(Activity, typeof(VideoPlayActivity)));
                }
            }
            catch (Exception ex) {
                BrataVelExceptionHandler.Instance.HandleExceptions (ex, Activity);
            }
		}
	}

    /// <summary>
    /// Search screen: a keyword from the search box is sent to SearchPageData on a background
    /// thread, and the matching items fill a ListView.
    /// </summary>
    [Activity(Label = "My Activity",WindowSoftInputMode = SoftInput.AdjustNothing)]
    public class SearchFragment : BaseFragment
    {
        APHDataAdapter adapter;
        ListView listview;

        public SearchFragment(SlidingMenu slideMenu)
            : base(slideMenu)
        {
        }

        public SearchFragment()
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated with a null parent, so layout parameters from a container are not applied
            // to the root view.
            return inflater.Inflate(Resource.Layout.searchactivity, null);
        }

        // For Finding the view and set the initial setTings like listview data ,SearchButton,Profile etc
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            try
            {
                base.OnActivityCreated(savedInstanceState);
				TextView txtSearch = Activity.FindViewById<TextView> (Resource.Id.txtTitle);
                // Handle Language Specific Changes
                if (AppSettings.GetSelectedLanguage.ToUpper().Equals("TELUGU"))
                {
					Utility.SetTeluguFontSizeForTablet (Activity, txtSearch, 32);
					txtSearch.Text="శోధన";
					Typeface typeface= Typeface.CreateFromAsset(Activity.Assets,"fonts/" + AppSettings.TeluguFont + ".ttf");
					txtSearch.SetTypeface (typeface, TypefaceStyle.Bold);
                }
                else
                {
					txtSearch.Text="search";
                }

                listview = Activity.FindViewById<ListView>(Resource.Id.listview);
                listview.ItemClick += Listview_ItemClick;
            
                listview.SetSelector(Resource.Drawable.SelectItemBg);
                // The search runs on the text field's editor action, so it starts from the
                // keyboard's action key rather than a separate button.
                Activity.FindViewById<EditText>(Resource.Id.txtSearch).EditorAction += Search_Click;

            //Profile
				Activity.FindViewById<LinearLayout>(Resource.Id.lytMainContainer).Click += MenuToggle_Click;
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, Activity);
            }
        }
        private void Listview_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The model is read before the try block, and adapter exists only after a successful
            // search.
            BrataVelBaseModel model = adapter.GetItemAtPosition(e.Position);

            try
            {
                switch (model.ContentType.ToUpper())
                {
                    case "GALLERY":
                        Utility.SetUserPreference("selectedGallerId", model.Id.ToString());
                        StartActivity(new Intent(Activity, typeof(InnerGalleryActivity)));
                        break;
                    case "ARTICLE":
                        // Articles are stored as Category_Id with no suffix, unlike the Popular
                        // screen.
                        Utility.SetUserPreference("CategoryType", model.Category+"_" + model.Id);
                        StartActivity(new Intent(Activity, typeof(InnerArticleActivity)));
                        break;
                    // Video is matched in the singular here, while the Popular list matches
                    // VIDEOS.
                    case "VIDEO":
                        // Without a DetailUrl, the iframe is used if present; otherwise the inner
                        // condition is always true and the fixed embed address is used.
                        if (string.IsNullOrEmpty(model.DetailUrl))
                        {
                            if (!string.IsNullOrEmpty(model.Iframe))
                            {
                                model.VideoUrl = model.Iframe;
                            }
                            else
                            {
                                model.VideoUrl = string.IsNullOrEmpty(model.DetailUrl) ? "//www.youtube.com/embed/pdLuvg7CuSc" : model.DetailUrl;
                            }
                        }
						// DetailUrl wins when present, otherwise the VideoUrl chosen above is
						// stored.
						Utility.SetUserPreference ("VideoUrl", string.IsNullOrEmpty(model.DetailUrl) ? model.VideoUrl : model.DetailUrl);
						StartActivity(new Intent(Activity, typeof(VideoPlayActivity)));
                        break;
                }
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, Activity);
            }
        }
        private void Search_Click(object sender, EventArgs e)
        {
            try {
                var searchtext = Activity.FindViewById<EditText>(Resource.Id.txtSearch);

                // Only null or empty text is rejected; a keyword of spaces is sent as typed.
                if (string.IsNullOrEmpty(searchtext.Text))
                {
                    Utility.ShowMessage(Activity, "Search Keyword Can't be Empty !","BrataVel");
                    return;
                }
                HideSoftKeyboard(Activity,searchtext);
                Utility.ShowProgessDialog(Activity, "Loading...");
				// Follows the same background-load and UI-post pattern as
				// PopularFragment.PopulateData, with one request instead of two.
				ThreadPool.QueueUserWorkItem (o => {
					try {
						// The keyword is read from the EditText inside the worker callback, so it
						// is the text at the moment the work item runs.
						List<BrataVelBaseModel> aphModels =SearchPageData.GetData(searchtext.Text);

						Activity?.RunOnUiThread(() => OnSuccessfulLoadData(aphModels));
					}
					catch (ConnectivityException cx) {
						Activity?.RunOnUiThread(() =>{
							Utility.DismissProgessDialog();
							Utility.ShowMessage (Activity, cx.Message, "CONNECTION ISSUE!");
						});
					}
					catch (NoDataAvailabilityException nx) {
						Activity?.RunOnUiThread(() =>{
							Utility.DismissProgessDialog();
							Utility.ShowMessage(Activity, nx.Message,"BrataVel");
						});
					}
					catch(System.Exception ex) {
						Activity?.RunOnUiThread(() =>{
							Utility.DismissProgessDialog();
							BrataVelExceptionHandler.Instance.HandleExceptions(ex, Activity);
						});
					}
		        });
            }
            catch (Exception ex)
            {
                Utility.DismissProgessDialog();
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, Activity);
            }
        }

        /// <summary>
        /// Replaces the list contents with the new results on every search; the second adapter
        /// argument is passed as written.
        /// </summary>
        private void OnSuccessfulLoadData(List<BrataVelBaseModel> aphModels)
        {
            try
            {
                adapter = new APHDataAdapter(this, aphModels,"PoliticsFragment");
                listview.Adapter = adapter;
                Utility.DismissProgessDialog();
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, Activity);
                Utility.DismissProgessDialog();
            }
        }
    }
}
