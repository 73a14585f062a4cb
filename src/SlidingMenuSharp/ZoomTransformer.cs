/*
 * Zooms the canvas about its centre from 75% size when closed to full size when open.
 */
using Android.Graphics;

namespace SlidingMenuSharp
{
    public class ZoomTransformer : ICanvasTransformer
    {
        public void TransformCanvas(Canvas canvas, float percentOpen)
        {
            // Linear from 0.75 at percentOpen 0 to 1.0 at 1; 0.5 gives 0.875.
            float scale = (float)(percentOpen*0.25 + 0.75);
            canvas.Scale(scale, scale, canvas.Width/2f, canvas.Height/2f);
        }
    }
}
