// One short test a job, driven through the device as a person would, reading the screen and the server's log.
using System.IO;
using Android.Support.V4.Widget;
using System.Text.RegularExpressions;
using Xunit;
using ZenriRen.Util;

namespace ZenriRen.Tests
{
    [Collection("phone")]
    public class JobTests
    {
        readonly PhoneFixture fixture;

        public JobTests(PhoneFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void StartShowsTheSignsWithTheMenuOpenAndRegistersTheDevice()
        {
            var phone = fixture.NewPhone();
            string screen = phone.Screen();
            Assert.Contains("== FragmentChangeActivity ==", screen);
            Assert.Contains("SlidingMenu menu open", screen);
            Assert.Contains("gridview GridView 12 rows", screen);
            Assert.Contains("list ListView 14 rows", screen);
            Assert.Equal(1, fixture.Log.Count("REGISTER deviceId=" + phone.AndroidId + " token=APA91"));
            Assert.Equal(1, fixture.Log.Count("REGISTER deviceId=" + phone.AndroidId + " token=" + Utility.GetUserPreference("REGISTERID")));
            // A start while the server is down keeps no token as sent, so the next registration sends it.
            fixture.Server.Stop();
            try { fixture.NewPhone(); Assert.Null(Utility.GetUserPreference("REGISTERID")); }
            finally { fixture.RestartServer(); }
        }

        [Fact]
        public void SideMenuOpensASectionAndMarksItsRow()
        {
            var phone = fixture.NewPhone();
            string screen = phone.Run("item list 3");
            Assert.Contains("SlidingMenu menu closed", screen);
            Assert.Contains("title_text TextView \"movies\"", screen);
            screen = phone.Run("tap activitytitle_layout");
            Assert.Contains("SlidingMenu menu open", screen);
            Assert.Contains("row 3: slideIndicator View bg=#FF0000 | black_left_side ImageView img=Redside_Icon | heading ImageView img=Movies_Text_Header", screen);
            Assert.Contains("row 0: slideIndicator View bg=#FFFFFF | black_left_side ImageView img=Blackside_Icon | heading ImageView img=Horoscope_Text ", screen);
        }

        [Fact]
        public void LanguageSwitchRelabelsTheMenuAndTheSection()
        {
            var phone = fixture.NewPhone();
            string screen = phone.Run("tap language_telugu");
            Assert.Contains("heading TextView \"జ్యోతిష్యం\"", screen);
            Assert.Contains("List_Title TextView \"మేషరాశి\"", screen);
            Assert.Contains("menu_item_txt TextView \"సెట్టింగ్స్\"", phone.Run("tap menulay"));
            screen = phone.Run("tap language_english");
            Assert.Contains("heading TextView \"horoscope\"", screen);
            Assert.Contains("menu_item_txt TextView \"settings\"", phone.Run("tap menulay"));
        }

        [Fact]
        public void HoroscopeReaderSwipesAndTogglesLanguage()
        {
            var phone = fixture.NewPhone();
            string screen = phone.Run("item gridview 0");
            Assert.Contains("page: ARIES By : Astro Desk A calm week for work", screen);
            Assert.Contains("page: TAURUS By : Astro Desk", phone.Run("swipe left"));
            Assert.Contains("page: వృషభం", phone.Run("tap language"));
            Assert.Contains("page: మేషరాశి", phone.Run("swipe right"));
            Assert.Contains("page: ARIES", phone.Run("tap language"));
            Assert.Contains("== FragmentChangeActivity ==", phone.Run("back"));
        }

        [Fact]
        public void NewsSectionRefreshesLoadsMoreAndReachesTheEnd()
        {
            var phone = fixture.NewPhone();
            const string firstPage = "GET /api/pages/POLITICS?language=ENGLISH&offset=0 200";
            Assert.Contains("politics_list ListView 10 rows", phone.Run("item list 2"));
            int asked = fixture.Log.Count(firstPage);
            Assert.Contains("politics_list ListView 10 rows", phone.Run("refresh list_swiperefresh_layout"));
            Assert.Equal(asked + 1, fixture.Log.Count(firstPage));
            fixture.Server.Stop();
            try { Assert.DoesNotContain("NO DATA AVAILABLE", phone.Run("scroll politics_list")); }
            finally { fixture.RestartServer(); }
            Assert.Contains("politics_list ListView 12 rows", phone.Run("scroll politics_list"));
            string screen = phone.Run("scroll politics_list");
            Assert.Contains("politics_list ListView 12 rows", screen);
            Assert.Contains("dialog: BrataVel - No data available [OK]", screen);
        }

        [Fact]
        public void ArticleReaderSwipesZoomsDarkensAndShares()
        {
            var phone = fixture.NewPhone();
            phone.Run("item list 2");
            Assert.Contains("page: Assembly passes the new water bill", phone.Run("item politics_list 0"));
            Assert.Contains("page: Budget session to open next week", phone.Run("swipe left"));
            Assert.Contains("vlarge Button \"A++\" tag=VERYLARGE", phone.Run("tap linear_font"));
            Assert.Contains("zoom=180", phone.Run("tap vlarge"));
            phone.Run("back");
            Assert.Contains("ArticleWebView bg=#000000", phone.Run("tap linear_brightness"));
            Assert.Contains("intent: share chooser \"Share\": text=http://www.bratavel.example/politics/viewarticle/1002/Budget-session-to-open-next-week",
                phone.Run("tap linear_layshare"));
        }

        [Fact]
        public void ReviewPageShowsTheRatingAndItsParts()
        {
            var phone = fixture.NewPhone();
            phone.Run("item list 6");
            string screen = phone.Run("item politics_list 0");
            Assert.Contains("page: River Song review By : Review Desk", screen);
            Assert.Contains("RATING : 3.5 /5 PROS : Lead performances", screen);
            Assert.Contains("STORY : A boatman on the Godavari", screen);
        }

        [Fact]
        public void PopularListsMostViewedAndThePicksStripMovesWithSwipe()
        {
            var phone = fixture.NewPhone();
            string screen = phone.Run("item list 1");
            Assert.Contains("listview ListView 5 rows", screen);
            Assert.Contains("HorizontalPager screen 1 of 2", screen);
            Assert.Contains("txtmini TextView \"What the water bill means for farmers\"", screen);
            screen = phone.Run("swipe left");
            Assert.Contains("HorizontalPager screen 2 of 3", screen);
            Assert.Contains("txtmini TextView \"Bathukamma celebrations\"", screen);
            Assert.Contains("page: What the water bill means for farmers", phone.Run("tap izigPageView"));
            phone.Run("back");
            Assert.Contains("page: Cabinet expansion this weekend", phone.Run("item listview 0"));
            phone.Run("back");
            Assert.Contains("intent: browser http://www.youtube.com/watch?v=M7lc1UVf-VE", phone.Run("item listview 2"));
            Assert.Contains("HorizontalPager screen 1 of 2", phone.Run("refresh refreshLayout"));
            phone.Run("network off");
            Assert.Contains("dialog: CONNECTION ISSUE!", phone.Run("refresh refreshLayout"));
            Assert.False(phone.TopActivity.FindViewById<SwipeRefreshLayout>(Resource.Id.refreshLayout).Refreshing);
        }

        [Fact]
        public void GalleryViewerSwipesSavesAndShares()
        {
            var phone = fixture.NewPhone();
            Assert.Contains("totaldata TextView \"5 photos\"", phone.Run("item list 4"));
            phone.Run("network off");
            Assert.Contains("dialog: CONNECTION ISSUE!", phone.Run("tap refreshLay"));
            phone.Run("press OK");
            phone.Run("network on");
            int asked = fixture.Log.Count("GET /api/pages/GALLERY?language=ENGLISH&offset=0 200");
            phone.Run("tap refreshLay");
            Assert.Equal(asked + 1, fixture.Log.Count("GET /api/pages/GALLERY?language=ENGLISH&offset=0 200"));
            Assert.Contains("item_count_gallery_TextView TextView \"1 of 5 photos\"", phone.Run("item gridview 0"));
            Assert.Contains("item_count_gallery_TextView TextView \"2 of 5 photos\"", phone.Run("swipe left"));
            Assert.Contains("dialog: Save Image - Image Saved to Gallery [OK]", phone.Run("tap save_layout"));
            Assert.True(File.Exists(Path.Combine(phone.DataFolder, "Pictures", "Hyderabad book fair opens.jpg")));
            phone.Run("press OK");
            Assert.Contains("intent: share chooser \"Share\": text=http://www.gallery.example/Gallery/ViewGalleryPage/81410/Hyderabad-book-fair-opens/2",
                phone.Run("tap share_layout"));
            phone.Run("back");
            phone.Run("tap menulay");
            phone.Run("tap language_telugu");
            phone.Run("network off");
            Assert.Contains("dialog: CONNECTION ISSUE! - Check your wifi or cellular data connection and retry [OK]", phone.Run("item gridview 0"));
            Assert.Contains("== FragmentChangeActivity ==", phone.Run("press OK"));
        }

        [Fact]
        public void VideoOpensTheWatchPageInTheBrowser()
        {
            var phone = fixture.NewPhone();
            phone.Run("item list 5");
            string screen = phone.Run("item gridview 0");
            Assert.Contains("intent: browser http://www.youtube.com/watch?v=M7lc1UVf-VE", screen);
            Assert.Contains("== FragmentChangeActivity ==", screen);
            fixture.Server.Stop();
            try { Assert.DoesNotContain("NO DATA AVAILABLE", phone.Run("scroll gridview")); }
            finally { fixture.RestartServer(); }
            Assert.Contains("gridview GridView 11 rows", phone.Run("scroll gridview"));
        }

        [Fact]
        public void SearchListsResultsAndRefusesAnEmptyKeyword()
        {
            var phone = fixture.NewPhone();
            phone.Run("item list 12");
            Assert.Contains("dialog: BrataVel - Search Keyword Can't be Empty ! [OK]", phone.Run("enter txtSearch"));
            phone.Run("press OK");
            phone.Run("type txtSearch hyderabad");
            string screen = phone.Run("enter txtSearch");
            Assert.Contains("listview ListView 5 rows", screen);
            Assert.Contains("List_Title TextView \"Assembly passes the new water bill\"", screen);
            phone.Run("type txtSearch bonalu");
            phone.Run("enter txtSearch");
            Assert.Contains("intent: browser http://www.youtube.com/watch?v=vid5011", phone.Run("item listview 0"));
        }

        [Fact]
        public void SettingsImagesOffShowsPlaceholders()
        {
            var phone = fixture.NewPhone();
            phone.Run("item list 9");
            Assert.Contains("switchLoadImage ToggleButton tag=LOADIMAGE off", phone.Run("tap switchLoadImage"));
            phone.Run("tap settingsmenuToggle");
            string screen = phone.Run("item list 2");
            Assert.Contains("row 0: list_item_image ImageView img=nonews72 | List_Title TextView \"Assembly passes the new water bill\"", screen);
            Assert.DoesNotContain("bitmap=", screen);
        }

        [Fact]
        public void SettingsNotificationsOffAndOnReachTheServer()
        {
            var phone = fixture.NewPhone();
            string id = phone.AndroidId;
            phone.Run("item list 9");
            Assert.Contains("toast: Notification Service has been Disabled", phone.Run("tap notificationSwitch"));
            Assert.Equal(1, fixture.Log.Count("UNREGISTER deviceId=" + id));
            Assert.Contains("toast: Notification Service has been Enabled", phone.Run("tap notificationSwitch"));
            Assert.Equal(2, fixture.Log.Count("REGISTER deviceId=" + id + " token=APA91"));
        }

        [Fact]
        public void AboutUsShowsTheTextSharesAndOpensThePrivacyPolicy()
        {
            var phone = fixture.NewPhone();
            string screen = phone.Run("item list 10");
            Assert.Contains("txtHeader TextView \"about us\"", screen);
            Assert.Contains("page: www.newsportal.example is New Generation Online Media", screen);
            Assert.Contains("intent: share chooser \"Share With Us..\":", phone.Run("tap bttnshare"));
            Assert.Contains("intent: browser http://www.newsportal.example/info/privacypolicy", phone.Run("tap txtPrivacy"));
        }

        [Fact]
        public void ContactUsCallsMailsAndOpensTheSocialPages()
        {
            var phone = fixture.NewPhone();
            Assert.Contains("txtHeader TextView \"contact us\"", phone.Run("item list 11"));
            Assert.Contains("intent: dialer tel:01234567890", phone.Run("tap txtPhone"));
            Assert.Contains("intent: mail email=info@newsportal.example", phone.Run("tap txtEmailId"));
            Assert.Contains("intent: browser http://www.fb.com/newsportal", phone.Run("tap fbtxtbratavelfb"));
        }

        [Fact]
        public void PushNotificationOpensItsArticleAndBackGoesToTheMainScreen()
        {
            var phone = fixture.NewPhone();
            phone.Run("item list 2");
            string screen = phone.Run("push 1005^article^POLITICS_STATE^Cabinet expansion");
            var notification = Regex.Match(screen, @"notification (\d+): BrataVel / CABINET EXPANSION");
            Assert.True(notification.Success, screen);
            Assert.Contains("page: Cabinet expansion this weekend By : Political Bureau", phone.Run("open " + notification.Groups[1].Value));
            Assert.Contains("intent: share chooser \"Share\": text=http://www.bratavel.example/politics/viewarticle/1005/Cabinet-expansion-this-weekend",
                phone.Run("tap linear_layshare"));
            phone.Run("tap linear_brightness");
            Assert.Contains("ArticleWebView bg=#FFFFFF", phone.Run("tap linear_brightness"));
            screen = phone.Run("back");
            Assert.Contains("== FragmentChangeActivity ==", screen);
            Assert.Contains("heading TextView \"horoscope\"", screen);
        }

        [Fact]
        public void OfflineKeepsALoadedSectionAndReportsANeverLoadedOne()
        {
            var phone = fixture.NewPhone();
            phone.Run("item list 2");
            phone.Run("network off");
            phone.Run("tap activitytitle_layout");
            Assert.Contains("politics_list ListView 10 rows", phone.Run("item list 2"));
            phone.Run("tap activitytitle_layout");
            string screen = phone.Run("item list 3");
            Assert.Contains("dialog: CONNECTION ISSUE! - Check your wifi or cellular data connection and retry [OK]", screen);
            Assert.Contains("SlidingMenu menu open", screen);
        }

        [Fact]
        public void ServerDownOffersToMailAReport()
        {
            var phone = fixture.NewPhone();
            fixture.Server.Stop();
            try
            {
                string screen = phone.Run("item list 7");
                Assert.Contains("dialog: Server Issue! - Unable to Connect to Server, Send a Mail to Developer ? [SEND] [CANCEL]", screen);
                screen = phone.Run("press SEND");
                Assert.Contains("intent: mail email=bugs@appmaker.example subject=BugReport text=Android Version:", screen);
            }
            finally
            {
                fixture.RestartServer();
            }
        }
    }
}
