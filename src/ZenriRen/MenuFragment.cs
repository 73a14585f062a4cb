/*
 * Builds the slide-out navigation menu as a list of fourteen rows, each a header image plus a
 * label in English or Telugu, with the current row drawn red and the rest black. OnActivityCreated
 * fills the adapter and restores the highlight from Constants.MENUSELECTEDINDEX. OnListItemClick
 * and Lang_Click reset every row through ClearAll, highlight one row, and pass a newly built
 * content fragment to SwitchFragment, which hands it to the host FragmentChangeActivity. Row
 * position is the shared key: redItems, blackItems, englishList, teluguList, the adapter rows and
 * MenuOptionsEnum values are all read by the same index, so they must keep the same order and
 * length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

using SlidingMenuSharp;

using ZenriRen;
using ZenriRen.Fragments;
using ZenriRen.Util;
using Android.Net;

namespace ZenriRen
{
    public class MenuFragment : Android.Support.V4.App.ListFragment
    {
        /// <summary>
        /// Holds the last content fragment built by a click or language change; it keeps its
        /// previous value until one of the branches below assigns a new one.
        /// </summary>
        private Android.Support.V4.App.Fragment newContent;
        /// <summary>
        /// Passed into every content fragment this menu creates; set by the constructor, or taken
        /// from the host activity in OnActivityCreated when the parameterless constructor was used.
        /// </summary>
        SlidingMenu slidingMenu;
        /// <summary>
        /// Mutable per-row state that the adapter reads on each GetView, so changing a property and
        /// calling NotifyDataSetChanged is how a row's look is updated.
        /// </summary>
        class MenuItemModel
        {

            /// <summary>
            /// Display label, rendered as HTML by the adapter; it holds English or Telugu text
            /// depending on the language chosen.
            /// </summary>
            public String Tag { get; set; }

            /// <summary>
            /// Drawable for the row's header image; swapped between the redItems and blackItems
            /// image for the same index to mark selection.
            /// </summary>
            public int IconRes { get; set; }

            /// <summary>
            /// Drawable for the small side icon: Redside_Icon on the selected row, Blackside_Icon
            /// elsewhere.
            /// </summary>
            public int Indicator { get; set; }

            /// <summary>
            /// Background colour of the row's slide indicator view: red when selected, white
            /// otherwise.
            /// </summary>
            public Color SlideIndicator { get; set; }

            public Color Color { get; set; }

            public Android.Graphics.TypefaceStyle FontWeight { get; set; }

            public string FontFamily { get; set; }
        }
        /// <summary>
        /// Source of the header image for a selected row, looked up by row index; only IconRes is
        /// read from these models.
        /// </summary>
        List<MenuItemModel> redItems;
        /// <summary>
        /// Copy of the unselected row models, taken before labels are translated; ClearAll reads
        /// only IconRes from it to restore each row's plain image.
        /// </summary>
        List<MenuItemModel> blackItems;
        MenuItemAdapter adapter;
        List<string> teluguList;
        List<string> englishList;
        /// <summary>
        /// Index of the highlighted row, kept equal to Constants.MENUSELECTEDINDEX so the highlight
        /// survives a rebuild of this fragment.
        /// </summary>
        int selectedIndex;

        public MenuFragment(SlidingMenu slideMenu)
        {
            this.slidingMenu = slideMenu;
        }

        /// <summary>
        /// Used by the fragment manager when the activity is restored; OnActivityCreated then takes
        /// the menu from the host activity.
        /// </summary>
        public MenuFragment()
        {
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated with a null root, so the layout's own root parameters are used rather than
            // the container's.
            return inflater.Inflate(Resource.Layout.menu, null);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // The parameterless constructor leaves slidingMenu null; it is then read from the host
            // when that host is a SlidingFragmentActivity, and stays null otherwise.
            if (slidingMenu == null)
                slidingMenu = (Activity as SlidingMenuSharp.App.SlidingFragmentActivity)?.SlidingMenu;
            try
            {

                TextView aphearldTextView = this.Activity.FindViewById(Resource.Id.aphearldText) as TextView;
                var tf = Typeface.CreateFromAsset(Activity.Assets, "fonts/helvbold.otf");
                aphearldTextView.SetTypeface(tf, Android.Graphics.TypefaceStyle.Bold);

                // Tapping the title text opens a web page in an external browser.
                aphearldTextView.Click += BratavelTitle_Click;

                // The fragment is passed in so the adapter can reach the host activity when sizing
                // Telugu text.
                adapter = new MenuItemAdapter(this.Activity, this);

                redItems = new List<MenuItemModel>();

                redItems.Add(new MenuItemModel { IconRes = Resource.Drawable.Horoscope_Text_Header, Tag = "horoscope" });
                redItems.Add(new MenuItemModel { IconRes = Resource.Drawable.Popular_Text_Header, Tag = "popular" });
                redItems.Add(new MenuItemModel { IconRes = Resource.Drawable.Politics_Text_Header, Tag = "politics" });
                redItems.Add(new MenuItemModel { IconRes = Resource.Drawable.Movies_Text_Header, Tag = "movies" });
                redItems.Add(new MenuItemModel { IconRes = Resource.Drawable.Gallery_Text_Header, Tag = "gallery" });
                redItems.Add(new MenuItemModel { IconRes = Resource.Drawable.Videos_Text_Header, Tag = "videos" });
                redItems.Add(new MenuItemModel { IconRes = Resource.Drawable.Reviews_Text_Header, Tag = "reviews" });
                redItems.Add(new MenuItemModel { IconRes = Resource.Drawable.Analysis_Text_Header, Tag = "analysis" });
                redItems.Add(new MenuItemModel { IconRes = Resource.Drawable.Gossips_Text_Header, Tag = "gossips" });
                redItems.Add(new MenuItemModel { IconRes = Resource.Drawable.Settings_Text_Header, Tag = "settings" });
                redItems.Add(new MenuItemModel { IconRes = Resource.Drawable.About_Us_Text_Header, Tag = "about us" });
                redItems.Add(new MenuItemModel { IconRes = Resource.Drawable.Contact_Text_Header, Tag = "contact us" });
                redItems.Add(new MenuItemModel { IconRes = Resource.Drawable.Search_Text_Header, Tag = "search" });
                redItems.Add(new MenuItemModel { IconRes = Resource.Drawable.ShowURLove_Text_Header, Tag = "show ur love" });

                // Both language labels share Lang_Click; each view's Tag decides which language is
                // picked.
                this.Activity.FindViewById<TextView>(Resource.Id.language_telugu).Click += new EventHandler(Lang_Click);
                TextView tlg = this.Activity.FindViewById<TextView>(Resource.Id.language_telugu);
                var tf1 = Typeface.CreateFromAsset(Activity.Assets, "fonts/mallanna.ttf");
                tlg.SetTypeface(tf1, Android.Graphics.TypefaceStyle.Bold);


                this.Activity.FindViewById<TextView>(Resource.Id.language_english).Click += new EventHandler(Lang_Click);

                // Same order as the enum and the row lists; lowercased enum names must match these
                // entries for Lang_Click to find the open screen.
                this.englishList = new List<string>() { "horoscope", "popular", "politics", "movies", "gallery", "videos", "reviews", "analysis", "gossips", "settings", "about us", "contact us", "search", "show ur love" };
                // Telugu labels in the same positions as englishList, so index i names the same
                // menu entry in both lists.
                this.teluguList = new List<string>() { "జ్యోతిష్యం", "పాపులర్", "రాజకీయాలు", "సినిమాలు", "గ్యాలరి", "వీడియోలు", "రివ్యూస్", "విశ్లేషణ", "గాస్సిప్స్", "సెట్టింగ్స్", "మా గురించి", "సంప్రదించండి", "శోధన", "మీ ప్రేమ చూపించు" };

                List<MenuItemModel> items = new List<MenuItemModel>();
                items.Add(new MenuItemModel { IconRes = Resource.Drawable.Horoscope_Text, Tag = "horoscope", Color = Color.Black, Indicator = Resource.Drawable.Blackside_Icon, SlideIndicator = Color.White });
                items.Add(new MenuItemModel { IconRes = Resource.Drawable.Popular_Text, Tag = "popular", Color = Color.Black, Indicator = Resource.Drawable.Blackside_Icon, SlideIndicator = Color.White });
                items.Add(new MenuItemModel { IconRes = Resource.Drawable.politics_Text, Tag = "politics", Color = Color.Black, Indicator = Resource.Drawable.Blackside_Icon, SlideIndicator = Color.White });
                items.Add(new MenuItemModel { IconRes = Resource.Drawable.Movies_Text, Tag = "movies", Color = Color.Black, Indicator = Resource.Drawable.Blackside_Icon, SlideIndicator = Color.White });
                items.Add(new MenuItemModel { IconRes = Resource.Drawable.Gallery_Text, Tag = "gallery", Color = Color.Black, Indicator = Resource.Drawable.Blackside_Icon, SlideIndicator = Color.White });
                items.Add(new MenuItemModel { IconRes = Resource.Drawable.Videos_Text, Tag = "videos", Color = Color.Black, Indicator = Resource.Drawable.Blackside_Icon, SlideIndicator = Color.White });
                items.Add(new MenuItemModel { IconRes = Resource.Drawable.Reviews_Text, Tag = "reviews", Color = Color.Black, Indicator = Resource.Drawable.Blackside_Icon, SlideIndicator = Color.White });
                items.Add(new MenuItemModel { IconRes = Resource.Drawable.analysis_Text, Tag = "analysis", Color = Color.Black, Indicator = Resource.Drawable.Blackside_Icon, SlideIndicator = Color.White });
                items.Add(new MenuItemModel { IconRes = Resource.Drawable.Gossips_Text, Tag = "gossips", Color = Color.Black, Indicator = Resource.Drawable.Blackside_Icon, SlideIndicator = Color.White });
                items.Add(new MenuItemModel { IconRes = Resource.Drawable.Settings_Text, Tag = "settings", Color = Color.Black, Indicator = Resource.Drawable.Blackside_Icon, SlideIndicator = Color.White });
                items.Add(new MenuItemModel { IconRes = Resource.Drawable.About_Us_Text, Tag = "about us", Color = Color.Black, Indicator = Resource.Drawable.Blackside_Icon, SlideIndicator = Color.White });
                items.Add(new MenuItemModel { IconRes = Resource.Drawable.Contact_Text, Tag = "contact us", Color = Color.Black, Indicator = Resource.Drawable.Blackside_Icon, SlideIndicator = Color.White });
                items.Add(new MenuItemModel { IconRes = Resource.Drawable.Search_Text, Tag = "search", Color = Color.Black, Indicator = Resource.Drawable.Blackside_Icon, SlideIndicator = Color.White });
                items.Add(new MenuItemModel { IconRes = Resource.Drawable.ShowURLove_Text_Header, Tag = "show ur love", Color = Color.Black, Indicator = Resource.Drawable.Blackside_Icon, SlideIndicator = Color.White });
                // Copy taken before the Tag loop below rewrites labels, so it keeps the English
                // tags; SlideIndicator and FontWeight are not copied and stay at their defaults.
                blackItems = items.Select(m => new MenuItemModel() { Color = m.Color, IconRes = m.IconRes, Indicator = m.Indicator, Tag = m.Tag }).ToList();

                // Any stored value other than TELUGU, in any letter case, falls through to the
                // English labels.
                var lang = ZenriRen.Util.AppSettings.GetSelectedLanguage;
                if (lang.ToUpper().Equals("TELUGU"))
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        items[i].Tag = teluguList[i];
                    }
                }
                else
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        items[i].Tag = englishList[i];
                    }
                }
                for (int i = 0; i < items.Count; i++)
                {
                    adapter.Add(items[i]);
                }

                // Restores the highlighted row from the shared static, so it must lie within 0 to
                // 13 or GetItem below fails and the catch handles it.
                selectedIndex = Constants.MENUSELECTEDINDEX;
                this.ListAdapter = adapter;

                // Red marking for the restored row: side icon, header image from redItems at the
                // same index, text colour, slide indicator and bold weight.
                adapter.GetItem(selectedIndex).Indicator = Resource.Drawable.Redside_Icon;
                adapter.GetItem(selectedIndex).IconRes = redItems[selectedIndex].IconRes;
                adapter.GetItem(selectedIndex).Color = Color.Red;
                adapter.GetItem(selectedIndex).SlideIndicator = Color.Red;
                adapter.GetItem(selectedIndex).FontWeight = Android.Graphics.TypefaceStyle.Bold;

                // Defaults the open screen's name to the first entry so Lang_Click has a value to
                // match before any row is tapped.
                if (string.IsNullOrEmpty(Utility.selectedMenuItemEnglishName))
                {
                    Utility.selectedMenuItemEnglishName = "horoscope";
                }

                adapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this.Activity);
            }
        }

        /// <summary>
        /// Casts the tapped row position straight to MenuOptionsEnum, so the enum's numeric values
        /// must line up with row order. Except for the rating entry, the tap resets every row,
        /// highlights the tapped one, records it in Constants.MENUSELECTEDINDEX and opens the
        /// matching screen.
        /// </summary>
        public override void OnListItemClick(ListView listView, Android.Views.View convertView, int position, long id)
        {
            try
            {
                MenuOptionsEnum menuItem = (MenuOptionsEnum)position;
                // This entry opens the store page for this app's package and returns before any
                // selection state or content changes.
                if (menuItem.Equals(MenuOptionsEnum.SHOWURLOVE))
                {
                    Intent intent = new Intent(Intent.ActionView);
                    intent.SetData(Android.Net.Uri.Parse("market://details?id=" + Activity.PackageName));
                    StartActivity(intent);
                    return;
                }

                Utility.isImagesLoaded = false;
                // All rows go back to black first so only the tapped row ends up red.
                ClearAll();
                selectedIndex = position;
                Constants.MENUSELECTEDINDEX = position;
                var item = this.adapter.GetItem(position);
                item.Color = Color.Red;
                item.Indicator = Resource.Drawable.Redside_Icon;
                // Example: a tap on row 6 takes redItems[6].IconRes as its image and stores 6 in
                // both selectedIndex and Constants.MENUSELECTEDINDEX.
                item.IconRes = redItems[position].IconRes;
                item.SlideIndicator = Color.Red;
                item.FontWeight = Android.Graphics.TypefaceStyle.Bold;

                this.adapter.NotifyDataSetChanged();
                // Several entries share a fragment type (grid or list); those fragments are not
                // given the entry here and are built only from slidingMenu.
                switch (menuItem)
                {
                    case MenuOptionsEnum.HOROSCOPE:
                        {
                            this.newContent = new GridViewFragment(slidingMenu);
                            break;
                        }
                    case MenuOptionsEnum.POPULAR:
                        {
                            this.newContent = new PopularFragment(slidingMenu);

                            break;
                        }
                    case MenuOptionsEnum.POLITICS:
                        {
                            this.newContent = new ListViewFragment(slidingMenu);
                            break;
                        }
                    case MenuOptionsEnum.MOVIES:
                        {
                            this.newContent = new ListViewFragment(slidingMenu);
                            break;
                        }
                    case MenuOptionsEnum.GALLERY:
                        {
                            this.newContent = new GridViewFragment(slidingMenu);

                            break;
                        }
                    case MenuOptionsEnum.VIDEOS:
                        {
                            this.newContent = new GridViewFragment(slidingMenu);

                            break;
                        }
                    case MenuOptionsEnum.REVIEWS:
                        {
                            this.newContent = new ListViewFragment(slidingMenu);
                            break;
                        }
                    case MenuOptionsEnum.ANALYSIS:
                        {
                            this.newContent = new ListViewFragment(slidingMenu);
                            break;
                        }
                    case MenuOptionsEnum.GOSSIPS:
                        {
                            this.newContent = new ListViewFragment(slidingMenu);


                            break;
                        }
                    case MenuOptionsEnum.SETTINGS:
                        {
                            this.newContent = new SettingsFragment(slidingMenu);

                            break;
                        }
                    case MenuOptionsEnum.ABOUTUS:
                        {
                            this.newContent = new AboutUsFragment(slidingMenu);
                            break;
                        }
                    case MenuOptionsEnum.CONTACTUS:
                        {
                            this.newContent = new ContactUsFragment(slidingMenu);
                            break;
                        }
                    case MenuOptionsEnum.SEARCH:
                        {
                            this.newContent = new SearchFragment(slidingMenu);
                            break;
                        }
                }
                // Stores the lowercased enum name, e.g. ABOUTUS becomes "aboutus", which is the
                // form Lang_Click compares against.
                Utility.selectedMenuItemEnglishName = menuItem.ToString().ToLower();
                if (this.newContent != null)
                {
                    this.SwitchFragment(this.newContent);
                }
            }
            catch (Exception ex)
            {
                // Failures here are only logged, unlike the other handlers, which pass them to
                // BrataVelExceptionHandler.
                Log.Debug("BrataVel", ex.ToString());
            }
        }

        /// <summary>
        /// Hands the fragment to the host only when the fragment is attached and the host is a
        /// FragmentChangeActivity; in any other case the call does nothing.
        /// </summary>
        private void SwitchFragment(Android.Support.V4.App.Fragment fragment)
        {
            try
            {
                if (this.Activity == null)
                {
                    return;
                }
                var fca = this.Activity as ZenriRen.Fragments.FragmentChangeActivity;
                if (fca != null)
                {
                    fca.SwitchContent(fragment);
                }
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this.Activity);
            }
        }

        private void BratavelTitle_Click(object sender, EventArgs e)
        {
            try
            {
                this.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://www.newsportal.example/")));
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this.Activity);
            }
        }


        /// <summary>
        /// Saves the chosen language, relabels and resets all rows, re-highlights the current row,
        /// then rebuilds the open screen so it reloads in the new language. The sender's Tag
        /// supplies the language name.
        /// </summary>
        private void Lang_Click(object sender, EventArgs e)
        {
            try
            {
                var lang_select = sender as TextView;

                // The handler is removed here and added back as the last step of the try block.
                lang_select.Click -= new EventHandler(Lang_Click);
                // The tag is stored uppercased under LANGUAGE, e.g. a tag of "telugu" is saved as
                // "TELUGU".
                Utility.SetUserPreference("LANGUAGE", lang_select.Tag.ToString().ToUpper());
                // Passing the language makes ClearAll rewrite every label as well as resetting
                // colours and images.
                ClearAll(lang_select.Tag.ToString().ToUpper());
                this.adapter.GetItem(selectedIndex).Indicator = Resource.Drawable.Redside_Icon;
                this.adapter.GetItem(selectedIndex).FontWeight = Android.Graphics.TypefaceStyle.Bold;
                this.adapter.GetItem(selectedIndex).IconRes = redItems[selectedIndex].IconRes;
                this.adapter.GetItem(selectedIndex).Color = Color.Red;
                this.adapter.GetItem(selectedIndex).SlideIndicator = Color.Red;
                this.adapter.NotifyDataSetChanged();

                // Holds a lowercased enum name set by OnListItemClick, or the default set in
                // OnActivityCreated.
                var selectedFragment = Utility.selectedMenuItemEnglishName.ToLower();

                // Each branch builds the same fragment type that OnListItemClick builds for that
                // entry, so the current screen is recreated rather than changed.
                if (selectedFragment.Equals("horoscope"))
                    this.newContent = new GridViewFragment(slidingMenu);
                else if (selectedFragment.ToLower().Equals("popular"))
                    this.newContent = new PopularFragment(slidingMenu);
                else if (selectedFragment.ToLower().Equals("politics"))
                    this.newContent = new ListViewFragment(slidingMenu);
                else if (selectedFragment.ToLower().Equals("movies"))
                    this.newContent = new ListViewFragment(slidingMenu);
                else if (selectedFragment.ToLower().Equals("gallery"))
                    this.newContent = new GridViewFragment(slidingMenu);
                else if (selectedFragment.ToLower().Equals("videos"))
                    this.newContent = new GridViewFragment(slidingMenu);
                else if (selectedFragment.ToLower().Equals("reviews"))
                    this.newContent = new ListViewFragment(slidingMenu);
                else if (selectedFragment.ToLower().Equals("analysis"))
                    this.newContent = new ListViewFragment(slidingMenu);
                else if (selectedFragment.ToLower().Equals("gossips"))
                    this.newContent = new ListViewFragment(slidingMenu);
                else if (selectedFragment.ToLower().Trim().Equals("aboutus"))
                {
                    this.newContent = new AboutUsFragment(slidingMenu);
                }
                else if (selectedFragment.ToLower().Equals("settings"))
                {
                    this.newContent = new SettingsFragment(slidingMenu);
                }
                else if (selectedFragment.ToLower().Trim().Equals("contactus"))
                {
                    this.newContent = new ContactUsFragment(slidingMenu);
                }
                else if (selectedFragment.ToLower().Equals("search"))
                {
                    this.newContent = new SearchFragment(slidingMenu);
                }

                // The new screen is switched in before the click handler is reattached below.
                if (this.newContent != null)
                {
                    this.SwitchFragment(this.newContent);
                }
                lang_select.Click += new EventHandler(Lang_Click);
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this.Activity);
            }
        }

        /// <summary>
        /// Resets every row to the unselected look using blackItems images at the same index. With
        /// a language given, labels are also rewritten: ENGLISH in any case picks englishList and
        /// any other value picks teluguList.
        /// </summary>
        void ClearAll(string lang = null)
        {
            // The row count comes from the ListView's adapter, which is this fragment's adapter
            // once ListAdapter is set, so the loop covers exactly the adapter's rows.
            ListView lv = this.Activity.FindViewById<ListView>(Android.Resource.Id.List);

            try
            {
                // Each row i reads englishList[i], teluguList[i] and blackItems[i], so all of them
                // need at least as many entries as the adapter.
                int cnt = lv.Adapter.Count;

                for (int i = 0; i < cnt; i++)
                {
                    var item = adapter.GetItem(i);
                    if (lang != null)
                    {
                        if (lang.ToUpper().Equals("ENGLISH"))
                        {
                            item.Tag = englishList[i];
                        }
                        else
                        {
                            item.Tag = teluguList[i];
                        }
                    }
                    item.Color = Color.Black;
                    item.Indicator = Resource.Drawable.Blackside_Icon;
                    item.IconRes = blackItems[i].IconRes;
                    item.SlideIndicator = Color.White;
                    item.FontWeight = Android.Graphics.TypefaceStyle.Normal;
                }
                adapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this.Activity);
            }
        }

        /// <summary>
        /// Renders MenuItemModel rows into the menu_item layout; it has no layout resource of its
        /// own and starts empty until rows are added.
        /// </summary>
        class MenuItemAdapter : ArrayAdapter<MenuItemModel>
        {
            /// <summary>
            /// Used only to reach the host activity when applying the tablet font size for Telugu
            /// text.
            /// </summary>
            MenuFragment myfrag;

            public MenuItemAdapter(Context context, MenuFragment fragment)
                : base(context, 0)
            {
                myfrag = fragment;
            }

            /// <summary>
            /// Reuses convertView when given, then writes every view field from the row model, so
            /// no value is left over from the row that view showed before.
            /// </summary>
            public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
            {
                try
                {
                    if (convertView == null)
                    {
                        convertView = LayoutInflater.From(this.Context).Inflate(Resource.Layout.menu_item, null);
                    }

                    var icon = convertView.FindViewById<ImageView>(Resource.Id.heading);
                    icon.SetImageResource(this.GetItem(position).IconRes);

                    var img = convertView.FindViewById<ImageView>(Resource.Id.black_left_side);
                    img.SetImageResource(this.GetItem(position).Indicator);


                    var slideIndicator = convertView.FindViewById<Android.Views.View>(Resource.Id.slideIndicator);
                    slideIndicator.SetBackgroundColor(this.GetItem(position).SlideIndicator);
                    var txt = convertView.FindViewById<TextView>(Resource.Id.menu_item_txt);
                    Typeface tffont = null;
                    // The language is read again for each row, so the font follows the saved
                    // setting whenever the list is redrawn.
                    if (AppSettings.GetSelectedLanguage.ToUpper().Equals("TELUGU"))
                    {
                        Utility.SetTeluguFontSizeForTablet(myfrag.Activity, txt, 28);
                        // The Telugu face is loaded from assets by the configured font name, e.g.
                        // a name of X is read from fonts/X.ttf.
                        tffont = Typeface.CreateFromAsset(this.Context.Assets, "fonts/" + AppSettings.TeluguFont + ".ttf");
                    }
                    else
                    {
                        // English text gets 20sp on small phones and phones and 25sp on any other
                        // screen type.
                        Screens scr = Utility.DeviceType(this.Context as Activity);
                        if (scr == Screens.SMALL_PHONE || scr == Screens.PHONE)
                        {
                            txt.SetTextSize(Android.Util.ComplexUnitType.Sp, 20);
                        }
                        else
                            txt.SetTextSize(Android.Util.ComplexUnitType.Sp, 25);
                    }

                    // On the English path tffont is null, and TextView then uses the default
                    // family with the requested style, so bold still applies to the selected row.
                    txt.SetTypeface(tffont, this.GetItem(position).FontWeight);

                    // Labels are parsed as HTML, so markup characters in a label are interpreted,
                    // not shown as text.
                    txt.TextFormatted = Html.FromHtml(this.GetItem(position).Tag);
                    txt.SetTextColor(this.GetItem(position).Color);
                }
                catch (Exception ex)
                {
                    BrataVelExceptionHandler.Instance.HandleExceptions(ex, this.Context as Activity);
                }
                // The view is returned even after an exception, possibly only partly filled in.
                return convertView;
            }
        }
    }
}
