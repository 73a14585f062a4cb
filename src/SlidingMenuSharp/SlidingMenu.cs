using Android.Content;
using Android.Views;
using Android.Widget;

namespace SlidingMenuSharp
{
    /// <summary>
    /// Holds the content above and the menu behind it. Showing the menu slides the content aside and makes the
    /// menu visible; showing the content hides the menu again.
    /// </summary>
    public class SlidingMenu : ViewGroup
    {
        private readonly FrameLayout viewAbove;
        private readonly FrameLayout viewBehind;

        public SlidingMenu(Context context) : base(context)
        {
            // The content comes first, so a lookup by id finds the content's views before the menu's.
            viewAbove = new FrameLayout(context);
            viewBehind = new FrameLayout(context) { Visibility = ViewStates.Invisible };
            AddView(viewAbove);
            AddView(viewBehind);
        }

        public View Content
        {
            get { return viewAbove.GetChildAt(0); }
            set
            {
                viewAbove.RemoveAllViews();
                viewAbove.AddView(value);
            }
        }

        public View Menu
        {
            get { return viewBehind.GetChildAt(0); }
            set
            {
                viewBehind.RemoveAllViews();
                viewBehind.AddView(value);
            }
        }

        public bool IsMenuShowing { get; private set; }

        public int ShadowWidth { get; set; }

        public int ShadowWidthRes
        {
            set { ShadowWidth = Context.Resources.GetDimensionPixelSize(value); }
        }

        public int BehindOffset { get; set; }

        public int BehindOffsetRes
        {
            set { BehindOffset = Context.Resources.GetDimensionPixelSize(value); }
        }

        public int ShadowDrawableRes { get; set; }

        public float FadeDegree { get; set; }

        public bool FadeEnabled { get; set; }

        public float BehindScrollScale { get; set; }

        public TouchMode TouchModeAbove { get; set; }

        public void Toggle()
        {
            if (IsMenuShowing)
            {
                ShowContent();
            }
            else
            {
                ShowMenu();
            }
        }

        public void ShowMenu(bool animate = true)
        {
            IsMenuShowing = true;
            viewBehind.Visibility = ViewStates.Visible;
        }

        public void ShowContent(bool animate = true)
        {
            IsMenuShowing = false;
            viewBehind.Visibility = ViewStates.Invisible;
        }
    }
}
