/*
 * Binds a list of article-style models to list rows, choosing the row layout and filling title,
 * byline, thumbnail, counts and fonts according to the fragment-type string given at construction.
 * The device screen class is read once in the constructor and later picks thumbnail sizes and
 * placeholder drawables. GetView reuses a recycled row only when it is a LinearLayout; otherwise
 * it inflates one of two layouts, then branches on the fragment type. Every failure while filling
 * a row is caught and logged, and the row is still returned. Add appends to the same list instance
 * the adapter was given.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.OS;
using ZenriRen.Models;
using Android.Util;
using Android.Graphics;
namespace ZenriRen.Util
{
	public class APHDataAdapter : BaseAdapter<BrataVelBaseModel>
	{
		/// <summary>
		/// Hosting fragment; supplies the Activity for inflation, assets and screen detection, and
		/// performs image downloads through BeginDownloadingImage.
		/// </summary>
		private BaseFragment context;
		/// <summary>
		/// Kept by reference, so items added here or by the caller appear in Count on the next
		/// refresh; must be non-null for Count and the indexer to work.
		/// </summary>
		private List<BrataVelBaseModel> items=null;
		/// <summary>
		/// Compared case-insensitively via ToUpper against fixed names such as POPULARFRAGMENT; an
		/// unmatched value gets the plain layout and only the title and font handling.
		/// </summary>
		private string typeOfFragment;
		private Screens deviceType;

		public APHDataAdapter (BaseFragment context, List<BrataVelBaseModel> list,string fragmentType) 
		{
			this.context = context;
			typeOfFragment = fragmentType;
			this.items = list;
			// Captured once here; GetView never recomputes it.
			deviceType = Utility.DeviceType (this.context.Activity);
		}

		public override int Count
		{
			get 
			{ 				
				return items.Count; 
			}
		}

		public override BrataVelBaseModel this[int position] 
		{  
			get 
			{  
				return  items[position];  
			}  
		}

		/// <summary>
		/// A null list makes this a silent no-op. Nothing is notified, so the caller has to refresh
		/// the list view itself.
		/// </summary>
		public void Add(BrataVelBaseModel item)
		{
			if (this.items != null) 
			{
				this.items.Add (item);			
			}
		}	

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			View view = convertView;

			try 
			{
				BrataVelBaseModel item = items [position];
				// Image-bearing fragment types (gallery, horoscope, videos) get the layout with an
				// image slot; all others get the plain category layout.
				if (convertView == null || !(convertView is LinearLayout)) 
				{	
					if(typeOfFragment.ToUpper()=="GALLERYFRAGMENT" || typeOfFragment.ToUpper()=="HOROSCOPEFRAGMENT" || typeOfFragment.ToUpper()=="VIDEOSFRAGMENT")
					{
						view = context.Activity.LayoutInflater.Inflate (Resource.Layout.CategoryListStyleWithImage, parent, false);
					}
					else
					{
						view = context.Activity.LayoutInflater.Inflate (Resource.Layout.CategoryListStyle, parent, false);
					}
				}

				// A view missing from the chosen layout comes back null, and touching it throws
				// into the catch below, so the row is returned partly filled.
				var image = view.FindViewById (Resource.Id.list_item_image) as ImageView;
				var authorandDate=view.FindViewById (Resource.Id.subtitle) as TextView;
				var title = view.FindViewById (Resource.Id.List_Title) as TextView;
				var noOfdataLabel=view.FindViewById (Resource.Id.totaldatalbl) as TextView;
				var subCategory= view.FindViewById (Resource.Id.MainTitle) as TextView ;
				var noOfdata=view.FindViewById (Resource.Id.totaldata) as TextView;
				var indicatorImage = view.FindViewById (Resource.Id.progressBarimage) as ProgressBar;
				var imageCategorylable = view.FindViewById(Resource.Id.subcategorylable) as ImageView;

				// Writes a 1-based position onto the shared model each time the row binds, e.g.
				// row 0 gets Count 1.
				item.Count = position + 1;
				title.Text=item.Title;

				if (this.typeOfFragment.ToUpper() == "POPULARFRAGMENT" || this.typeOfFragment.ToUpper() == "POLITICSFRAGMENT") 
				{
					if (AppSettings.GetSelectedLanguage.ToUpper ().Equals ("TELUGU")) {
						Utility.SetTeluguFontSizeForTablet (context.Activity, title, 25);
					}
					authorandDate.Text="by "+item.Author+", "+ item.PublishedDate;
					// Downloads only when image loading is on and the URL has no /DEFAULT/ segment
					// (any case); otherwise a bundled placeholder is shown and the progress
					// indicator hidden.
					if (AppSettings.IsImageLoadingTrue () && !item.Imageurl.ToUpper().Contains("/DEFAULT/")) 
					{
						var picassoimageUrl = string.Empty;
						// Small phone, phone and 7-inch tablet request the 72x72 rendition through
						// ReplaceUrl; every other screen class requests 190x111.
						switch (deviceType) {
						case Screens.SMALL_PHONE:    
						case Screens.PHONE:  
						case Screens.TABLET7INCH:
							{
								picassoimageUrl = Utility.ReplaceUrl (item.Imageurl, "72x72");
								if (this.deviceType.Equals ("PHONE360X590")) {
									image.LayoutParameters.Height=164;
									image.LayoutParameters.Width=164;
								}

								break;
							}
						default:
							{
								picassoimageUrl = Utility.ReplaceUrl (item.Imageurl, "190x111");
								break;
							}
						}
						// The progress indicator is handed to the fragment along with the image
						// view; no category label is passed for these types.
						this.context.BeginDownloadingImage (image, picassoimageUrl, this.typeOfFragment, context.Activity, indicatorImage, null);
					} 
					else 
					{
						indicatorImage.Visibility = ViewStates.Gone;

						// Placeholder size mirrors the download choice: the 72 drawable for the
						// three small classes, the 190 drawable otherwise.
						switch (deviceType) {
						case Screens.SMALL_PHONE:    
						case Screens.PHONE:  
						case Screens.TABLET7INCH:

							if (this.deviceType.Equals ("PHONE360X590")) {
								image.LayoutParameters.Height=164;
								image.LayoutParameters.Width=164;
							}
							image.SetImageResource (Resource.Drawable.nonews72);

							break;
						default:
							image.SetImageResource (Resource.Drawable.nonews190);
							break;
						}
					}

					Log.Warn ("BrataVel", "List data downloading" + item.Count);
				}
				else if (this.typeOfFragment.ToUpper() == "HOROSCOPEFRAGMENT") 
				{
					indicatorImage.Visibility = ViewStates.Gone;
					int titlesTextSize = 0;
					TableRow.LayoutParams tablrerow=null;

					// Both tablet classes get 22sp titles and the 415x250 image; other screens get
					// 15sp, the 190x111 image and a 9sp subcategory. The title size is applied
					// only for Telugu.
					switch (deviceType) {
					case Screens.TABLET7INCH:
						titlesTextSize=22;
						image.SetImageResource (item.HoroscopeImage415x250);
						tablrerow=new TableRow.LayoutParams (LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
						break;
					case Screens.TABLET10INCH:
						titlesTextSize=22;
						image.SetImageResource (item.HoroscopeImage415x250);
						tablrerow=new TableRow.LayoutParams (LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);						
						break;
					default:
						titlesTextSize=15;
						image.SetImageResource (item.HoroscopeImage190x111);
						tablrerow=new TableRow.LayoutParams (LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
						subCategory.SetTextSize (ComplexUnitType.Sp, 9);

						break;
					}
					if (AppSettings.GetSelectedLanguage.ToUpper ().Equals ("TELUGU")) {
						title.SetTextSize(ComplexUnitType.Sp, titlesTextSize);
					}

					subCategory.LayoutParameters=tablrerow;
					// Shortens a range such as "January 21 - February 19": the left side splits to
					// "January","21", the right side to "","February","19", giving "Jan 21 - Feb
					// 19". Re-binding the shortened value yields the same text. Too few words or a
					// name under three letters throws into the catch.
					item.SubCategory=item.SubCategory.Split ('-') [0].Split (' ') [0].Substring (0, 3) + " " + item.SubCategory.Split ('-') [0].Split (' ') [1] + " - " + item.SubCategory.Split ('-') [1].Split (' ') [1].Substring (0, 3) + " " + item.SubCategory.Split ('-') [1].Split (' ') [2];
					subCategory.Text = "[ " + item.SubCategory + " ]";	
					subCategory.SetTextColor (Color.Gray);
					// Invisible rather than Gone, so the count fields keep their space.
					noOfdataLabel.Visibility = ViewStates.Invisible;
					noOfdata.Visibility = ViewStates.Invisible;
			
				}
				else if (this.typeOfFragment.ToUpper() == "VIDEOSFRAGMENT" || this.typeOfFragment.ToUpper() == "GALLERYFRAGMENT") 
				{
					// All screen classes request the 415x250 rendition here, and the category
					// label view is passed so the fragment can manage it too.
					if (AppSettings.IsImageLoadingTrue () && !item.Imageurl.ToUpper().Contains("/DEFAULT/")) 
					{
						var picassoimageUrl = Utility.ReplaceUrl (item.Imageurl, "415x250");					

						this.context.BeginDownloadingImage (image, picassoimageUrl, this.typeOfFragment, context.Activity, indicatorImage, imageCategorylable);
					} 
					else 
					{
						indicatorImage.Visibility = ViewStates.Gone;
						// Placeholders go in as background: the 190 drawable on small phones and
						// phones, the 415 drawable on other screens.
						switch (deviceType) {
						case Screens.SMALL_PHONE:    
							image.SetBackgroundResource (Resource.Drawable.nonews190);
							break;
						case Screens.PHONE:  
							image.SetBackgroundResource (Resource.Drawable.nonews190);
							break;
						default:
							image.SetBackgroundResource (Resource.Drawable.nonews415);
							break;
						}
					}

					// Keeps the segment between the first and second underscore, lowercased, e.g.
					// "x_Movies" becomes "movies"; a value without an underscore throws into the
					// catch.
					subCategory.Text = item.SubCategory.Split ('_') [1].ToLower ();
					// The dd-MM-yyyy pattern applies only if PublishedDate is a date type; a
					// string is inserted unchanged.
					noOfdataLabel.Text = string.Format ("{0:dd-MM-yyyy}", item.PublishedDate);

					if (this.typeOfFragment.ToUpper() == "GALLERYFRAGMENT") 
					{		
						// Convert.ToInt32 turns null into 0, so anything up to 1 reads "photo" and
						// e.g. 3 reads "3 photos"; non-numeric text throws into the catch.
						if(Convert.ToInt32(item.toNumber)>1)
						{
							noOfdata.Text = item.toNumber+" photos"; 
						}
						else
						{
							noOfdata.Text = item.toNumber+" photo"; 
						}
						
					}
					else 
					{
						noOfdata.Visibility = ViewStates.Invisible;
					}
				}
				Typeface tf = null;
				// The Telugu face is loaded from assets on every bind and applied to the title,
				// except when the selected menu item is Gallery or Videos.
				if(AppSettings.GetSelectedLanguage.ToUpper().Equals("TELUGU") && !Utility.selectedMenuItemEnglishName.ToUpper().Equals("GALLERY") && !Utility.selectedMenuItemEnglishName.ToUpper().Equals("VIDEOS"))
				{
					tf=Typeface.CreateFromAsset(context.Activity.Assets,"fonts/"+AppSettings.TeluguFont+".ttf");
					title.SetTypeface(tf, TypefaceStyle.Normal);
				}					
			}
			catch (Exception ex) 
			{
				// Errors are only logged; the possibly half-filled or recycled view is still
				// returned so the list keeps rendering.
				Log.Warn ("BrataVel", "List data downloading failed " + ex.Message);
				Log.Debug ("Error", ex.Message);
			}
			return view;
		}

		/// <summary>
		/// Returns the position converted to a Java object, not the model; use the indexer or
		/// GetItemAtPosition for the model.
		/// </summary>
		public override Java.Lang.Object GetItem (int position)
		{
			return position;
		}

		/// <summary>
		/// The id is just the position, so it shifts whenever items are inserted before it.
		/// </summary>
		public override long GetItemId (int position)
		{
			return position;
		}

		public BrataVelBaseModel GetItemAtPosition(int position)
		{
			return items [position];
		}	
	}
}
