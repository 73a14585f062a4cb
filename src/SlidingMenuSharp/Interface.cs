/*
 * Declares the sliding menu's shared types: a callback that transforms a canvas by how far the
 * menu is open, delegates for page-scroll events whose argument types come from the support
 * ViewPager, and enums choosing the menu side, the slide style and the touch mode.
 */
using System;
using Android.OS;
using static Android.Support.V4.View.ViewPager;
using Android.Support.V4.View;
using Android.Graphics;

namespace SlidingMenuSharp
{
    public interface ICanvasTransformer
    {
        void TransformCanvas(Canvas canvas, float percentOpen);
    }

    public enum MenuMode
    {
        Left,
        Right,
        LeftRight
    }

    public delegate void PageScrollStateChangedEventHandler(Object sender, PageScrollStateChangedEventArgs e);
    public delegate void PageScrolledEventHandler(Object sender, PageScrolledEventArgs e);
    public delegate void PageSelectedEventHandler(Object sender, PageSelectedEventArgs e);

    public enum SlideStyle
    {
        Window,
        Content
    }

    public enum TouchMode
    {
        Margin,
        Fullscreen,
        None
    }
}
