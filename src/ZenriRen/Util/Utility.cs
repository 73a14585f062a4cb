/*
 * Static helpers shared across the app. They cover a network check, one-line string storage in
 * isolated storage keyed by file name, string preferences in a private SharedPreferences file,
 * alert and progress dialogs, fixed zodiac lists in English and Telugu, screen-size
 * classification, image URL rewriting and a Picasso square-crop transformation. Several static
 * fields hold app-wide state that screens set and read, such as the current language, the selected
 * menu item and one shared progress dialog. Many methods catch exceptions and return a default
 * (false, empty string, null) or only log, so callers often learn of failure only through those
 * defaults.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using ZenriRen.Models;
using ZenriRen.Fragments;
using Newtonsoft.Json;
using Org.Json;
using Square.Picasso;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace ZenriRen.Util
{
    public class Utility
    {
        #region PUBLIC VARIABLE

        public static readonly String BRATAVEL = "BRATAVEL";
        /// <summary>
        /// Only one progress dialog is tracked. Each ShowProgessDialog call replaces this
        /// reference, and DismissProgessDialog acts on whichever was stored last.
        /// </summary>
        static ProgressDialog _progressDialog = null;

        #endregion PUBLIC VARIABLE

        #region PROPERTIES

        /// <summary>
        /// Lowercase language name. If passed to GetHoroScopeData, "english" selects the English
        /// list because that method upper-cases its argument before comparing.
        /// </summary>
        internal static string current_Language = "english";
        /// <summary>
        /// FragmentChangeActivity sets this to the HOROSCOPE menu option's name on first launch.
        /// </summary>
        internal static string selectedMenuItemEnglishName { get; set; }
        internal static bool isOrientation = false;
        public static Task DownloadTask { get; set; }
        #endregion PROPERTIES
        public static bool isImagesLoaded = false;

        /// <summary>
        /// True when there is an active network that is connected or still connecting, so a network
        /// still connecting already counts as available. Any exception while querying yields false.
        /// </summary>
        public static bool ISNETWORKAVAILABLE
        {
            get
            {

                try
                {
                    ConnectivityManager cm = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
                    NetworkInfo ni = cm.ActiveNetworkInfo;
                    // ActiveNetworkInfo is null when there is no default network, which also gives
                    // false.
                    return ni != null && ni.IsConnectedOrConnecting;
                }
                catch
                {
                    return false;
                }
            }
        }

        #region PUBLIC METHODS

        /// <summary>
        /// Stores data as one line in the file named by key and returns true only when the write
        /// finished. A blank key or any I/O error returns false without throwing.
        /// </summary>
        public static bool SaveToLocalStorage(string key, string data)
        {
            bool isSaved = false;

            if (!String.IsNullOrWhiteSpace(key))
            {
                try
                {
                    IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();
                    // The old file is deleted first because FileMode.OpenOrCreate does not
                    // truncate. Without this, shorter new data would leave the tail of older
                    // content behind.
                    if (isoStore.FileExists(key))
                    {
                        isoStore.DeleteFile(key);
                    }
                    using (IsolatedStorageFileStream oStream = new IsolatedStorageFileStream(key, FileMode.OpenOrCreate, isoStore))
                    {
                        using (StreamWriter oWriter = new StreamWriter(oStream))
                        {
                            // WriteLine appends a line terminator, and ReadFromLocalStorage reads
                            // only one line. Data containing a newline therefore comes back as its
                            // first line only.
                            oWriter.WriteLine(data);
                        }
                    }
                    isSaved = true;
                }
                catch (System.Exception)
                {
                }
            }

            return isSaved;
        }

        /// <summary>
        /// Returns the first line of the file named by key. It returns an empty string for a blank
        /// key, a missing file or any error.
        /// </summary>
        public static string ReadFromLocalStorage(string key)
        {
            string data = "";

            if (!String.IsNullOrWhiteSpace(key))
            {
                try
                {
                    IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();

                    if (isoStore.FileExists(key))
                    {
                        using (var m_iStream = new IsolatedStorageFileStream(key, FileMode.Open, isoStore))
                        {
                            using (StreamReader reader = new StreamReader(m_iStream))
                            {
                                // ReadLine returns null for an empty file. A file written by
                                // SaveToLocalStorage always holds at least a terminator, so empty
                                // saved data reads back as an empty string.
                                data = reader.ReadLine();
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }

            return data;
        }

        /// <summary>
        /// Reads from the private "BrataVel" preferences file, the same file SetUserPreference
        /// writes. Returns null when the key is absent or reading fails.
        /// </summary>
        internal static string GetUserPreference(String key)
        {
            try
            {
                ISharedPreferences pref = Application.Context.GetSharedPreferences("BrataVel", FileCreationMode.Private);
                return pref.GetString(key, null);
            }
            catch (System.Exception )
            {
                return null;
            }
        }

        internal static void SetUserPreference(String key, String value)
        {
            try
            {
                 ISharedPreferences pref = Application.Context.GetSharedPreferences("BrataVel", FileCreationMode.Private);
                 // Commit writes synchronously before returning; its success result is ignored,
                 // and failures are only logged.
                 pref.Edit().PutString(key, value).Commit();
            }
            catch (System.Exception ex)
            {
                Log.Debug("BrataVel", ex.Message);
            }
        }

        #endregion PUBLIC METHODS

        #region Dialogs

        /// <summary>
        /// Shows a modal alert that back and outside touches cannot close; the OK handler is empty,
        /// so pressing OK just closes the dialog.
        /// </summary>
        public static void ShowMessage(Activity activity, string message, string title = "BrataVel")
        {
            try
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(activity); ;
                builder.SetIcon(Resource.Drawable.bratavel_small);
                builder.SetTitle(title);
                builder.SetCancelable(false);

                builder.SetPositiveButton("OK", delegate
                {
                });

                builder.SetMessage(message);
                builder.Create();
                builder.Show();
            }
            catch (System.Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, activity);
            }
        }

        /// <summary>
        /// Same alert as ShowMessage, except pressing OK finishes the calling activity.
        /// </summary>
        public static void ShowConnectionErrorMessage(Activity activity, string message, string title = "BrataVel")
        {
            try
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(activity); ;
                builder.SetIcon(Resource.Drawable.bratavel_small);
                builder.SetTitle(title);
                builder.SetCancelable(false);

                builder.SetPositiveButton("OK", delegate
                {
                    // Runs only when OK is pressed; this is the only way the non-cancelable dialog
                    // closes.
                    activity.Finish();
                });

                builder.SetMessage(message);
                builder.Create();
                builder.Show();
            }
            catch (System.Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, activity);
            }
        }
        /// <summary>
        /// Shows an indeterminate, non-cancelable spinner with the argument as its title and a
        /// fixed "Please wait..." body. The dialog stays up until DismissProgessDialog is called.
        /// </summary>
        public static void ShowProgessDialog(Activity activity, string message)
        {
            try
            {
                _progressDialog = new ProgressDialog(activity) { Indeterminate = true };
                _progressDialog.SetIcon(Resource.Drawable.bratavel_small);
                _progressDialog.SetTitle(message);
                _progressDialog.SetCancelable(false);
                _progressDialog.SetCanceledOnTouchOutside(false);
                _progressDialog.SetMessage("Please wait...");
                _progressDialog.Show();
            }
            catch (System.Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, activity);
            }
        }

        /// <summary>
        /// Does nothing if no dialog was ever shown, and any exception from Dismiss is ignored. The
        /// field is not cleared, so later calls dismiss the same stored dialog again.
        /// </summary>
        public static void DismissProgessDialog()
        {
            try
            {
                if (_progressDialog != null) { _progressDialog.Dismiss(); }
            }
            catch
            {
               
            }
        }

        #endregion Dialogs

        #region Methods

        /// <summary>
        /// Builds a new list of the twelve signs on every call, Ids 1 to 12 from ARIES to PISCES.
        /// SubCategory holds each sign's date range, ContentType is "HOROSCOPE", and the two image
        /// fields get drawable ids.
        /// </summary>
        public static List<BrataVelBaseModel> zodiacEnglish()
        {
            try
            {
                List<BrataVelBaseModel> zodiac = new List<BrataVelBaseModel>();
                // Enum.GetName on Category.HOROSCOPE yields the string "HOROSCOPE".
                BrataVelBaseModel aries = new BrataVelBaseModel() { Title = "ARIES", Id = 1, SubCategory = "MARCH 21 - APRIL 19", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Aries190x111, HoroscopeImage415x250 = Resource.Drawable.Aries415x250 };
                BrataVelBaseModel taurus = new BrataVelBaseModel() { Title = "TAURUS", Id = 2, SubCategory = "APRIL 20 - MAY 20", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Taurus190x111, HoroscopeImage415x250 = Resource.Drawable.Taurus415x250 };
                BrataVelBaseModel gemini = new BrataVelBaseModel() { Title = "GEMINI", Id = 3, SubCategory = "MAY 21 - JUNE 20", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Gemini190x111, HoroscopeImage415x250 = Resource.Drawable.Gemini415x250 };
                BrataVelBaseModel cancer = new BrataVelBaseModel() { Title = "CANCER", Id = 4, SubCategory = "JUNE 21 - JULY 22", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Cancer190x111, HoroscopeImage415x250 = Resource.Drawable.Cancer415x250 };
                BrataVelBaseModel leo = new BrataVelBaseModel() { Title = "LEO", Id = 5, SubCategory = "JULY 23 - AUGUST 22", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Leo190x111, HoroscopeImage415x250 = Resource.Drawable.Leo415x250 };
                BrataVelBaseModel virgo = new BrataVelBaseModel() { Title = "VIRGO", Id = 6, SubCategory = "AUGUST 23 - SEPTEMBER 22", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Virgo190x111, HoroscopeImage415x250 = Resource.Drawable.Virgo415x250 };
                BrataVelBaseModel libra = new BrataVelBaseModel() { Title = "LIBRA", Id = 7, SubCategory = "SEPTEMBER 23 - OCTOBER 22", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Libra190x111, HoroscopeImage415x250 = Resource.Drawable.Libra415x250 };
                BrataVelBaseModel scorpio = new BrataVelBaseModel() { Title = "SCORPIO", Id = 8, SubCategory = "OCTOBER 23 - NOVEMBER 21", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Scorpio190x111, HoroscopeImage415x250 = Resource.Drawable.Scorpio415x250 };
                BrataVelBaseModel sagittarius = new BrataVelBaseModel() { Title = "SAGITTARIUS", Id = 9, SubCategory = "NOVEMBER 22 - DECEMBER 21", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Sagittarius190x111, HoroscopeImage415x250 = Resource.Drawable.Sagittarius415x250 };
                BrataVelBaseModel capricon = new BrataVelBaseModel() { Title = "CAPRICON", Id = 10, SubCategory = "DECEMBER 22 - JANUARY 19", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Capricon190x111, HoroscopeImage415x250 = Resource.Drawable.Capricon415x250 };
                BrataVelBaseModel aquarius = new BrataVelBaseModel() { Title = "AQUARIUS", Id = 11, SubCategory = "JANUARY 20 - FEBRUARY 18", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Aquarius190x111, HoroscopeImage415x250 = Resource.Drawable.Aquarius415x250 };
                BrataVelBaseModel pisces = new BrataVelBaseModel() { Title = "PISCES", Id = 12, SubCategory = "FEBRUARY 19 - MARCH 20", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Pisces190x111, HoroscopeImage415x250 = Resource.Drawable.Pisces415x250 };
                zodiac.Add(aries);
                zodiac.Add(taurus);
                zodiac.Add(gemini);
                zodiac.Add(cancer);
                zodiac.Add(leo);
                zodiac.Add(virgo);
                zodiac.Add(libra);
                zodiac.Add(scorpio);
                zodiac.Add(sagittarius);
                zodiac.Add(capricon);
                zodiac.Add(aquarius);
                zodiac.Add(pisces);
                return zodiac;
            }
            catch
            {
                throw;
            }


        }

        /// <summary>
        /// Same Ids, date ranges, ContentType and images as zodiacEnglish in the same order; only
        /// Title differs, in Telugu script. An item's Id therefore identifies the same sign in
        /// either list.
        /// </summary>
        public static List<BrataVelBaseModel> zodiacTelugu()
        {
            try
            {
                List<BrataVelBaseModel> zodiac = new List<BrataVelBaseModel>();
                BrataVelBaseModel aries = new BrataVelBaseModel() { Title = "మేషరాశి", Id = 1, SubCategory = "MARCH 21 - APRIL 19", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Aries190x111, HoroscopeImage415x250 = Resource.Drawable.Aries415x250 };
                BrataVelBaseModel taurus = new BrataVelBaseModel() { Title = "వృషభం", Id = 2, SubCategory = "APRIL 20 - MAY 20", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Taurus190x111, HoroscopeImage415x250 = Resource.Drawable.Taurus415x250 };
                BrataVelBaseModel gemini = new BrataVelBaseModel() { Title = "మిధునరాశి", Id = 3, SubCategory = "MAY 21 - JUNE 20", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Gemini190x111, HoroscopeImage415x250 = Resource.Drawable.Gemini415x250 };
                BrataVelBaseModel cancer = new BrataVelBaseModel() { Title = "కర్కాటకం", Id = 4, SubCategory = "JUNE 21 - JULY 22", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Cancer190x111, HoroscopeImage415x250 = Resource.Drawable.Cancer415x250 };
                BrataVelBaseModel leo = new BrataVelBaseModel() { Title = "సింహరాశి", Id = 5, SubCategory = "JULY 23 - AUGUST 22", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Leo190x111, HoroscopeImage415x250 = Resource.Drawable.Leo415x250 };
                BrataVelBaseModel virgo = new BrataVelBaseModel() { Title = "కన్య", Id = 6, SubCategory = "AUGUST 23 - SEPTEMBER 22", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Virgo190x111, HoroscopeImage415x250 = Resource.Drawable.Virgo415x250 };
                BrataVelBaseModel libra = new BrataVelBaseModel() { Title = "తులారాసి", Id = 7, SubCategory = "SEPTEMBER 23 - OCTOBER 22", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Libra190x111, HoroscopeImage415x250 = Resource.Drawable.Libra415x250 };
                BrataVelBaseModel scorpio = new BrataVelBaseModel() { Title = "వృశ్చికం", Id = 8, SubCategory = "OCTOBER 23 - NOVEMBER 21", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Scorpio190x111, HoroscopeImage415x250 = Resource.Drawable.Scorpio415x250 };
                BrataVelBaseModel sagittarius = new BrataVelBaseModel() { Title = "ధనుస్సు", Id = 9, SubCategory = "NOVEMBER 22 - DECEMBER 21", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Sagittarius190x111, HoroscopeImage415x250 = Resource.Drawable.Sagittarius415x250 };
                BrataVelBaseModel capricon = new BrataVelBaseModel() { Title = "మకర రాశి", Id = 10, SubCategory = "DECEMBER 22 - JANUARY 19", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Capricon190x111, HoroscopeImage415x250 = Resource.Drawable.Capricon415x250 };
                BrataVelBaseModel aquarius = new BrataVelBaseModel() { Title = "కుంభరాశి", Id = 11, SubCategory = "JANUARY 20 - FEBRUARY 18", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Aquarius190x111, HoroscopeImage415x250 = Resource.Drawable.Aquarius415x250 };
                BrataVelBaseModel pisces = new BrataVelBaseModel() { Title = "మీనరాశి", Id = 12, SubCategory = "FEBRUARY 19 - MARCH 20", ContentType = Enum.GetName(typeof(Category), Category.HOROSCOPE), HoroscopeImage190x111 = Resource.Drawable.Pisces190x111, HoroscopeImage415x250 = Resource.Drawable.Pisces415x250 };
                zodiac.Add(aries);
                zodiac.Add(taurus);
                zodiac.Add(gemini);
                zodiac.Add(cancer);
                zodiac.Add(leo);
                zodiac.Add(virgo);
                zodiac.Add(libra);
                zodiac.Add(scorpio);
                zodiac.Add(sagittarius);
                zodiac.Add(capricon);
                zodiac.Add(aquarius);
                zodiac.Add(pisces);
                return zodiac;
            }
            catch
            {
                throw;
            }


        }
        /// <summary>
        /// Any casing of "english" selects the English list, and every other string, including an
        /// empty one, selects the Telugu list. A null lang throws in ToUpper, the exception is
        /// logged, and null is returned.
        /// </summary>
        public static List<BrataVelBaseModel> GetHoroScopeData(string lang)
        {
            List<BrataVelBaseModel> zodiac = null;
            try
            {

                if (lang.ToUpper().Equals("ENGLISH"))
                {
                    zodiac = zodiacEnglish();

                }
                else
                {
                    zodiac = zodiacTelugu();
                }
            }
            catch(System.Exception ex)
            {
                Android.Util.Log.Warn("Utility", ex.Message);
            }
            return zodiac;
        }
        /// <summary>
        /// Keys match the Ids in the zodiac lists, so a sign's Id looks up its name here. The names
        /// are mixed case, while the list titles are upper case.
        /// </summary>
        public static Dictionary<int, string> zodiacItemsEnglish = new Dictionary<int, string>()
        {
            { 1,"Aries"},
            { 2,"Taurus"},
            { 3,"Gemini"},
            { 4,"Cancer"},
            { 5,"Leo" },
            { 6, "Virgo"},
            { 7,"Libra"},
            { 8, "Scorpio"},
            { 9, "Sagittarius"},
            { 10, "Capricon"},
            { 11, "Aquarius"},
            { 12, "Pisces"}
        };
        /// <summary>
        /// Same keys 1 to 12 as zodiacItemsEnglish, holding the same Telugu titles that
        /// zodiacTelugu uses.
        /// </summary>
        public static Dictionary<int, string> zodiacItemsTelugu = new Dictionary<int, string>()
        {
            { 1,"మేషరాశి"},
            { 2,"వృషభం"},
            { 3,"మిధునరాశి"},
            { 4,"కర్కాటకం"},
            { 5,"సింహరాశి" },
            { 6, "కన్య"},
            { 7,"తులారాసి"},
            { 8, "వృశ్చికం"},
            { 9, "ధనుస్సు"},
            { 10, "మకర రాశి"},
            { 11, "కుంభరాశి"},
            { 12, "మీనరాశి"}
        }; public static float GetScreenSize(Activity activity)
        {
            try
            {
                // Returns the smaller screen side in dp (pixels divided by density), so the value
                // does not change with rotation. For example, 1080x1920 px at density 3.0 gives
                // 360 x 640 dp and returns 360.
                DisplayMetrics metrics = new DisplayMetrics();
                activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
                float density = metrics.Density;
                float dpWidth = metrics.WidthPixels / density;
                float dpHeight = metrics.HeightPixels / density;
                float dp = System.Math.Min(dpHeight, dpWidth);
                return dp;
            }
            catch (System.Exception)
            {

                // Exceptions propagate to the caller; OnCreate and DeviceType both catch them.
                throw;
            }
        }

        /// <summary>
        /// For getting device type Tablet or Phone
        /// </summary>
        /// <param name="activity"></param>
        /// <returns></returns>
        public static Screens DeviceType(Activity activity)
        {
            // Defaults to SMALL_PHONE when the smaller side is below 300 dp or measuring fails.
            // Above 720 gives TABLET10INCH, 600 to 720 gives TABLET7INCH, and 300 up to 600 gives
            // PHONE; for example, 360 gives PHONE and 800 gives TABLET10INCH.
            Screens scr = Screens.SMALL_PHONE;
            try
            {
                var dp = GetScreenSize(activity);
                if (dp > 720)
                {
                    scr = Screens.TABLET10INCH;
                }
                else if (dp >= 600)
                {
                    scr = Screens.TABLET7INCH;

                }
                else if (dp >= 300)
                {
                    scr = Screens.PHONE;

                }
            }
            catch (System.Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, activity);
            }
            return scr;
        }
        public static string GetDeviceUniqueId(Context activity)
        {
            // Reads the platform's ANDROID_ID setting. There is no try block, so a null context
            // throws to the caller.
            return Settings.Secure.GetString(activity.ContentResolver, Settings.Secure.AndroidId);
        }

        public static bool isKitKatVersion()
        {

            // True on API level 19 and above.
            return Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat;

        }
        /// <summary>
        /// Rewrites an image path to another size token and returns an empty string for null or
        /// empty input.
        /// </summary>
        public static string ReplaceUrl(string url, string replacewith)
        {
            string imageurl = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(replacewith))
                {
                    return string.Empty;
                }
                if (url.Contains("http://"))
                {
                    return url.Replace("190x111", replacewith);
                }
                // Both branches of the conditional add the same prefix, so "/Default/" in the path
                // does not change the result.
                imageurl += url.Contains("/Default/") ? "http://images.newsportal.example/ImageStore/" : "http://images.newsportal.example/ImageStore/";
                // Only the first token found, checked in the order 415x250, 647x450, 72x72,
                // 300x300, 190x111, is replaced, and every occurrence of it is swapped. For
                // example, "a/b_415x250.jpg" with "190x111" becomes the prefix plus
                // "a/b_190x111.jpg". If no token matches, only the prefix is returned.
                if (url.Contains("415x250"))
                {
                    imageurl += url.Replace("415x250", replacewith);
                }
                else if (url.Contains("647x450"))
                {
                    imageurl += url.Replace("647x450", replacewith);
                }
                else if (url.Contains("72x72"))
                {
                    imageurl += url.Replace("72x72", replacewith);
                }
                else if (url.Contains("300x300"))
                {
                    imageurl += url.Replace("300x300", replacewith);
                }
                else if (url.Contains("190x111"))
                {
                    imageurl += url.Replace("190x111", replacewith);
                }
            }
            catch (System.Exception ex)
            {
                Android.Util.Log.Warn("Utility", ex.Message);
            }
            return imageurl;
        }

        /// <summary>
        /// Sets the size in sp only when DeviceType reports a 7- or 10-inch tablet; phones keep
        /// their current size. DeviceType is measured again for the second check.
        /// </summary>
        public static void SetTeluguFontSizeForTablet(Activity activity , TextView textTop ,float fontsize)
        {
            try
            {
                if (Utility.DeviceType(activity).Equals(Screens.TABLET7INCH))
                {
                    textTop.SetTextSize(ComplexUnitType.Sp, fontsize);
                }
                else if (Utility.DeviceType(activity).Equals(Screens.TABLET10INCH))
                {
                    textTop.SetTextSize(ComplexUnitType.Sp, fontsize);
                }
            }
            catch (System.Exception ex)
            {
                Android.Util.Log.Warn("Utility", ex.Message);
            }
        }

        #endregion Methods

        /// <summary>
        /// Picasso transformation that center-crops to a square whose side is the smaller
        /// dimension. A 400x300 source gives size 300, x = 50, y = 0, keeping the middle 300x300.
        /// </summary>
        public class CropSquareTransformation : Java.Lang.Object, ITransformation
        {
            public Bitmap Transform(Bitmap source)
            {
                Bitmap result = null;
                try
                {
                    int size = System.Math.Min(source.Width, source.Height);


                    int x = (source.Width - size) / 2;
                    int y = (source.Height - size) / 2;

                    result = Bitmap.CreateBitmap(source, x, y, size, size);
                    // Picasso expects the input to be recycled when a new bitmap is returned.
                    // CreateBitmap can hand back the source itself, for example for an
                    // already-square immutable image, and then it must stay alive.
                    if (result != source)
                    {
                        source.Recycle();
                    }
                }
                catch (System.Exception exp)
                {

                    // On failure the error goes to the shared handler with no activity, and null
                    // is returned to Picasso.
                    BrataVelExceptionHandler.Instance.HandleExceptions(exp, null);
                }
                return result;
            }



            public string Key
            {
                // Picasso uses this key to tell transformed results apart in its cache; it is
                // constant, so every instance shares cached crops.
                get { return "square()"; }
            }

        }

        /// <summary>
        /// Implements IValueCallback with an empty OnReceiveValue, so any value delivered to it is
        /// discarded.
        /// </summary>
        public class JavaScriptResult : Java.Lang.Object, IValueCallback
        {
            public void OnReceiveValue(Java.Lang.Object result)
            {
            }
        }



    }
}
