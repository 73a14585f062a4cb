/*
 * Holds one menu entry's data plus three shared static tables built on the same thirteen lowercase
 * category keys: an ordered key list, English display labels and Telugu display labels. A caller
 * can walk Categories for ordering and look each key up in either dictionary to get the label for
 * the current language. All three tables are public, static and mutable, so a change made anywhere
 * is seen app-wide, and a key added to the list but not to both dictionaries will throw
 * KeyNotFoundException on an indexer lookup.
 */
using System.Collections.Generic;

namespace BrisaRia
{
    /// <summary>
    /// Menu entries carry their own id, label, English label and image path, apart from the static
    /// category tables.
    /// </summary>
    public class Menu
    {
        public int Id { get; set; }
        public string MenuItem { get; set; }
        /// <summary>
        /// Kept next to MenuItem so an entry can show a localized label while still being matched
        /// by its English name.
        /// </summary>
        public string MenuItemEnglishName { get; set; }
        public string ImagePath { get; set; }

        /// <summary>
        /// Order here is the only ordering source for categories; both dictionaries hold the same
        /// keys, which are case-sensitive under the default comparer, so "Movies" will not match.
        /// </summary>
        public static List<string> Categories = new List<string> { 
                                                                     "horoscope",
                                                                     "popular",
                                                                     "politics",
                                                                     "movies",
                                                                     "gallery",
                                                                     "videos",
                                                                     "reviews",
                                                                     "analysis",
                                                                     "gossips",
                                                                     "settings",
                                                                     "aboutus",
                                                                     "contactus",
                                                                     "search"
                                                                   };

        /// <summary>
        /// Every value equals its key except aboutus and contactus, which gain a space, for example
        /// "aboutus" gives "about us".
        /// </summary>
        public static Dictionary<string, string> CategoryEnglishNames = new Dictionary<string, string>
                                                                                { 
                                                                                    { "horoscope","horoscope"},
                                                                                    { "popular","popular"},
                                                                                    { "politics","politics"},
                                                                                    { "movies","movies"},
                                                                                    { "gallery","gallery"},
                                                                                    { "videos","videos"},
                                                                                    { "reviews","reviews"},
                                                                                    { "analysis","analysis"},
                                                                                    { "gossips","gossips"},
                                                                                    { "settings","settings"},
                                                                                    { "aboutus","about us"},
                                                                                    { "contactus","contact us"},
                                                                                    { "search","search"}
                                                                                };

        /// <summary>
        /// Same keys as the English table, each mapped to a Telugu label; lookups use the lowercase
        /// key, never the English label.
        /// </summary>
        public static Dictionary<string, string> CategoryTeluguNames = new Dictionary<string, string>
                                                                                { 
                                                                                    { "horoscope","జ్యోతిష్యం"},
                                                                                    { "popular","పాపులర్"},
                                                                                    { "politics","రాజకీయాలు"},
                                                                                    { "movies","సినిమాలు"},
                                                                                    { "gallery","గ్యాలరి"},
                                                                                    { "videos","వీడియోలు"},
                                                                                    { "reviews","రివ్యూస్"},
                                                                                    { "analysis","విశ్లేషణ"},
                                                                                    { "gossips","గాస్సిప్స్"},
                                                                                    { "settings","సెట్టింగ్స్"},
                                                                                    { "aboutus","మా గురించి"},
                                                                                    { "contactus","సంప్రదించండి"},
                                                                                    { "search","శోధన"}
                                                                                };
    }
}
