/*
 * Shows one category's articles in a ListView, fetching the first batch on a thread-pool thread
 * and appending further batches through an AsyncTask whenever the user scrolls to the bottom.
 * OnActivityCreated hooks the swipe-refresh, refresh, menu and language controls, sets the title
 * for the chosen language and page, and then calls PopulateData. Results are applied on the UI
 * thread, where the adapter is replaced. Paging then adds rows to that same adapter. The
 * loadMoreData flag stops paging from starting twice, and detaching the scroll handler stops it
 * for good. Tapping a row saves its category and id as a preference and opens
 * InnerArticleActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Util;
using Java.Lang;
using SlidingMenuSharp;
using System.Threading;
using Android.Widget;
using Android.Content;
using ZenriRen.Util;
using Android.Graphics;
using Android.Preferences;
using ZenriRen.Models;
using Android.Views;
using Android.Support.V4.Widget;
using Android.Runtime;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Views.InputMethods;
using Android.Hardware;

namespace ZenriRen
{
	[Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class ListViewFragment : BaseFragment
	{  
		APHDataAdapter adapter;
		List<BrataVelBaseModel> aphModel;
		ListView listview;
		/// <summary>
		/// Set by both refresh paths and passed to GetData as its second argument. The UI callback
		/// clears it after a load, so later loads pass false.
		/// </summary>
		bool isrefresh;
		string pageName = string.Empty;
		/// <summary>
		/// Only the scroll handler reads this. The paging task clears it before fetching and sets
		/// it again when it finishes, so scroll events that arrive during a fetch start no second
		/// task.
		/// </summary>
		bool loadMoreData = true;
		/// <summary>
		/// Copied from AppSettings in OnActivityCreated. The initial load passes it as is, while
		/// paging passes it upper-cased.
		/// </summary>
		string lang=string.Empty;
		public ListViewFragment(SlidingMenu slideMenu):base(slideMenu){
		}
		public ListViewFragment(){
		}

		/// <summary>
		/// If inflating or wiring the list throws, the warning is logged and null is returned, so
		/// the fragment has no view.
		/// </summary>
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View v=null;
			try{
				v=inflater.Inflate(Resource.Layout.politiclist_view,container,false);
				listview = v.FindViewById<ListView>(Resource.Id.politics_list);
				listview.ItemClick +=Listview_ItemClick;
				// Removing the handler before adding it keeps a single Scroll subscription if the
				// view is built again.
				listview.Scroll-=Listview_Scroll;
				listview.Scroll+=Listview_Scroll;
			}catch(System.Exception e){
				Log.Warn("BrataVel", "listview_RefreshActivated  "+e.Message);
			}
			return v;
		}

		public override void OnActivityCreated (Bundle savedInstanceState)
		{
			try
			{
				base.OnActivityCreated(savedInstanceState);
				SwipeRefreshLayout swipeRefreshLayout = Activity.FindViewById<SwipeRefreshLayout>(Resource.Id.list_swiperefresh_layout);
				swipeRefreshLayout.SetColorSchemeResources(
					Resource.Color.swipe_refresh_color,
					Resource.Color.swipe_refresh_color,
					Resource.Color.swipe_refresh_color,
					Resource.Color.swipe_refresh_color);
				// A swipe sets isrefresh and passes true, so PopulateData skips the modal progress
				// dialog and the layout's own spinner shows instead.
				swipeRefreshLayout.Refresh += (sender, args) =>
				{
					isrefresh = true;
					swipeRefreshLayout.Refreshing = true;
					PopulateData(true);

				};
				Activity.FindViewById<LinearLayout>(Resource.Id.activitytitle_layout).Click+=MenuToggle_Click;

				listview.SetSelector(Resource.Drawable.list_selector);
			
				Activity.FindViewById<LinearLayout> (Resource.Id.language_layout).Click+=Language_Click;
				pageName = Utility.selectedMenuItemEnglishName;
				TextView titletext = Activity.FindViewById<TextView>(Resource.Id.title_text);

				// The Telugu typeface is loaded from assets using the file name stored in
				// AppSettings.
				if (AppSettings.GetSelectedLanguage.ToUpper().Equals("TELUGU"))
				{
					var typeface = Android.Graphics.Typeface.CreateFromAsset(Activity.Assets, "fonts/" + AppSettings.TeluguFont + ".ttf");
					titletext.SetTypeface(typeface, Android.Graphics.TypefaceStyle.Bold);
				}


				Activity.FindViewById<LinearLayout>(Resource.Id.refresh_layout).Click +=RefreshMe;
			

				lang = AppSettings.GetSelectedLanguage;

				if (lang.ToUpper().Equals("TELUGU"))
				{
					Utility.SetTeluguFontSizeForTablet(Activity, titletext,32f);
					Activity.FindViewById<ImageView>(Resource.Id.language_button).SetImageResource(Resource.Drawable.slider_icon);
					// Any page name not listed here leaves the title as it already was.
					if (pageName.ToUpper().Equals("POLITICS"))
					{
						titletext.Text = "రాజకీయాలు";
					}
					else if (pageName.ToUpper().Equals("MOVIES"))
					{
						titletext.Text = "సినిమాలు";
					}
					else if (pageName.ToUpper().Equals("REVIEWS"))
					{
						titletext.Text = "రివ్యూస్";
					}
					else if (pageName.ToUpper().Equals("ANALYSIS"))
					{
						titletext.Text = "విశ్లేషణ";
					}
					else if (pageName.ToUpper().Equals("GOSSIPS"))
					{
						titletext.Text = "గాస్సిప్స్";
					}

				}
				else
				{
					// This default holds when pageName matches none of the branches below.
					titletext.Text = "politics";
					Activity.FindViewById<ImageView>(Resource.Id.language_button).SetImageResource(Resource.Drawable.slider_icon_eng);
					if (pageName.ToUpper().Equals("POLITICS"))
					{
						titletext.Text = "politics";
					}
					else if (pageName.ToUpper().Equals("MOVIES"))
					{
						titletext.Text ="movies";
					}
					else if (pageName.ToUpper().Equals("REVIEWS"))
					{
						titletext.Text = "reviews";
					}
					else if (pageName.ToUpper().Equals("ANALYSIS"))
					{
						titletext.Text = "analysis";
					}
					else if (pageName.ToUpper().Equals("GOSSIPS"))
					{
						titletext.Text = "gossips";
					}

				}
				PopulateData();	

			}
			catch (System.Exception e)
			{
				// Any failure during setup, including a missing view, goes to the shared handler,
				// and any progress dialog is closed.
				BrataVelExceptionHandler.Instance.HandleExceptions(e, Activity);
				Utility.DismissProgessDialog();
			}
		}



		void RefreshMe(object sender,EventArgs args){
			try{
				isrefresh=true;
				// The handler is unhooked while the tap is handled and then hooked again, on both
				// the offline path and the normal path.
				Activity.FindViewById<LinearLayout>(Resource.Id.refresh_layout).Click-=RefreshMe;
				if(!Utility.ISNETWORKAVAILABLE)
				{
					Utility.ShowMessage(Activity,"Check your wifi or cellular data connection and retry","CONNECTION ISSUE!");
					Activity.FindViewById<LinearLayout>(Resource.Id.refresh_layout).Click+=RefreshMe;
					return;
				}
				PopulateData();
				Activity.FindViewById<LinearLayout>(Resource.Id.refresh_layout).Click+=RefreshMe;
			}catch(System.Exception e){
				BrataVelExceptionHandler.Instance.HandleExceptions(e, Activity);
			}
		}

		/// <summary>
		/// Only the fetch runs off the UI thread, and with an empty pageName nothing is queued. The
		/// swipe path already shows its own spinner, so it skips the dialog. Each outcome resets
		/// the swipe spinner on the UI thread: success, connectivity failure, no data, or any other
		/// error.
		/// </summary>
		private void PopulateData(bool isSwipeRefresh = false)
		{
			try
			{
				if (Activity == null)
					return;
				if (!isSwipeRefresh)
					Utility.ShowProgessDialog(Activity,"Loading...");
				if (!string.IsNullOrEmpty(pageName))
				{
					System.Threading.ThreadPool.QueueUserWorkItem((state) =>
					{
						try
						{
							// The fourth argument is an offset. It is always 0 here, whereas
							// paging passes the current row count.
							aphModel = BratavelPageData.GetData(pageName, isrefresh, lang,0,false);

							// Views may only be touched on the UI thread, so the result is handed
							// back through RunOnUiThread. A fragment detached meanwhile has no
							// Activity, and the result is dropped.
							Activity?.RunOnUiThread(() => {
								try{
									SwipeRefreshLayout swipeRefreshLayout = Activity.FindViewById<SwipeRefreshLayout>(Resource.Id.list_swiperefresh_layout);
									swipeRefreshLayout.Refreshing = false;
									if (aphModel!= null)
									{
										// A new adapter holding the whole result replaces the old
										// one, and it is the object that paging later adds rows
										// to.
										adapter = new APHDataAdapter(this, aphModel, "PoliticsFragment");
										listview.Adapter = adapter;
									}
									isrefresh = false;
									Utility.DismissProgessDialog();
								}catch(System.Exception ex){
									BrataVelExceptionHandler.Instance.HandleExceptions(ex, Activity);
									Utility.DismissProgessDialog();
								}
							});
							
						}
						catch (ConnectivityException e)
						{
							try{
								Activity?.RunOnUiThread(() =>
								{
									Utility.DismissProgessDialog();
									Activity.FindViewById<SwipeRefreshLayout>(Resource.Id.list_swiperefresh_layout).Refreshing = false;
									Utility.ShowMessage(Activity, e.Message, "CONNECTION ISSUE!");
									// After a connectivity failure the user is told why, and the
									// sliding menu is toggled.
									SlidingMenu.Toggle();
								});
							}catch
							{
							}
							
						}
						catch (NoDataAvailabilityException e)
						{
							// Here the dialog is dismissed from the worker thread, before the
							// UI-thread callback runs.
							Utility.DismissProgessDialog();
							Activity?.RunOnUiThread(() =>
								{
									Activity.FindViewById<SwipeRefreshLayout>(Resource.Id.list_swiperefresh_layout).Refreshing = false;
									Utility.ShowMessage(Activity,e.Message,"BrataVel");
								});
							}
						catch (System.Exception e)
						{
							Utility.DismissProgessDialog();
							Activity?.RunOnUiThread(() =>
								{
									Activity.FindViewById<SwipeRefreshLayout>(Resource.Id.list_swiperefresh_layout).Refreshing = false;
									BrataVelExceptionHandler.Instance.HandleExceptions(e, Activity);
								});
						}

					});
				}
			}
			catch (System.Exception e)
			{
				BrataVelExceptionHandler.Instance.HandleExceptions(e, Activity);
				Utility.DismissProgessDialog();
			}
		}

		private void Listview_ItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			try{
				// The row is read from the adapter, not from aphModel, so appended rows resolve as
				// well.
				var data = adapter.GetItemAtPosition(e.Position);
				// The article screen is given its target through this preference, stored as
				// category, underscore, id.
				Utility.SetUserPreference("CategoryType",data.Category+"_"+data.Id);
				var nextScreen = new Intent(Activity, typeof(InnerArticleActivity));
				StartActivity(nextScreen);
			}catch(System.Exception ex){
				BrataVelExceptionHandler.Instance.HandleExceptions(ex, Activity);
			}
		}  

		void Listview_Scroll (object sender, AbsListView.ScrollEventArgs e)
		{
			try
			{
				// Scroll events can fire before any data is bound. With no rows or no adapter,
				// nothing happens.
				if (e.TotalItemCount == 0 || adapter ==null)
					return;

				// The bottom is reached when first visible plus visible count reaches the total.
				// For example, 12 + 8 = 20 with 20 rows triggers a load.
				if ((e.FirstVisibleItem + e.VisibleItemCount) >= e.TotalItemCount && loadMoreData)
				{
					if (!Utility.ISNETWORKAVAILABLE)
					{
						// Going offline detaches the handler, and only this fragment's code can
						// attach it again.
						listview.Scroll -= Listview_Scroll;
						Utility.ShowMessage(Activity, "Check your wifi or cellular data connection and retry", "CONNECTION ISSUE!");
						return;
					}

					new AsyncListViewGetMoreData(this).Execute();
				}
			} catch (System.Exception ex)
			{
				BrataVelExceptionHandler.Instance.HandleExceptions(ex, Activity);
			}
		}


		/// <summary>
		/// Fetches the next batch in the background and appends it to the fragment's adapter on the
		/// UI thread.
		/// </summary>
		class AsyncListViewGetMoreData : AsyncTask
		{

			ListViewFragment fragment;
			/// <summary>
			/// Filled in DoInBackground and read in OnPostExecute.
			/// </summary>
			IList<BrataVelBaseModel> list;



			public AsyncListViewGetMoreData(ListViewFragment fragment)
			{
				this.fragment = fragment;
			}




			protected override void OnPreExecute()
			{
				try
				{
					base.OnPreExecute();
					Utility.ShowProgessDialog(fragment.Activity, "Loading...");
					// Cleared on the UI thread before the background work starts, so scroll events
					// in between cannot start another task.
					fragment.loadMoreData = false;

				}
				catch (NoDataAvailabilityException e)
				{
					Utility.DismissProgessDialog();
					fragment.Activity.RunOnUiThread(() =>
						{
							Utility.ShowMessage(fragment.Activity,e.Message,"BrataVel");
						});
				}
				catch (System.Exception e)
				{
					Log.Debug(Utility.BRATAVEL, "APHBaseActivity PopulateData" + e.ToString());
				}
			}

			/// <summary>
			/// Returns null on success or when no data was found, "CONNECTION" for a connectivity
			/// failure and "INTERNAL" for any other error. OnPostExecute branches on this value.
			/// </summary>
			protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params )
			{
				string exceptionType = null;
				try
				{
					this.fragment.loadMoreData = false;

					try
					{
						// The adapter's current count is the offset, so with 20 rows showing, 20
						// is passed.
						list = BratavelPageData.GetData(fragment.pageName.ToUpper(), false, fragment.lang.ToUpper(), fragment.adapter.Count,true);
					}
					catch (ConnectivityException e)
					{
						exceptionType = "CONNECTION";
						Log.Debug(Utility.BRATAVEL, "APHBaseActivity PopulateData ProgressBar" + e.ToString());
					}
					catch (NoDataAvailabilityException e)
					{
						// No error type is recorded here, so list stays null, and OnPostExecute
						// shows its toast and detaches the scroll handler.
						fragment.Activity.RunOnUiThread(() =>
							{
								Utility.DismissProgessDialog();
								fragment.listview.Scroll -= fragment.Listview_Scroll;
								Utility.ShowMessage(fragment.Activity,e.Message,"BrataVel");
							});
					}
					catch (System.Exception e)
					{
						exceptionType = "INTERNAL";
						Log.Debug(Utility.BRATAVEL, "APHBaseActivity Activity PopulateData : " + e.ToString());
					}
					Utility.DismissProgessDialog();
				}
				catch (System.Exception e)
				{
					Log.Debug(Utility.BRATAVEL, "APHBaseActivity PopulateData" + e.ToString());
				}

				return exceptionType;
			}

			protected override void OnPostExecute(Java.Lang.Object result)
			{
				try
				{
					base.OnPostExecute(result);
					// Retry starts a new task each time, because an AsyncTask instance can only be
					// executed once.
					if ("CONNECTION" == (string)result)
					{
						Utility.DismissProgessDialog();
						var networkCheck = new AlertDialog.Builder(fragment.Activity);
						networkCheck.SetTitle("Network Error");
						networkCheck.SetMessage("Network Not Available.");
						networkCheck.SetPositiveButton("Retry", (sender, args) =>
							{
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

					// An empty or null batch ends paging. The scroll handler is detached and
					// loadMoreData stays false.
					if (list == null || list.Count <= 0)
					{
						Toast.MakeText(fragment.Activity, "NO DATA AVAILABLE", ToastLength.Long).Show();
						fragment.listview.Scroll -= fragment.Listview_Scroll;
						return;
					}

					if (list != null)
					{
						// Rows go into the existing adapter one at a time, and a single notify at
						// the end redraws the list.
						foreach (var aphmodel in list.ToList())
							fragment.adapter.Add(aphmodel);
					}
					fragment.adapter.NotifyDataSetChanged();
					// A non-empty batch re-arms paging. Running out of data detaches the scroll
					// handler just above it, so paging stops for good.
					fragment.loadMoreData = true;
				}
				catch (System.Exception e)
				{
					Log.Debug(Utility.BRATAVEL, "APHBaseActivity PopulateData ProgressBar" + e.ToString());

				}
				finally
				{
					// Runs on every path, so the dialog from OnPreExecute is always dismissed.
					Utility.DismissProgessDialog();
				}
			}
		}
	}

}
