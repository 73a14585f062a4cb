/*
 * A flat, mutable record whose properties are all settable and many nullable. It covers content
 * items such as articles, horoscope signs and movie reviews (rating, editor scores, story
 * sections), plus embedded iframe and video links. Utility builds its zodiac lists from it,
 * filling only Title, Id, SubCategory, ContentType and the two image resource ids.
 */
using System;
using System.Collections.Generic;

namespace ZenriRen.Models
{
   public class BrataVelBaseModel
    {
        public long Id { get; set; }
        public string ContentType { get; set; }
        public string Title { get; set; }
        public string Imageurl { get; set; }
        public string DetailImgUrl { get; set; }
        public string PreviewData { get; set; }
        /// <summary>
        /// Nullable, so an item can carry no publish date.
        /// </summary>
        public DateTime? PublishedDate { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
        public string DetailUrl { get; set; }
        public string Tags { get; set; }
        public string Author { get; set; }
        public string LangName { get; set; }
        public string Language { get; set; }
        public int? FromNumber { get; set; }
        public int? ToNumber { get; set; }
        public int? toNumber { get; set; }
        public int? fromNumber { get; set; }
        /// <summary>
        /// Holds Android drawable resource ids rather than URLs; the zodiac lists fill these with
        /// the small and large sign images.
        /// </summary>
        public int HoroscopeImage190x111 { get; set; }
        public int HoroscopeImage415x250 { get; set; }
        public string Iframe { get; set; }
        public string IframeWidth { get; set; }
        public string IFrameheight { get; set; }
        public string EnglishTitle { get; set; }
        public string EnglishDesc { get; set; }
        /// <summary>
        /// Untyped slot that can hold any object alongside the item.
        /// </summary>
        public object Tag { get; set; }
        /// <summary>
        /// Nullable, so a missing rating stays distinct from a rating of zero.
        /// </summary>
        public double? MovieRating { get; set; }
        public long? Count { get; set; }
        public string F1 { get; set; }
        public string F2 { get; set; }
        public string F3 { get; set; }
        public string VideoUrl { get; set; }
        public string Positives { get; set; }
        public string Negetives { get; set; }
        public string BottomLine { get; set; }
        public string Story { get; set; }
        public string StarPerformance { get; set; }
        public string TechinicalTeam { get; set; }
        public string Analysis { get; set; }
        public string CastCrew { get; set; }
        public string SchemaData { get; set; }
        public string OtherLangugeUrl { get; set; }
        public int? EditorActing { get; set; }
        public int? EditorPlot { get; set; }
        public int? EditorDirecting { get; set; }
        public int? EditorCostumes { get; set; }
        public long? MovieReviewId { get; set; }
        /// <summary>
        /// Maps a string key to a list of items of this same type, so one item can nest further
        /// items.
        /// </summary>
        public Dictionary<string, List<BrataVelBaseModel>> AuthorInfo { get; set; }
    }
}
