using System;
using Android.Content;
using Android.Views;

namespace ZenriRen.Util
{
    /// <summary>
    /// Shows one child at a time, each a screen as wide as the display. A horizontal fling moves to the next or
    /// previous screen and raises ScreenChanged, so callers can add the next screen as the reader goes.
    /// </summary>
    public class HorizontalPager : ViewGroup, GestureDetector.IOnGestureListener
    {
        private readonly GestureDetector gestureDetector;
        private readonly Display display;

        public HorizontalPager(Context context, Display display) : base(context)
        {
            this.display = display;
            gestureDetector = new GestureDetector(this);
        }

        public event ScreenChangedEventHandler ScreenChanged;

        public int CurrentScreen { get; private set; }

        /// <summary>
        /// Moves to the screen, kept within the screens added so far, and raises ScreenChanged.
        /// </summary>
        public void SetCurrentScreen(int currentScreen, bool animate)
        {
            CurrentScreen = Math.Max(0, Math.Min(currentScreen, ChildCount - 1));
            if (ScreenChanged != null)
            {
                ScreenChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The pager takes every touch on its screens, so a swipe anywhere on them turns the page.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return true;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            return gestureDetector.OnTouchEvent(e);
        }

        public bool OnDown(MotionEvent e)
        {
            return true;
        }

        /// <summary>
        /// A mostly horizontal fling of at least an eighth of the display's width turns one screen: right to left
        /// goes to the next screen, left to right to the previous one.
        /// </summary>
        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            float distance = e2.RawX - e1.RawX;
            if (Math.Abs(velocityX) <= Math.Abs(velocityY) || Math.Abs(distance) < display.Width / 8)
            {
                return false;
            }
            if (distance < 0 && CurrentScreen < ChildCount - 1)
            {
                SetCurrentScreen(CurrentScreen + 1, true);
            }
            else if (distance > 0 && CurrentScreen > 0)
            {
                SetCurrentScreen(CurrentScreen - 1, true);
            }
            return true;
        }

        public void OnLongPress(MotionEvent e)
        {
        }

        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            return false;
        }

        public void OnShowPress(MotionEvent e)
        {
        }

        public bool OnSingleTapUp(MotionEvent e)
        {
            return false;
        }
    }
}
