// The rules the jobs rest on, related cases grouped into one test each.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Graphics;
using Newtonsoft.Json;
using SlidingMenuSharp;
using Xunit;
using ZenriRen.Models;
using ZenriRen.Util;

namespace ZenriRen.Tests
{
    /// <summary>
    /// Joins the "phone" collection, so xUnit builds one PhoneFixture for the run and hands that
    /// same data folder, news server and log to every test here.
    /// </summary>
    [Collection("phone")]
    public class RuleTests
    {
        /// <summary>
        /// Shared across tests, so any test that changes app state calls NewPhone first to begin
        /// from an empty data folder.
        /// </summary>
        readonly PhoneFixture fixture;

        public RuleTests(PhoneFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Android keeps the matrix row by row: scale X, skew X, move X, skew Y, scale Y, move Y,
        /// then the three perspective values. The zoom case is a scale about the centre of the 200
        /// by 100 canvas: (1 − 0.875) × 200 / 2 = 12.5 and (1 − 0.875) × 100 / 2 = 6.25.
        /// </summary>
        [Theory]
        [InlineData(typeof(ScaleTransformer), 0.5f, new float[] { 0.5f, 0, 0, 0, 1, 0, 0, 0, 1 })]
        [InlineData(typeof(SlideTransformer), 0.5f, new float[] { 1, 0, 0, 0, 1, 12.5f, 0, 0, 1 })]
        [InlineData(typeof(ZoomTransformer), 0.5f, new float[] { 0.875f, 0, 12.5f, 0, 0.875f, 6.25f, 0, 0, 1 })]
        public void MenuCanvasTransformersAtAnOpenFraction(Type transformer, float percentOpen, float[] expected)
        {
            // A fresh canvas starts at the identity matrix, so whatever the matrix holds
            // afterwards comes from this one TransformCanvas call.
            var canvas = new Canvas(Bitmap.CreateBitmap(200, 100, Bitmap.Config.Argb8888));
            ((ICanvasTransformer)Activator.CreateInstance(transformer)).TransformCanvas(canvas, percentOpen);
            var values = new float[9];
            canvas.Matrix.GetValues(values);
            Assert.Equal(expected, values);
        }

        /// <summary>
        /// A relative path gets the ImageStore host in front. In "1_415x250_72x72" only the first
        /// size is swapped. A name with no size suffix yields just the host. An empty URL or an
        /// empty size yields an empty string.
        /// </summary>
        [Theory]
        [InlineData("http://cdn.example/a/1_190x111.jpg", "415x250", "http://cdn.example/a/1_415x250.jpg")]
        [InlineData("a/1_415x250_72x72.jpg", "647x450", "http://images.newsportal.example/ImageStore/a/1_647x450_72x72.jpg")]
        [InlineData("a/1_647x450.jpg", "415x250", "http://images.newsportal.example/ImageStore/a/1_415x250.jpg")]
        [InlineData("a/1_72x72.jpg", "415x250", "http://images.newsportal.example/ImageStore/a/1_415x250.jpg")]
        [InlineData("a/1_300x300.jpg", "72x72", "http://images.newsportal.example/ImageStore/a/1_72x72.jpg")]
        [InlineData("a/1_190x111.jpg", "72x72", "http://images.newsportal.example/ImageStore/a/1_72x72.jpg")]
        [InlineData("a/1.jpg", "72x72", "http://images.newsportal.example/ImageStore/")]
        [InlineData("", "72x72", "")]
        [InlineData("a/1_72x72.jpg", "", "")]
        public void ReplaceUrlSwapsTheFirstKnownSizeAndAddsTheImageHost(string url, string size, string expected)
        {
            Assert.Equal(expected, Utility.ReplaceUrl(url, size));
        }

        /// <summary>
        /// Null gives an empty string. A run of punctuation and spaces becomes a single dash, so
        /// text that ends in punctuation ends in a dash.
        /// </summary>
        [Theory]
        [InlineData(null, "")]
        [InlineData("Budget session: next week?", "Budget-session-next-week-")]
        [InlineData("Teachers' recruitment, notified!", "Teachers-recruitment-notified-")]
        public void TrimTitleTurnsPunctuationAndSpacesIntoSingleDashes(string title, string expected)
        {
            Assert.Equal(expected, APHUtilities.TrimTitle(title));
        }

        /// <summary>
        /// Each row sets the two preferences and then looks for one fragment of the page. With
        /// images off, the bundled default asset replaces the resized 415x250 image. BGBLACK turns
        /// the text white. An Iframe id becomes a YouTube embed. MOVIES_REVIEWS adds the review
        /// sections and embeds VideoUrl.
        /// </summary>
        [Theory]
        [InlineData("POLITICS_STATE", null, "true", null, "src='http://images.newsportal.example/ImageStore/politics/1_415x250.jpg'")]
        [InlineData("POLITICS_STATE", null, "false", null, "src='file:///android_asset/aphdefault.jpg'")]
        [InlineData("POLITICS_STATE", null, "true", "BGBLACK", "body{color:white;")]
        [InlineData("POLITICS_STATE", "abc123", "true", null, "<iframe id='iframeurldata' src='http://www.youtube.com/embed/abc123'>")]
        [InlineData("MOVIES_REVIEWS", null, "true", null, "<h2>CAST & CREW:</h2> </br>Cast </div><br/><br/><iframe id='iframeurldata' src='http://www.youtube.com/embed/trailer'>")]
        public void ConvertToHtmlBuildsTheReaderPage(string subCategory, string iframe, string imagesOn, string background, string expected)
        {
            // A launched phone is needed both for the preferences store and for TopActivity, which
            // ConvertToHtml is given.
            var phone = fixture.NewPhone();
            Utility.SetUserPreference("loadimagesenabled", imagesOn);
            Utility.SetUserPreference("backgrouncolor", background);
            var item = new BrataVelBaseModel
            {
                Id = 1, Title = "Title", Author = "Desk", Category = "POLITICS", SubCategory = subCategory,
                Imageurl = "politics/1_190x111.jpg", DetailUrl = "<p>Body</p>", Iframe = iframe,
                MovieRating = 3.5, Positives = "Music", Negetives = "Length", Story = "Story", StarPerformance = "Lead",
                TechinicalTeam = "Camera", Analysis = "Fine", CastCrew = "Cast", VideoUrl = "www.youtube.com/embed/trailer"
            };
            Assert.Contains(expected, APHUtilities.ConvertToHtml(item, "ENGLISH", phone.TopActivity));
        }

        /// <summary>
        /// The shortest side in dp is pixels divided by density: 580/2 = 290 is a small phone,
        /// 600/2 = 300 a phone, 1200/2 = 600 and 1440/2 = 720 seven-inch tablets, and 1200/1.5 =
        /// 800 a ten-inch tablet.
        /// </summary>
        [Theory]
        [InlineData(580, 1000, 2f, Screens.SMALL_PHONE)]
        [InlineData(600, 1000, 2f, Screens.PHONE)]
        [InlineData(1200, 1920, 2f, Screens.TABLET7INCH)]
        [InlineData(1440, 2560, 2f, Screens.TABLET7INCH)]
        [InlineData(1200, 1920, 1.5f, Screens.TABLET10INCH)]
        public void DeviceTypeFollowsTheShortestSideInDp(int width, int height, float density, Screens expected)
        {
            var phone = fixture.NewPhone(width, height, density);
            Assert.Equal(expected, Utility.DeviceType(phone.TopActivity));
        }

        [Fact]
        public void ZodiacListsAndTheirDateRangesOnTheGrid()
        {
            // Ids run from 1 to 12 and index the name arrays directly, so position 0 of those
            // arrays is never read. English titles are upper-cased and Telugu ones are not. Both
            // languages share the same subcategories.
            var english = Utility.GetHoroScopeData("english");
            var telugu = Utility.GetHoroScopeData("TELUGU");
            Assert.Equal(Enumerable.Range(1, 12).Select(id => (long)id), english.Select(m => m.Id));
            Assert.Equal(english.Select(m => Utility.zodiacItemsEnglish[(int)m.Id].ToUpper()), english.Select(m => m.Title));
            Assert.Equal(telugu.Select(m => Utility.zodiacItemsTelugu[(int)m.Id]), telugu.Select(m => m.Title));
            Assert.Equal(english.Select(m => m.SubCategory), telugu.Select(m => m.SubCategory));

            // The first screen of a freshly launched phone is expected to list all twelve signs.
            // Each row's image name is the sign's English name with "190x111" added.
            string screen = fixture.NewPhone().Screen();
            // Sign date ranges in the same order as Ids 1 to 12. Row i corresponds to english[i].
            string[] ranges =
            {
                "MAR 21 - APR 19", "APR 20 - MAY 20", "MAY 21 - JUN 20", "JUN 21 - JUL 22", "JUL 23 - AUG 22", "AUG 23 - SEP 22",
                "SEP 23 - OCT 22", "OCT 23 - NOV 21", "NOV 22 - DEC 21", "DEC 22 - JAN 19", "JAN 20 - FEB 18", "FEB 19 - MAR 20"
            };
            for (int i = 0; i < 12; i++)
                Assert.Contains("row " + i + ": list_item_image ImageView img=" + Utility.zodiacItemsEnglish[i + 1] + "190x111 | subcategorylable ImageView | List_Title TextView \""
                    + english[i].Title + "\" | MainTitle TextView \"[ " + ranges[i] + " ]\"", screen);
        }

        /// <summary>
        /// A longer line is saved first, so a later read of the short data shows it was replaced
        /// and not overlaid. Only the first line comes back. A blank key saves nothing and reads
        /// back empty.
        /// </summary>
        [Theory]
        [InlineData("POLITICSENGLISH", "[{\"Id\":1}]", true, "[{\"Id\":1}]")]
        [InlineData("NOTES", "first line\nsecond line", true, "first line")]
        [InlineData(" ", "kept nowhere", false, "")]
        public void LocalStorageKeepsOneLineUnderAKey(string key, string data, bool saved, string read)
        {
            fixture.NewPhone();
            Utility.SaveToLocalStorage(key, "an earlier and much longer line");
            Assert.Equal(saved, Utility.SaveToLocalStorage(key, data));
            Assert.Equal(read, Utility.ReadFromLocalStorage(key));
        }

        [Fact]
        public void AppSettingsDefaultsOnAFreshPhone()
        {
            // On an empty data folder every setting falls back to its default. Setting an empty
            // language falls back to ENGLISH again.
            fixture.NewPhone();
            Assert.Equal("ENGLISH", AppSettings.GetSelectedLanguage);
            Assert.True(AppSettings.IsSelectedLanguageEnglish());
            Assert.Equal("POLITICS", AppSettings.GetCategory);
            Assert.Equal("loadimagesenabled", AppSettings.GetEnableOrDisableImages);
            Assert.True(AppSettings.IsImageLoadingTrue());
            Assert.Equal("ENABLE", AppSettings.GetEnableOrDisableNotification);
            Assert.True(AppSettings.IsNotificationEnabled());
            Assert.Equal("mallanna", AppSettings.TeluguFont);
            AppSettings.SetSelectedLanguage("");
            Assert.Equal("ENGLISH", AppSettings.GetSelectedLanguage);
        }

        /// <summary>
        /// A push message has four fields split by '^': id, type, subcategory and text. Only the
        /// "article" type with all four fields shows a notification, with its text upper-cased
        /// after "BrataVel / ".
        /// </summary>
        [Theory]
        [InlineData("7^article^POLITICS_STATE^Hello there", "BrataVel / HELLO THERE")]
        [InlineData("81410^gallery^GALLERY_EVENTS^Photos", null)]
        [InlineData("7^article^POLITICS_STATE", null)]
        [InlineData("Plain text without fields", null)]
        public void PushMessageShowsOnlyArticlesWithTheirTextInCapitals(string message, string expected)
        {
            var phone = fixture.NewPhone();
            string screen = phone.Run("push " + message);
            if (expected == null)
                Assert.DoesNotContain("notification ", screen);
            else
                Assert.Matches(@"notification \d+: " + Regex.Escape(expected), screen);
        }

        [Fact]
        public void PushSoundRingsAtMostOnceInFiveSeconds()
        {
            // The first push rings because NotificationDatetime was reset to its default by
            // NewPhone. The second, sent at once, falls inside the five-second window and is
            // silent.
            var phone = fixture.NewPhone();
            Assert.Matches(@"notification \d+: BrataVel / FIRST \(sound\)", phone.Run("push 1^article^x^First"));
            string screen = phone.Run("push 2^article^x^Second");
            Assert.Contains("BrataVel / SECOND", screen);
            Assert.DoesNotContain("(sound)", screen);
            // Moving the stored sound time back six seconds puts it outside the window without the
            // test having to wait.
            APHUtilities.NotificationDatetime = APHUtilities.NotificationDatetime.AddSeconds(-6);
            Assert.Matches(@"notification \d+: BrataVel / THIRD \(sound\)", phone.Run("push 3^article^x^Third"));
        }

        [Fact]
        public void PageDataIsKeptUnderPageAndLanguageAndServedFromThere()
        {
            var phone = fixture.NewPhone();
            // Page and language are upper-cased and joined to form the storage key, so "movies"
            // and "english" are kept under MOVIESENGLISH.
            var movies = BratavelPageData.GetData("movies", false, "english").Select(m => m.Id).ToList();
            Assert.NotEmpty(movies);
            Assert.Equal(movies, Kept("MOVIESENGLISH").Select(m => m.Id));

            // With the last flag set, the server is asked for language=ALL. Items in both
            // languages come back and are kept under the requested language's key.
            var both = BratavelPageData.GetData("analysis", false, "telugu", 0, false, true);
            Assert.Contains(fixture.Log.Lines, line => line == "GET /api/pages/ANALYSIS?language=ALL&offset=0 200");
            Assert.Equal(new[] { "ENGLISH", "TELUGU" }, both.Select(m => m.Language).Distinct().OrderBy(l => l));
            Assert.Equal(both.Count, Kept("ANALYSISTELUGU").Count);

            // With the network off, a kept page is served without any request, which is why the
            // log length stays the same. A forced refresh, or a page that was never kept, throws
            // ConnectivityException.
            phone.NetworkOn = false;
            int asked = fixture.Log.Lines.Length;
            Assert.Equal(movies, BratavelPageData.GetData("MOVIES", false, "ENGLISH").Select(m => m.Id));
            Assert.Equal(asked, fixture.Log.Lines.Length);
            Assert.Throws<ConnectivityException>(() => BratavelPageData.GetData("MOVIES", true, "ENGLISH"));
            Assert.Throws<ConnectivityException>(() => BratavelPageData.GetData("GOSSIPS", false, "ENGLISH"));
        }

        [Fact]
        public void PageDataLoadsMoreOntoTheKeptListUntilThePortalHasNoMore()
        {
            fixture.NewPhone();
            // The first page holds ten items, Ids 1001 to 1010. Loading more from offset 10 with
            // the append flag returns only the new ones, 1011 and 1012.
            Assert.Equal(10, BratavelPageData.GetData("POLITICS", false, "ENGLISH").Count);
            var more = BratavelPageData.GetData("POLITICS", false, "ENGLISH", 10, true);
            Assert.Equal(new long[] { 1011, 1012 }, more.Select(m => m.Id));
            // Repeating the same load-more call leaves the kept list at 1001 to 1012 with no
            // duplicates.
            BratavelPageData.GetData("POLITICS", false, "ENGLISH", 10, true);
            Assert.Equal(Enumerable.Range(1001, 12).Select(id => (long)id), Kept("POLITICSENGLISH").Select(m => m.Id));
            // Offset 12 is past the portal's last item, so the call throws. A refresh then cuts
            // the kept list back to the first ten.
            Assert.Throws<NoDataAvailabilityException>(() => BratavelPageData.GetData("POLITICS", false, "ENGLISH", 12, true));
            Assert.Equal(10, BratavelPageData.GetData("POLITICS", true, "ENGLISH").Count);
            Assert.Equal(10, Kept("POLITICSENGLISH").Count);
        }

        /// <summary>
        /// Reads the raw JSON kept under the key and deserializes it, so tests can compare what was
        /// stored with what was returned.
        /// </summary>
        static List<BrataVelBaseModel> Kept(string key) =>
            JsonConvert.DeserializeObject<List<BrataVelBaseModel>>(Utility.ReadFromLocalStorage(key));
    }
}
