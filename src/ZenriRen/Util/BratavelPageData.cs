using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ZenriRen.Models;
using ZenriRen.Services;

namespace ZenriRen.Util
{
    /// <summary>
    /// The list of each section, fetched from the portal and kept in local storage under the page
    /// name and language in upper case (POLITICSENGLISH, HOROSCOPETELUGU ...), so that a section
    /// opens offline and the reader can find the item it shows.
    /// </summary>
    public static class BratavelPageData
    {
        /// <summary>
        /// Returns the section's list. A first load (neither isRefresh nor isLoadMore) returns the
        /// kept list when there is one. Otherwise it needs the network (ConnectivityException
        /// without it) and asks the portal for the page at offset: a load-more page is added to
        /// the kept list and only the new page is returned; any other answer replaces the kept
        /// list. An empty answer throws NoDataAvailabilityException. bothLanguages asks for the
        /// items of every language, kept under the given language's key.
        /// </summary>
        public static List<BrataVelBaseModel> GetData(string pageName, bool isRefresh, string language, int offset = 0, bool isLoadMore = false, bool bothLanguages = false)
        {
            string key = pageName.ToUpper() + language.ToUpper();

            if (!isRefresh && !isLoadMore)
            {
                List<BrataVelBaseModel> kept = ReadKeptList(key);
                if (kept != null && kept.Count > 0)
                {
                    return kept;
                }
            }

            if (!Utility.ISNETWORKAVAILABLE)
            {
                throw new ConnectivityException(ConnectivityException.DefaultMessage);
            }

            // A WebException from an unreachable portal is left to the screens, which report it.
            List<BrataVelBaseModel> page = NetworkAPI.GetPageData(pageName.ToUpper(), bothLanguages ? "ALL" : language.ToUpper(), offset);
            if (page == null || page.Count == 0)
            {
                throw new NoDataAvailabilityException(NoDataAvailabilityException.DefaultMessage);
            }

            if (isLoadMore)
            {
                List<BrataVelBaseModel> kept = ReadKeptList(key) ?? new List<BrataVelBaseModel>();
                // An item the kept list already holds is replaced, so a page asked for twice is
                // not kept twice.
                kept.RemoveAll(m => page.Any(p => p.Id == m.Id && string.Equals(p.Language, m.Language, StringComparison.OrdinalIgnoreCase)));
                kept.AddRange(page);
                Utility.SaveToLocalStorage(key, JsonConvert.SerializeObject(kept));
            }
            else
            {
                Utility.SaveToLocalStorage(key, JsonConvert.SerializeObject(page));
            }

            return page;
        }

        /// <summary>
        /// The list kept under the key, or null when there is none or it cannot be read.
        /// </summary>
        static List<BrataVelBaseModel> ReadKeptList(string key)
        {
            try
            {
                string data = Utility.ReadFromLocalStorage(key);
                if (string.IsNullOrWhiteSpace(data))
                {
                    return null;
                }
                return JsonConvert.DeserializeObject<List<BrataVelBaseModel>>(data);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Warn("BratavelPageData", ex.Message);
                return null;
            }
        }
    }
}
