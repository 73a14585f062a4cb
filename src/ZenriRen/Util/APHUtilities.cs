/*
 * Static helpers for article display: a title-to-hyphenated-token cleaner, a builder that renders
 * one article model into a self-contained HTML page, and push-notification registration. The HTML
 * builder reads the saved background preference, the device screen class, the image-loading
 * setting and the network flag. It then picks English or Telugu styles and either a movie-review
 * layout or a plain body layout. A notification date lives in a static field shared across the
 * process.
 */
using System;

using ZenriRen.Models;

using System.Net;
using Square.Picasso;
using Android.Views;
using Android.Content;
using Android.OS;

using Android.Provider;
using Android.Media;
using Android.Graphics;
using Android.Net;
using Android.Locations;
using Android.Content.PM;
using PushSharp.Client;
using Android.App;

namespace ZenriRen.Util
{
	public static class APHUtilities
	{
		/// <summary>
		/// In memory only; holds default(DateTime) until something assigns it.
		/// </summary>
		static DateTime date;

		public static DateTime NotificationDatetime
		{
			get 
			{
				return date;
			}
			set 
			{
				date = value;
			}
		}

		/// <summary>
		/// Spaces and the listed punctuation become hyphens, e.g. "Hello, World?" becomes
		/// "Hello--World-". Null or empty input yields an empty string.
		/// </summary>
		public static string TrimTitle(string url)
		{
			if (string.IsNullOrEmpty (url)) 
			{
				url = string.Empty;
			}

			url = url.Replace (' ', '-').Replace(" ", "-").Replace (',', '-').Replace('?', '-').Replace(':', '-').Replace('|', '-').Replace('&', '-').Replace('@', '-').Replace('.', '-').Replace('=', '-').Replace('+', '-').Replace('\'', '-').Replace('/', '-').Replace(';', '-').Replace('*', '-').Replace('!', '-').Replace('^', '-').Replace('%', '-').Replace('#', '-').Replace(':', '-').Replace('’', '-').Replace('‘', '-').Replace('-', '-').Trim();		
			// Collapses runs of hyphens, so "Hello--World-" becomes "Hello-World-"; Trim ran
			// earlier and only strips whitespace, so edge hyphens stay.
			url = System.Text.RegularExpressions.Regex.Replace (url, "-{2,}", "-");

			return url;
		}
			
		/// <summary>
		/// Builds the page as one string in order: head with script and styles, title, author and
		/// date, image block, then review sections or the article body. Any exception inside the
		/// try returns a short apology page with the same styles instead.
		/// </summary>
		public static string ConvertToHtml(BrataVelBaseModel item,string language,Activity activity)
		{
			var htmlCode = string.Empty;
			// Fixed 18px for body text and titles in both languages; only the non-review title
			// also carries the device-based size below.
			string webdesigntextsize = "18px";
			var mediaqueries=string.Empty;
			var color = "black";

			// A saved BGBLACK (any case) gives white text; any other value, or none, keeps black.
			var value = Utility.GetUserPreference("backgrouncolor");
			if (value != null) 
			{
				if (value.ToUpper () == "BGBLACK") 
				{
					color = "white";
				}
				else 
				{
					color = "black";
				}
			}



			// SMALL_PHONE and any unlisted class leave mediaqueries empty, producing an empty
			// inline style on the title.
			switch (Utility.DeviceType (activity)) 
			{
			case Screens.PHONE:  
				mediaqueries = "font-size:medium";
				break;
			case Screens.TABLET7INCH:
				mediaqueries = "font-size:large";
				break;

			case Screens.TABLET10INCH:
				mediaqueries = "font-size:large";
				break;
			}			

			string bodyStyle = "<style type='text/css'> ";

			// Any language other than ENGLISH (any case) gets the Telugu stylesheet, whose
			// @font-face loads from the app's asset folder.
			if (language.ToUpper ().Equals ("ENGLISH")) 
			{				
				bodyStyle += "body{color:" + color + ";height:auto;font-size:20px;padding:0px;margin:2px;-webkit-transform: translate3d(0,0,0);}";
				bodyStyle+=".reviewh2 { font-weight: bold; border-bottom: 1px dotted #CCCCCC; border-top: 1px dotted #CCCCCC; font-size: 14px; font-weight: bold; margin: 20px 0px -10px 0px; padding-bottom: 14px; padding-top: 14px; }";

				bodyStyle+=".articleInnerPageContentStyle { text-align:justify !important;padding:5px; font-family: 'Open Sans', sans-serif,Georgia,Arial !important; font-size:" + webdesigntextsize + " !important;}";
				bodyStyle+=".articleInnerPageContentStyle h2 { text-align:justify !important;padding:5px; font-family: 'Open Sans', sans-serif,Georgia,Arial !important; font-size:" + webdesigntextsize + " !important;}";

				bodyStyle+=".articleTitle{ margin-top:4px;color:"+color+";font-family:'Bree Serif',Georgia,Arial;font-weight:bold;font-size: " + webdesigntextsize + ";}";
			} 
			else 
			{
				bodyStyle += "@font-face { font-family: 'TeluguFont'; src: url('file:///android_asset/fonts/mallanna.ttf'); }";
				bodyStyle += "body{color:" + color + ";height:auto;font-size:20px;font-family:Arial; }";
				bodyStyle+=".reviewh2 { font-family: 'TeluguFont'; font-weight: bold; border-bottom: 1px dotted #CCCCCC; border-top: 1px dotted #CCCCCC; font-size: 14px; font-weight: bold; margin: 20px 0px -10px 0px; padding-bottom: 14px; padding-top: 14px; }";

				bodyStyle+=".articleInnerPageContentStyle h2 { text-align:justify !important;padding:5px; font-family: 'TeluguFont' !important; }";
				bodyStyle+=".articleInnerPageContentStyle { text-align:justify !important;padding:5px; font-family: 'TeluguFont'; font-size: " + webdesigntextsize + " !important;color:"+color+"}";

				bodyStyle+=".articleTitle { minheight:30px;color:"+color+";font-family: 'TeluguFont';font-weight:bold;font-size: " + webdesigntextsize + ";}";
			}

			bodyStyle+=".articleInnerPageContentStyle img { width:100% !important;height:auto !important;}";
			bodyStyle+=".articleInnerPageContentStyle iframe { width:100% !important;height:auto !important;}";

			bodyStyle+=".articleAuthorData { color:gray; font-family:Georgia,Arial; font-size: 10px; line-height: 1;}";

			bodyStyle+=".Moviereview-RatingBlock {  display:inline-block; text-align:center; font-size:22px;  font-weight:600;margin-top:15px;  width:98%;}";

			bodyStyle+="#readpageimage{margin-top:3px;width:100% !important;height:auto !important;}";

			// Computed once at build time from the display width in pixels, e.g. a 720-pixel
			// display gives min-height 360px.
			bodyStyle+="#iframeurldata{width: 100%; min-height: "+(activity.Window.WindowManager.DefaultDisplay.Width*0.5)+"px;border:0;}";
			bodyStyle = bodyStyle + "</style>";
			try 
			{
				htmlCode = "<!DOCTYPE html><html style='background-color:#ffff'><head>";
				htmlCode+="<meta http-equiv='Content-Type' content='text/html; charset=UTF-8'/>";
				htmlCode+="<meta name='viewport' content='width=device-width' />";
				htmlCode+="<link href='http://fonts.googleapis.com/css?family=Open+Sans' rel='stylesheet' type='text/css'>";
				htmlCode+="<link href='http://fonts.googleapis.com/css?family=Bree+Serif:400' rel='stylesheet' type='text/css'>";
				htmlCode+="<script>";
				// The script toggles the article image between the 415x250 and 647x450 renditions
				// by rewriting its src and swapping the magnifier icon. imagefailed swaps in a
				// bundled asset if the remote image fails.
				htmlCode+="var isMagnified = false;  function changeImage(){var imgSrc = document.getElementById('readpageimage').src; if(isMagnified == false){ document.getElementById('readpageimage').src=imgSrc.replace('415x250','647x450');document.getElementById('magnifier').src='http://www.newsportal.example/MagnifierZoomInMinus.png'; isMagnified = true; } else { document.getElementById('readpageimage').src=imgSrc.replace('647x450','415x250');document.getElementById('magnifier').src='http://www.newsportal.example/MagnifierZoomInPlus.png'; isMagnified = false; } }"; 
				htmlCode+="function imagefailed(){document.getElementById('readpageimage').src='file:///android_asset/aphdefault415x250.jpg';}"; 
				htmlCode+="</script>";
				htmlCode += bodyStyle;
				htmlCode += "</head>";
				htmlCode += "<body>";
				// Review titles omit the device font-size style; all other titles carry
				// mediaqueries inline.
				if(!string.IsNullOrEmpty(item.SubCategory) && item.SubCategory.ToUpper().Contains("REVIEWS"))
				{
					htmlCode += "<div class='articleTitle'>"+System.Net.WebUtility.HtmlEncode(item.Title)+" </div>";
				}
				else
				{
					htmlCode += "<div class='articleTitle' style='"+mediaqueries+"'>"+System.Net.WebUtility.HtmlEncode(item.Title)+" </div>";
				}			
				htmlCode += "<div style='width:98%;margin-top:10px;' >";
				htmlCode += "   <div class='articleAuthorData'>By : ";
				// Author, title and date are HTML-encoded, so markup in them shows as text.
				htmlCode += "       <span id='authoranchor'>" + System.Net.WebUtility.HtmlEncode(item.Author) + "</span>";
				htmlCode += "       <span style='font-family:arial;font-size: 8px;'>"+System.Net.WebUtility.HtmlEncode(Convert.ToString(item.PublishedDate))+"</span>";
				htmlCode += "   </div>";
				htmlCode += "</div>";
				// Remote image only when loading is on, the URL exists without "default" (any
				// case) and the network flag is set; otherwise a bundled default image without
				// magnifier.
				if(AppSettings.IsImageLoadingTrue() && item.Imageurl !=null && (!item.Imageurl.ToLower().Contains("default")) && Utility.ISNETWORKAVAILABLE)
				{
					htmlCode += "<div style='min-height:195px;position:relative'>"; 
					htmlCode+="<img id='loadingimage' src='http://www.newsportal.example/images/loading.gif' style='position:absolute;width:50px;height:50px;left:40%;top:35%;display:none'/>";
					// Astrology images are a path appended to a fixed image-store base; other
					// categories go through ReplaceUrl for 415x250. Category must be non-null here
					// or the fallback page is returned.
					htmlCode += "<img id='readpageimage' onerror='imagefailed()' style='display:block;' src='" + System.Net.WebUtility.HtmlEncode(item.Category.ToUpper().Equals("ASTROLOGY") ? "http://images.newsportal.example/ImageStore/" + item.Imageurl: Utility.ReplaceUrl(item.Imageurl,"415x250"))+ "' title='" + System.Net.WebUtility.HtmlEncode(item.Title) + "'/>";
					htmlCode += "<img id='magnifier' alt='+' src='http://www.newsportal.example/MagnifierZoomInPlus.png' onclick='changeImage()'  style='width:25px;height:25px;background-color:transparent;position:absolute;right:0px;bottom:4px;'/>";
					htmlCode += " </div>";
				}
				else
				{
					htmlCode += "<div style='min-height:195px;position:relative'>";
					htmlCode += "<img id='readpageimage' style='display:block;' src='file:///android_asset/aphdefault.jpg' title='" + System.Net.WebUtility.HtmlEncode(item.Title) + "'/>";
					htmlCode += " </div>";
				}

				// Review layout: Positives and Negetives get newlines turned into <br />, are
				// HTML-decoded and split on commas, so "Story, Music" gives items "Story" and "
				// Music". Every review text field must be non-null, or the catch returns the
				// fallback page.
				if (item.SubCategory !=null &&item.SubCategory.ToUpper().Contains("REVIEWS")) 
				{
					BrataVelBaseModel reviews = item;
					var advantages = "<style> .liststyle li:before{ content: '\\27a2\\a0';list-style: none !important  } .liststyle li:before { content: '\\2606\\a0';list-style: none !important }</style> <ul class='liststyle' style='list-style-type:disc;margin:0;padding:0;'>";

					var advantageslist = System.Net.WebUtility.HtmlDecode (reviews.Positives.Replace (System.Environment.NewLine, "<br />")).Split (new char[] { ',' });
					foreach (string advantage in advantageslist) 
					{
						advantages = advantages + "<li>" + advantage + "</li>";
					}
					advantages += "</ul>";

					var blockers = "<style> .liststyle li:before{ content: '\\27a2\\a0';list-style: none !important } .liststyle li:before { content: '\\2606\\a0';list-style: none !important }</style> <ul class='liststyle' style='list-style-type:disc;margin:0;padding:0;'>";

					var blockerslist = System.Net.WebUtility.HtmlDecode (reviews.Negetives.Replace (System.Environment.NewLine, "<br />")).Split (new char[] { ',' });
					foreach (string bloker in blockerslist) 
					{
						blockers = blockers + "<li>" + bloker + "</li>";
					}
					blockers += "</ul>";

					// Decoded review fields go in as live markup, unlike the encoded title and
					// author.
					htmlCode += "<div class='articleInnerPageContentStyle'><b>RATING : </b><b style='color:red'>" + System.Net.WebUtility.HtmlDecode(reviews.MovieRating.ToString()) + "</b>/5<br /></br><h2>PROS :</h2>" + advantages + "<br /><br /><h2>CONS :</h2>" + blockers + "<br /><br /><h2>STORY :</h2> </br>" + System.Net.WebUtility.HtmlDecode (reviews.Story.Replace ("\r\n", string.Empty)) + "<br /><br /><h2>STAR PERFORMANCE :</h2></br>" + System.Net.WebUtility.HtmlDecode (reviews.StarPerformance.Replace("\r\n", string.Empty)) + "<br /><br /><h2>TECHNICAL TEAM :</h2></br> " + System.Net.WebUtility.HtmlDecode (reviews.TechinicalTeam.Replace ("\r\n", string.Empty)) + "<br /><br /><h2>ANALYSIS :</h2></br> " + System.Net.WebUtility.HtmlDecode (reviews.Analysis.Replace ("\r\n", string.Empty)) + "<br /><br /><h2>CAST & CREW:</h2> </br>" + System.Net.WebUtility.HtmlDecode (reviews.CastCrew) + " </div>";

					if (!string.IsNullOrEmpty (item.VideoUrl)) 
					{
						htmlCode += "<br/><br/><iframe id='iframeurldata' src='" + System.Net.WebUtility.HtmlEncode("http://" +item.VideoUrl)+ "'></iframe>";
					}
				} 
				else 
				{
					// Body text that looks like markup (contains "</p>", "/>" or "</") is
					// HTML-decoded and inserted. Anything else is treated as plain text with
					// newlines turned into <br />. A null DetailUrl reaches that branch and
					// throws, giving the fallback page.
					if (!string.IsNullOrEmpty (item.DetailUrl) && (item.DetailUrl.Contains ("</p>") || item.DetailUrl.Contains ("/>") || item.DetailUrl.Contains ("</"))) 
					{
						htmlCode += "<div class='articleInnerPageContentStyle'>" + System.Net.WebUtility.HtmlDecode (item.DetailUrl) + " </div>";
					} 
					else 
					{
						htmlCode += "<div class='articleInnerPageContentStyle'>" + item.DetailUrl.Replace (System.Environment.NewLine, "<br />") + " </div>";
					}

					if (!string.IsNullOrEmpty (item.Iframe)) 
					{
						// A value containing "youtube" (any case) is used as the full URL;
						// anything else is treated as a video id and appended to the YouTube embed
						// path.
						htmlCode += "<iframe id='iframeurldata' src='" + System.Net.WebUtility.HtmlEncode(item.Iframe.ToLower ().Contains ("youtube") ?item.Iframe:"http://www.youtube.com/embed/" +item.Iframe ) + "'></iframe>";
					} 
				}
				htmlCode += "<div style='height:100px'></div>";
				htmlCode += "</body>";
				htmlCode += "</html>";

				return htmlCode;
			}
			catch (Exception ex) 
			{
				// Styles were built before the try, so the fallback page still uses them.
				Android.Util.Log.Error ("BrataVel", ex.Message);
				return "<html><head>"+bodyStyle +"</head><body>Sorry For Inconvenience, Plz Try Again</body></html>";
			}
		}

		/// <summary>
		/// Device and manifest checks run before registering with the sender ids from the PushSharp
		/// receiver. A failing check skips registration, and any exception goes to the shared
		/// handler, which shows a dialog on this activity.
		/// </summary>
		public static void NotificationRegister(Activity activity)
		{
			try 
			{
				PushClient.CheckDevice (activity);
				PushClient.CheckManifest (activity);
				PushClient.Register (activity, PushSharp.Client.PushHandlerBroadcastReceiver.SENDER_IDS);				
			}
			catch (Exception ex) 
			{
				BrataVelExceptionHandler.Instance.HandleExceptions (ex, activity);
			}
		}
	}
}
