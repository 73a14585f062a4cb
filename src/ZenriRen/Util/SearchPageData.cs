using System;
using System.Collections.Generic;
using ZenriRen.Models;
using ZenriRen.Services;

namespace ZenriRen.Util
{
    /// <summary>
    /// Search through the portal. The last results are held in memory, where the reader looks up
    /// the item that was tapped.
    /// </summary>
    public static class SearchPageData
    {
        /// <summary>
        /// The results of the last search that found something; empty until then.
        /// </summary>
        public static List<BrataVelBaseModel> GENEDATA = new List<BrataVelBaseModel>();

        /// <summary>
        /// Returns the portal's results for the keyword in the selected language and keeps them
        /// in GENEDATA. No network throws ConnectivityException; no result throws
        /// NoDataAvailabilityException and leaves the earlier results in place.
        /// </summary>
        public static List<BrataVelBaseModel> GetData(string keyword)
        {
            if (!Utility.ISNETWORKAVAILABLE)
            {
                throw new ConnectivityException(ConnectivityException.DefaultMessage);
            }

            List<BrataVelBaseModel> results = NetworkAPI.GetSearchData((keyword ?? string.Empty).Trim(), AppSettings.GetSelectedLanguage.ToUpper());
            if (results == null || results.Count == 0)
            {
                throw new NoDataAvailabilityException("No results found for \"" + keyword + "\"");
            }

            GENEDATA = results;
            return results;
        }
    }
}
