/*
 * Review data for one movie, extending the shared base model with text sections, video and
 * alternate-language links, optional editor scores and an optional review id.
 */
using System.Collections.Generic;
using ZenriRen.Models;

namespace BrisaRia
{
    public class ReviewModel : BrataVelBaseModel
    {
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
        /// <summary>
        /// Nullable, so a review may carry no editor score for a criterion; callers must check
        /// HasValue before using it.
        /// </summary>
        public int? EditorActing { get; set; }
        public int? EditorPlot { get; set; }
        public int? EditorDirecting { get; set; }
        public int? EditorCostumes { get; set; }
        public long? MovieReviewId { get; set; }

        /// <summary>
        /// Has no access modifier, so it is private and unreachable outside this class.
        /// </summary>
        Dictionary<string, List<BrataVelBaseModel>> AuthorInfo { get; set; }
    }
}
