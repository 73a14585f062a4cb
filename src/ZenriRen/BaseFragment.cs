/*
 * Base for the app's content screens. It keeps the SlidingMenu, provides click handlers that the
 * screens wire to their buttons, loads images with Picasso, and rebuilds the content and the menu
 * when the language changes. Content and menu swaps go through FragmentChangeActivity and do
 * nothing under any other host. Static fields hold one process-wide bitmap cache. On API 12 and
 * above it is a byte-sized Android LruCache; below that it is a locked, count-limited LRU table.
 * OnActivityCreated creates the cache, and both cache helpers pick the same one by the same
 * version test.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using ZenriRen.Fragments;
using ZenriRen.Util;
using Java.Net;
using Square.Picasso;
using System;
using System.IO;
using Android.Util;
using Android.Graphics.Drawables;
using System.Threading.Tasks;
using Android.Views;
using Android.Views.InputMethods;
using SlidingMenuSharp;
using System.Collections.Generic;
using Android.Graphics;
using Java.Lang;
 
namespace ZenriRen
{
    public class BaseFragment : Android.Support.V4.App.Fragment
    {
        public BaseFragment(SlidingMenu slideMenu)
        {
            SlidingMenu = slideMenu;
        }

        /// <summary>
        /// The fragment manager recreates a shown fragment through this constructor when the
        /// activity is restored; OnActivityCreated then takes the menu from the host activity.
        /// </summary>
        public BaseFragment()
        {
        }

        /// <summary>
        /// Null until the constructor or OnActivityCreated sets it; MenuToggle_Click depends on it.
        /// </summary>
        protected SlidingMenu SlidingMenu { get; set; }

        /// <summary>
        /// Its limit is in bytes because SizeOf reports each bitmap's ByteCount. With an 8 MB
        /// limit, two 4 MB bitmaps fill it, and adding a third evicts the least recently used.
        /// </summary>
        class APHImageCache : LruCache
        {
            public APHImageCache(int maxSize):base(maxSize)
            {
                
            }

            protected override int SizeOf(Java.Lang.Object key, Java.Lang.Object value)
            {
                return((Bitmap)value).ByteCount; 
            }

            /// <summary>
            /// Runs on eviction and when Put replaces a value, and it recycles the old bitmap, so
            /// nothing may still draw a bitmap once it has left this cache.
            /// </summary>
            protected override void EntryRemoved(bool evicted, Java.Lang.Object key, Java.Lang.Object oldValue, Java.Lang.Object newValue)
            {
                ((Bitmap)oldValue).Recycle();
            }
        }

        /// <summary>
        /// Used below API 12. Every call takes cacheLock because the nested LRUCache's own methods
        /// take no lock. It holds at most 100 entries, counted by number and not by bytes.
        /// </summary>
        class SoftReferenceHashTable<TKey, TValue>
        {
            private object cacheLock = new object();
            private BaseFragment.LRUCache<TKey, TValue> cache = new BaseFragment.LRUCache<TKey, TValue>(100);

            /// <summary>
            /// Replaces an existing value or adds a new one. Either way the key becomes most
            /// recently used, and a 101st key evicts the oldest.
            /// </summary>
            public TValue Put(TKey key, TValue value)
            {
                lock (this.cacheLock)
                {
                    if (cache.ContainsKey(key))
                    {
                
                        cache[key] = value;
                    }
                    else
                    {
                        cache.Add(key, value);
                    }
                    return value;
                }
            }

            /// <summary>
            /// Returns default (null for Bitmap) on a miss; the indexer read also marks the key as
            /// most recently used.
            /// </summary>
            public TValue Get(TKey key)
            {
                lock (this.cacheLock)
                {
                    if (!this.cache.ContainsKey(key))
                        return default(TValue);

                    var ret = this.cache[key];
                    // A stored null counts as a lost entry: it is logged and removed, so the next
                    // Get is a plain miss.
                    if (ret ==  null)
                    {
                        Android.Util.Log.Debug("BrataVel", key.ToString() + " Lost Reference");
                        this.cache.Remove(key);
                        return default(TValue);
                    }
                    else
                    {
                        return ret;
                    }
                }
            }
        }




        private Task DownloadTask { get; set; }
        /// <summary>
        /// Static, so every fragment shares one cache; only one of these two fields is created, and
        /// the OS version in OnActivityCreated decides which.
        /// </summary>
        private static LruCache bratavelImageCache;
        private static SoftReferenceHashTable<string, Bitmap> bratavelImageCacheTable;
  
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // When the fragment manager recreates the fragment through the parameterless
            // constructor, the menu comes from the host if the host is a SlidingFragmentActivity;
            // otherwise it stays null.
            if (SlidingMenu == null)
                SlidingMenu = (Activity as SlidingMenuSharp.App.SlidingFragmentActivity)?.SlidingMenu;
            if (IsHigherVersion())
            {
                // MemoryClass is the app's heap limit in megabytes, and an eighth of it goes to
                // the cache: 64 gives 1024*1024*64/8 = 8,388,608 bytes. The cache is created once,
                // so the first fragment's size holds for the whole process.
                int memClass = ((ActivityManager)Activity.GetSystemService(Context.ActivityService)).MemoryClass;
                int cacheSize = 1024 * 1024 * memClass / 8;
                if (bratavelImageCache == null)
                    bratavelImageCache = new APHImageCache(cacheSize);
            }
            else if (bratavelImageCacheTable == null)
            {
                bratavelImageCacheTable = new SoftReferenceHashTable<string, Bitmap>();
            }
        }

        public void BeginDownloadingImage(ImageView imageview, string imageUrl, string typeofFragment, Activity context, ProgressBar progress, ImageView imgYoutube = null)
        {
            try
            {
                // Picasso's Into must be called on the main thread, so the whole request is posted
                // there; Picasso itself fetches in the background.
                context.RunOnUiThread(() =>
                    {

                        try
                        {

                            // The play-icon overlay shows only for the videos screen, matched
                            // without regard to case on typeofFragment.
                            if (imgYoutube != null)
                                imgYoutube.Visibility = typeofFragment.ToUpper().Equals("VIDEOSFRAGMENT") ? ViewStates.Visible : ViewStates.Gone;

							// The default image shows while loading and on failure, NoFade skips
							// the fade-in, and every image is cropped to a square before it is
							// drawn.
							Picasso.With (context).Load (imageUrl).Error (Resource.Drawable.default_image).Placeholder (Resource.Drawable.default_image).NoFade ().Transform(new Utility.CropSquareTransformation()).Into(imageview);
                        }
                        catch (Java.Lang.Exception ce)
                        {
                            Log.Warn("BrataVel  ERROR : ", " downloaded image Exception  : ---" + ce.Message);
                        }

                    });
            }
            catch (Java.Lang.Exception ce)
            {
                Log.Warn("warning", "downloaded image  : ---" + ce.Message);
            }
        }

        /// <summary>
        /// Exceptions are ignored, so a null SlidingMenu just leaves the menu closed.
        /// </summary>
        protected void MenuToggle_Click(object sender, EventArgs e)
        {
            try
            {
                SlidingMenu.ShowMenu();
            }
            catch
            {

            }
        }


        protected void Language_Click(object sender, EventArgs e)
        {
            try
            {
                var language = AppSettings.GetSelectedLanguage;
                // The version warning is only informational; the language still toggles afterward.
                // It is shown when switching into Telugu. This comparison is case-sensitive, unlike
                // in the screens.
                if (!language.Equals("TELUGU") && Build.VERSION.SdkInt <= BuildVersionCodes.IceCreamSandwichMr1)
                {
                    Utility.ShowMessage(Activity, "Android Version : " + Build.VERSION.Release + " doesn't support Telugu", "VERSION ISSUE !");
                }
                // The English name of the open screen is matched in lowercase, so the screen is
                // rebuilt as the same screen in the new language.
                var textMenuName = Utility.selectedMenuItemEnglishName;

                // Anything other than exactly "TELUGU" counts as English, so the toggle always
                // stores one of the two upper-case values.
                if (language.Equals("TELUGU"))
                    language = "ENGLISH";
                else
                    language = "TELUGU";

                AppSettings.SetSelectedLanguage(language);
                // Several names share a fragment type; for example, politics, movies, reviews,
                // analysis and gossips all become a ListViewFragment. A name not listed leaves
                // fragment null, and then only the menu is rebuilt.
                BaseFragment fragment = null;
                var menu = textMenuName.ToLower();
                if (menu.Equals("horoscope"))
                {
                    fragment = new GridViewFragment(SlidingMenu);
                }
                else if (menu.ToLower().Equals("popular"))
                {
                    fragment = new PopularFragment(SlidingMenu);
                }
                else if (menu.ToLower().Equals("politics"))
                {
                    fragment = new ListViewFragment(SlidingMenu);
                }
                else if (menu.ToLower().Equals("movies"))
                {
                    fragment = new ListViewFragment(SlidingMenu);
                }
                else if (menu.ToLower().Equals("gallery"))
                {
                    fragment = new GridViewFragment(SlidingMenu);
                }
                else if (menu.ToLower().Equals("videos"))
                {
                    fragment = new GridViewFragment(SlidingMenu);
                }
                else if (menu.ToLower().Equals("reviews"))
                {
                    fragment = new ListViewFragment(SlidingMenu);
                }
                else if (menu.ToLower().Equals("analysis"))
                {
                    fragment = new ListViewFragment(SlidingMenu);
                }
                else if (menu.ToLower().Equals("gossips"))
                {
                    fragment = new ListViewFragment(SlidingMenu);
                }
                else if (menu.ToLower().Equals("aboutus"))
                {
                    fragment = new AboutUsFragment(SlidingMenu);
                }
                else if (menu.ToLower().Equals("settings"))
                    fragment = new SettingsFragment(SlidingMenu);
                else if (menu.ToLower().Equals("contactus"))
                    fragment = new ContactUsFragment(SlidingMenu);
                else if (menu.ToLower().Equals("search"))
                    fragment = new SearchFragment(SlidingMenu);
                
                if (fragment != null)
                    SwitchFragment(fragment);

                // The menu is always recreated so its labels follow the new language.
                SwitchMenuFragment(new MenuFragment(SlidingMenu));
                return;
            }
            catch (Java.Lang.Exception ce)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ce, Activity);
            }

        }

        protected void HideSoftKeyboard(Activity activity, EditText editText)
        {
            try
            {
                // The EditText's window token tells the input manager whose keyboard to hide;
                // failures are ignored.
                var manger = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
                manger.HideSoftInputFromWindow(editText.WindowToken, 0);
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Downloads synchronously and returns the body bytes, or null on any error.
        /// </summary>
        static byte[] GetWebImage(string url)
        {
            byte[] data = null;

            try
            {
                var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                using var response = request.GetResponse();
                using var stream = response.GetResponseStream();

                using (var binaryReader = new BinaryReader(stream))
                {
                    // Reads at most 500000 bytes; a shorter body returns only its own length,
                    // because ReadBytes stops at the end of the stream.
                    data = binaryReader.ReadBytes(500000);
                    binaryReader.Close();
                }
                stream.Close();
                response.Close();

            }
            catch
            {
                

            }

            return data;
        }

		/// <summary>
		/// Only a FragmentChangeActivity host can swap the menu; with another host or with no
		/// activity, this does nothing.
		/// </summary>
		void SwitchMenuFragment(MenuFragment fragment){
			try{
				if(Activity== null)
					return;

				var switcher = Activity as FragmentChangeActivity;
				if(switcher != null){
					switcher.SwitchMenuContent(fragment);
				}
			}
			catch(Java.Lang.Exception ce) {
				BrataVelExceptionHandler.Instance.HandleExceptions(ce, Activity);
			}
		}

        void SwitchFragment(BaseFragment fragment)
        {
            try
            {
                if (Activity == null)
                    return;

                var switcher = Activity as FragmentChangeActivity;
                if (switcher != null){
                    switcher.SwitchContent(fragment);
                }
            }
            catch (Java.Lang.Exception ce)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ce, Activity);
            }
        }

        /// <summary>
        /// A dictionary that evicts by recency: lruList orders keys from least to most recently
        /// used, and the indexer moves a key to the end on every get and set. With capacity 2: set
        /// A, set B, read A, then set C evicts B, because A was read after B. TryGetValue and the
        /// enumerators leave the order unchanged.
        /// </summary>
        class LRUCache<TKey, TValue>: IDictionary<TKey, TValue>
        {

			public LRUCache(int capacity) {
				this.sync = new object();
				this.lruList = new IndexedLinkedList<TKey>();
				if (capacity <= 0)
				{
					return;
				}
				this.data = new Dictionary<TKey, TValue>(capacity);
				this.dataAsCollection = this.data;
				this.capacity = capacity;
			}

			private object sync;

			private Dictionary<TKey, TValue> data;

			private IndexedLinkedList<TKey> lruList;

			private ICollection<KeyValuePair<TKey, TValue>> dataAsCollection;

			private int capacity;

           public ICollection<TKey> Keys
            {
                get { return this.data.Keys; }
            }

            public ICollection<TValue> Values
            {
                get { return this.data.Values; }
            }

            public int Count
            {
                get { return this.data.Count; }
            }

            public bool IsReadOnly
            {
                get { return false; }
            }

            public TValue this[TKey key]
            {
                get
                {
                    // A missing key throws KeyNotFoundException from the Dictionary before the
                    // order is touched.
                    var ret = this.data[key];
                    this.lruList.Remove(key);
                    this.lruList.Add(key);
                    return ret;
                }
                set
                {
                    this.data[key] = value;
                    // Removing before adding moves an existing key to the end instead of adding a
                    // second node, so each key keeps one node.
                    this.lruList.Remove(key);
                    this.lruList.Add(key);
                    if (this.data.Count > this.capacity)
                    {
                        // Remove takes the key off both the data and the list.
                        this.Remove(this.lruList.First);
                    }
                }
            }

            /// <summary>
            /// Adds only new keys; unlike the indexer, it leaves an existing value and its recency
            /// unchanged.
            /// </summary>
            public void Add(TKey key, TValue value)
            {
                if (!this.ContainsKey(key))
                {
                    this[key] = value; 
                }
            }

            public bool ContainsKey(TKey key)
            {
                return this.data.ContainsKey(key);
            }

            public bool Remove(TKey key)
            {
                var ret = data.Remove(key);
                lruList.Remove(key);
                return ret;
            }

            public bool TryGetValue(TKey key, out TValue value)
            {
                return data.TryGetValue(key, out value);
            }

            public void Add(KeyValuePair<TKey, TValue> item)
            {
                this.Add(item.Key, item.Value);
            }

            public void Clear()
            {
                this.data.Clear();
                this.lruList.Clear();
            }

            public bool Contains(KeyValuePair<TKey, TValue> item)
            {
                return this.dataAsCollection.Contains(item);
            }


            /// <summary>
            /// Removes up to itemsToReclaim of the oldest entries. With 2, the pre-decrement test
            /// passes for 1 and 0, so two entries go; zero or a negative count removes none.
            /// </summary>
            public void ReclaimLRU(int itemsToReclaim)
            {
                while (--itemsToReclaim >= 0 && this.lruList.First != null)
                {
                    this.Remove(this.lruList.First);
                }
            }        

            public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
            {
                this.dataAsCollection.CopyTo(array, arrayIndex);
            }

            /// <summary>
            /// Matches both key and value through the collection view, and updates the order only
            /// when an entry was actually removed.
            /// </summary>
            public bool Remove(KeyValuePair<TKey, TValue> item)
            {
                var ret = dataAsCollection.Remove(item);
                if (ret)
                {
                    this.lruList.Remove(item.Key);
                }

                return ret;
            }

            public System.Collections.Generic.IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
            {
                return this.dataAsCollection.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this.data.GetEnumerator();
            }
        }



        /// <summary>
        /// The LinkedList keeps order while the index maps each value to its node, so Remove finds
        /// a node without walking the list.
        /// </summary>
        class IndexedLinkedList<T>
        {
            private LinkedList<T> data = new LinkedList<T>();
            private Dictionary<T, LinkedListNode<T>> index = new Dictionary<T, LinkedListNode<T>>();

            public int Count
            {
                get { return this.data.Count; }
            }

            public T First
            {
                get { return this.data.First.Value; }
            }

            /// <summary>
            /// LRUCache removes a key before adding it again, so each value has a single node here.
            /// </summary>
            public void Add(T value)
            {
                this.index[value] = this.data.AddLast(value);
            }

            public void RemoveFirst()
            {
                this.index.Remove(this.data.First.Value);
                this.data.RemoveFirst();
            }

            /// <summary>
            /// Values that are not present are ignored.
            /// </summary>
            public void Remove(T value)
            {
                LinkedListNode<T> node;
                if (this.index.TryGetValue(value, out node))
                {
                    this.data.Remove(node);
                    this.index.Remove(value);
                }
            }

            public void Clear()
            {
                this.data.Clear();
                this.index.Clear();
            }
        }


		/// <summary>
		/// HoneycombMr1 is API level 12; this single test chooses the cache kind here and in both
		/// cache helpers.
		/// </summary>
		bool IsHigherVersion()
		{
			return Build.VERSION.SdkInt >= BuildVersionCodes.HoneycombMr1;
		}

		/// <summary>
		/// Keeps the first bitmap stored for a key, and a later bitmap for the same key is not
		/// stored; errors are logged, not thrown.
		/// </summary>
		void AddBitmapToMemoryCache(string key, Bitmap bitmap)
		{
			try
			{
				if (IsHigherVersion())
				{
					if (GetBitmapFromMemCache(key) == null)
						bratavelImageCache.Put(key, bitmap);
				}
				else
				{
					if (GetBitmapFromMemCache(key) == null)
						bratavelImageCacheTable.Put(key, bitmap);
				}
			}
			catch (System.Exception ex)
			{
                Android.Util.Log.Debug(Utility.BRATAVEL, "Adding Bitmap to APHMemoryCache" + ex.ToString());
			}
		}

		/// <summary>
		/// Returns null on a miss or on any error; the table branch looks the key up twice, and
		/// each lookup takes the lock separately.
		/// </summary>
		Bitmap GetBitmapFromMemCache(string key)
		{
			Bitmap bitmap = null;
			try
			{
				if (IsHigherVersion())
				{
                    bitmap = (Bitmap)bratavelImageCache.Get(key);
				}
				else if (bratavelImageCacheTable.Get(key) != null)
				{
					bitmap = bratavelImageCacheTable.Get(key);
				}
			}catch(System.Exception ex)
			{
                Android.Util.Log.Debug(Utility.BRATAVEL, "Getting Bitmap from APHMemoryCache" + ex.ToString());
			}
			return bitmap;
		}
    }
}
