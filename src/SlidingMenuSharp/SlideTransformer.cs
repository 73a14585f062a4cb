/*
 * Slides the canvas up from below as the menu opens, eased by a cubic curve that moves fast first
 * and settles gently.
 */
using Android.Graphics;
using Android.Views.Animations;

using Java.Lang;

namespace SlidingMenuSharp
{
    public class SlideTransformer : ICanvasTransformer
    {
        public void TransformCanvas(Canvas canvas, float percentOpen)
        {
            // At 0 open the canvas is shifted down its full height; at 1 it sits in place.
            canvas.Translate(0, canvas.Height * (1 - Interpolator.GetInterpolation(percentOpen)));
        }

        private static readonly SlideInterpolator Interpolator = new SlideInterpolator();

        public class SlideInterpolator : Object, IInterpolator
        {
            public float GetInterpolation(float t)
            {
                t--;
                // Computes (t-1)^3+1: t=0 gives 0, t=0.5 gives 0.875, t=1 gives 1.
                return t * t * t + 1;
            }
        }
    }
}
