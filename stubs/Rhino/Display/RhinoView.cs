// Stand-in of the host (Rhino), not the host: the one view. A redraw is a render pass on a new Bitmap:
// Grasshopper previews, then the enabled conduits' channels, the DrawForeground event opening the foreground stage.
using System.Drawing;
using Rhino.UI;

namespace Rhino.Display
{
    public class RhinoView
    {
        private static readonly Size ClientSize = new Size(1000, 700);

        private bool drawing;

        internal RhinoView()
        {
            ActiveViewport = new RhinoViewport("Top", ClientSize);
        }

        public RhinoViewport ActiveViewport { get; }

        public Rectangle ScreenRectangle => new Rectangle(Point.Empty, ClientSize);

        // HOST PART: the picture of the last redraw (null before the first), so a run can save it.
        public Bitmap Bitmap { get; private set; }

        // HOST PART: the pipeline of the last redraw, with the draw calls it recorded.
        public DisplayPipeline LastPipeline { get; private set; }

        public void Redraw()
        {
            // A redraw asked for while drawing is dropped, as the pass under way draws the same.
            if (drawing) return;
            drawing = true;
            try
            {
                var bitmap = new Bitmap(ClientSize.Width, ClientSize.Height);
                using (var g = Graphics.FromImage(bitmap)) g.Clear(Color.FromArgb(190, 190, 190));
                var pipeline = new DisplayPipeline(ActiveViewport, bitmap);
                Bitmap = bitmap;
                LastPipeline = pipeline;
                Grasshopper.Instances.DrawPreviews(pipeline);
                DisplayConduit.DrawChannels(new DrawEventArgs(pipeline));
            }
            finally
            {
                drawing = false;
            }
        }

        // HOST PART: the pointer enters the view at a client point; true when a callback cancelled.
        public bool RaiseMouseEnter(Point clientPoint, MouseButton button = MouseButton.None)
            => MouseCallback.Raise(this, clientPoint, button, MouseCallback.MouseEvent.Enter);

        // HOST PART: the pointer moves to a client point; true when a callback cancelled.
        public bool RaiseMouseMove(Point clientPoint, MouseButton button = MouseButton.None)
            => MouseCallback.Raise(this, clientPoint, button, MouseCallback.MouseEvent.Move);

        // HOST PART: a button goes down at a client point; true when a callback cancelled.
        public bool RaiseMouseDown(Point clientPoint, MouseButton button)
            => MouseCallback.Raise(this, clientPoint, button, MouseCallback.MouseEvent.Down);

        // HOST PART: a double click at a client point; true when a callback cancelled.
        public bool RaiseMouseDoubleClick(Point clientPoint, MouseButton button)
            => MouseCallback.Raise(this, clientPoint, button, MouseCallback.MouseEvent.DoubleClick);
    }
}
