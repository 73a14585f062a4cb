using Android.OS;
using Android.Support.V4.App;
using Android.Views;

namespace SlidingMenuSharp.App
{
    /// <summary>
    /// A fragment activity whose window holds a SlidingMenu: SetContentView puts the content above and
    /// SetBehindContentView puts the menu behind, and both are found through FindViewById.
    /// </summary>
    public class SlidingFragmentActivity : FragmentActivity
    {
        public SlidingMenu SlidingMenu { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SlidingMenu = new SlidingMenu(this);
            base.SetContentView(SlidingMenu);
        }

        public override void SetContentView(View view)
        {
            SlidingMenu.Content = view;
        }

        public void SetBehindContentView(int layoutResID)
        {
            SlidingMenu.Menu = LayoutInflater.Inflate(layoutResID, null);
        }

        public void Toggle()
        {
            SlidingMenu.Toggle();
        }
    }
}
