/*
 * Declares app-level types: two screen-change delegates that carry plain EventArgs, an enum of
 * menu options, and a Screens enum of size classes named from small phone up to ten-inch tablet.
 */
using System;
using Android;

namespace ZenriRen.Util
{
    public delegate void ScreenChangedEventHandler(object sender, System.EventArgs e);
    public delegate void ScreenChangingEventHandler(object sender, System.EventArgs e);

    public enum MenuOptionsEnum
    {
        HOROSCOPE,
        POPULAR,
        POLITICS,
        MOVIES,
        GALLERY,
        VIDEOS,
        REVIEWS,
        ANALYSIS,
        GOSSIPS,
        SETTINGS,
        ABOUTUS,
        CONTACTUS,
        SEARCH,
        SHOWURLOVE
    }

    public enum Screens
    {
        SMALL_PHONE,
        PHONE,
        TABLET7INCH,
        TABLET10INCH
    }
}
