/*
 * Hosts a portrait screen with a sliding menu: the main frame shows one content fragment and the
 * behind view shows the menu fragment. OnCreate either restores the content fragment saved under
 * "_content" or starts on a GridViewFragment. It then installs both fragments, sizes the menu
 * offset from the screen's smaller dp dimension, and toggles the menu open about one second later.
 * SwitchContent and SwitchMenuContent swap the fragment in the content or menu frame and slide
 * back to the content. The content field tracks the current content fragment so
 * OnSaveInstanceState can store it, and a touch released outside a focused EditText hides the soft
 * keyboard.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using ZenriRen.Util;
using ZenriRen.Models;
using SlidingMenuSharp.App;
using System.Threading;

namespace ZenriRen.Fragments
{
    [Activity(Label = "BrataVel ", Theme = "@style/ExampleTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class FragmentChangeActivity : SlidingFragmentActivity
    {
        #region FIELDS

        /// <summary>
        /// Fragment currently placed in content_frame. OnCreate and SwitchContent set it, and
        /// OnSaveInstanceState writes it under "_content" so it survives activity recreation.
        /// </summary>
        private Android.Support.V4.App.Fragment content;


        #endregion FIELDS

        #region METHODS

        /// <summary>
        /// This method is central place to call or set menu fragment without creating new instance,
        /// does not shows in back stack
        /// </summary>
        public void SwitchContent(Android.Support.V4.App.Fragment fragment)
        {

            try
            {
                // Recorded before the transaction, so a later OnSaveInstanceState stores this
                // fragment rather than the previous one.
                this.content = fragment;

                // Only a GridViewFragment changes the title here; any other fragment leaves the
                // previous title in place.
                if (fragment is GridViewFragment)
                {
                    SetTitle(Resource.String.Herald_Horoscope);

                }



                // Replace with no AddToBackStack call, so Back does not return to the fragment
                // that was replaced.
                this.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();

                // Slides the menu away with animation so the new content is visible.
                SlidingMenu.ShowContent(true);
            }
            catch (System.Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
            }
        }



        /// <summary>
        /// This method is central place to call or set menu fragment without creating new instance,
        /// does not shows in back stack
        /// </summary>
        public void SwitchMenuContent(MenuFragment fragment)
        {

            try
            {
                // Unlike SwitchContent, this leaves the content field alone, so the menu fragment
                // is never written to the saved instance state.
                this.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.menu_frame, fragment).Commit();

                SlidingMenu.ShowContent(true);
            }
            catch (System.Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
            }

        }




        /// <summary>
        /// Hide Key board when user dispatch touch event outside the EditText
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            bool retVal = false;
            try
            {
                // Focus is captured before the base dispatch because dispatching the touch may
                // move focus elsewhere.
                View view = CurrentFocus;

                // The event always reaches the base dispatch first and its result is returned, so
                // hiding the keyboard never consumes the touch.
                retVal = base.DispatchTouchEvent(ev);

                if (view is EditText)
                {
                    // Focus is read again after dispatch. If focus was cleared, w is null and the
                    // catch below only logs the exception.
                    View w = CurrentFocus;
                    var scrcoords = new int[2];
                    w.GetLocationOnScreen(scrcoords);
                    // Converts raw screen coordinates into w's parent space by subtracting w's
                    // on-screen origin and adding its Left/Top. For example, a view at screen x
                    // 100 with Left 20, touched at RawX 150, gives x = 150 + 20 - 100 = 70, which
                    // is inside when Right exceeds 70.
                    float x = ev.RawX + w.Left - scrcoords[0];
                    float y = ev.RawY + w.Top - scrcoords[1];

                    // The check runs only when the finger lifts, not on down or move events.
                    if (ev.Action == MotionEventActions.Up)
                    {
                        if (x < w.Left || x >= w.Right || y < w.Top || y > w.Bottom)
                        {
                            InputMethodManager imm = (InputMethodManager)GetSystemService(InputMethodService);
                            // NotAlways hides the keyboard unless it was explicitly forced open.
                            imm.HideSoftInputFromWindow(this.CurrentFocus.WindowToken, HideSoftInputFlags.NotAlways);
                        }
                    }
                }
            }
            catch (System.Exception ex) { Android.Util.Log.Debug("BrataVel", ex.Message); }

            // Stays false only when an exception occurred before the base dispatch returned.
            return retVal;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                // RequestWindowFeature must come before SetContentView, or Android throws.
                RequestWindowFeature(WindowFeatures.NoTitle);

                if (savedInstanceState != null)
                {
                    // Restores the fragment stored by OnSaveInstanceState under the same key.
                    content = this.SupportFragmentManager.GetFragment(savedInstanceState, "_content");
                }


                // First launch: resets the shared menu selection to the horoscope item at index 0
                // before building the default screen.
                if (content == null)
                {
                    Utility.selectedMenuItemEnglishName = MenuOptionsEnum.HOROSCOPE.ToString();
                    Util.Constants.MENUSELECTEDINDEX = 0;
                    content = new GridViewFragment(SlidingMenu);
                }


                // The layout that supplies content_frame is set before the transaction that
                // targets that container id.
                SetContentView(Resource.Layout.FrameLayout);

                this.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, content).Commit();

                // set the Behind View
                SetBehindContentView(Resource.Layout.menu_frame);
                // A new MenuFragment is created on every OnCreate, including after recreation;
                // only the content fragment is restored.
                this.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.menu_frame, new MenuFragment(SlidingMenu)).Commit();

                // Smaller screen side in dp, as returned by Utility.GetScreenSize; DeviceType uses
                // the same thresholds below.
                float dp = Utility.GetScreenSize(this);

                // customize the SlidingMenu
                SlidingMenu.ShadowWidthRes = Resource.Dimension.shadow_width;
                SlidingMenu.BehindOffsetRes = Resource.Dimension.slidingmenu_offset;
                SlidingMenu.ShadowDrawableRes = Resource.Drawable.shadow;
                SlidingMenu.FadeDegree = 0.25f;
                SlidingMenu.TouchModeAbove = global::SlidingMenuSharp.TouchMode.Fullscreen;
                SlidingMenu.FadeEnabled = false;
                // A scale of 0 keeps the menu still while the content slides over it.
                SlidingMenu.BehindScrollScale = 0.0f;

                // Overrides the resource offset on large screens. A smaller side above 720 dp gets
                // 550, from 600 to 720 gets 350, and below 600 keeps slidingmenu_offset.
                if (dp > 720)
                {
                    SlidingMenu.BehindOffset = 550;
                }
                else if (dp >= 600)
                {
                    SlidingMenu.BehindOffset = 350;
                }


                // On every OnCreate, waits about a second on a pool thread and then toggles the
                // menu. Toggle is posted back to the UI thread because views may only be changed
                // there.
                ThreadPool.QueueUserWorkItem(state => {

                    Thread.Sleep(1000);

                    RunOnUiThread(() => {
                        Toggle();
                    });
                });



            }
            catch (System.Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            try
            {
            base.OnSaveInstanceState(outState);
            // Stored under the key that OnCreate reads back on recreation.
            SupportFragmentManager.PutFragment(outState, "_content", content);
            }
            catch (System.Exception ex)
            {
                BrataVelExceptionHandler.Instance.HandleExceptions(ex, this);
            }
        }
        #endregion METHODS
    }
}
