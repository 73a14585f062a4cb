/*
 * Numeric codes for content categories and content languages, with NONE = 0 as each enum's default
 * value; Utility stores Category.HOROSCOPE's name as a ContentType string.
 */
namespace ZenriRen.Util
{
    public enum Category
    {
        NONE = 0,
        HOROSCOPE = 1,
        POPULAR = 2,
        REVIEWS = 3,
        EDITORPICKS = 4,
        MOSTVIEWED = 5,
        ANALYSIS = 6,
        GOSSIPS = 7,
        POLITICS = 8,
        MOVIES = 9,
        GALLERY = 10,
        VIDEOS = 11
    }
    public enum Language
    {
        NONE = 0,
        ENGLISH = 1,
        TELUGU = 2,
        NEUTRAL = 3
    }
}
