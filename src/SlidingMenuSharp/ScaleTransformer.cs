/*
 * Squeezes the canvas horizontally from its left edge in proportion to how open the menu is.
 */
using Android.Graphics;

namespace SlidingMenuSharp
{
    public class ScaleTransformer : ICanvasTransformer
    {
        public void TransformCanvas(Canvas canvas, float percentOpen)
        {
            canvas.Scale(percentOpen, 1, 0, 0);
        }
    }
}
