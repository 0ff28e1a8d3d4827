// Stand-in of the host (Grasshopper), not the host: the canvas, drawn on a bitmap, and its viewport and named views.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel;

namespace Grasshopper.GUI.Canvas
{
    public enum GH_CanvasChannel { Objects }

    public enum GH_ObjectResponse { Ignore, Capture, Release, Handled }

    public enum GH_NamedViewType { center }

    /// <summary>Which part of the canvas shows: screen = canvas x Zoom + (Tx, Ty).</summary>
    public class GH_Viewport
    {
        public Rectangle ScreenPort { get; set; } = new Rectangle(0, 0, 1200, 800);
        public float Zoom { get; set; } = 1f;
        public float Tx { get; set; }
        public float Ty { get; set; }
    }

    public class GH_NamedView
    {
        public GH_NamedView() { }

        public PointF Point { get; set; }
        public float Zoom { get; set; } = 1f;
        public GH_NamedViewType Type { get; set; }

        /// <summary>Moves the canvas viewport at once (no animation): Point to the screen centre at Zoom.</summary>
        public void SetToViewport(GH_Canvas canvas, int ms)
        {
            var viewport = canvas.Viewport;
            viewport.Zoom = Zoom;
            viewport.Tx = viewport.ScreenPort.Width / 2f - Point.X * Zoom;
            viewport.Ty = viewport.ScreenPort.Height / 2f - Point.Y * Zoom;
        }
    }

    public class GH_Canvas
    {
        private GH_Document document;
        private IGH_Attributes captured;

        /// <summary>HOST PART: a canvas showing a new, empty document.</summary>
        public GH_Canvas()
        {
            document = new GH_Document();
        }

        /// <summary>The document shown; on a change its objects get the Unloaded and the new ones the Loaded context.</summary>
        public GH_Document Document
        {
            get => document;
            set
            {
                if (value == document)
                    return;
                foreach (var obj in document?.Objects.ToList() ?? Enumerable.Empty<IGH_DocumentObject>())
                    obj.DocumentContextChanged(document, GH_DocumentContext.Unloaded);
                document = value;
                foreach (var obj in document?.Objects.ToList() ?? Enumerable.Empty<IGH_DocumentObject>())
                    obj.DocumentContextChanged(document, GH_DocumentContext.Loaded);
            }
        }

        public GH_Viewport Viewport { get; } = new GH_Viewport();

        /// <summary>HOST PART: the picture of the last Refresh (ScreenPort sized); a run can save it as PNG.</summary>
        public Bitmap Bitmap { get; private set; }

        /// <summary>The graphics being drawn on during Refresh (canvas coordinates), else null.</summary>
        public Graphics Graphics { get; private set; }

        /// <summary>The canvas point of the last mouse event.</summary>
        public PointF CursorCanvasPosition { get; private set; }

        /// <summary>Lays out and renders every object's attributes on Bitmap.</summary>
        public void Refresh()
        {
            var size = Viewport.ScreenPort.Size;
            if (Bitmap == null || Bitmap.Size != size)
            {
                Bitmap?.Dispose();
                Bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
            }
            using (var graphics = Graphics.FromImage(Bitmap))
            {
                graphics.Clear(Color.FromArgb(212, 208, 200));
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.TranslateTransform(Viewport.Tx, Viewport.Ty);
                graphics.ScaleTransform(Viewport.Zoom, Viewport.Zoom);
                Graphics = graphics;
                try
                {
                    foreach (var attributes in Attributes())
                    {
                        attributes.PerformLayout();
                        attributes.RenderToCanvas(this, GH_CanvasChannel.Objects);
                    }
                }
                finally
                {
                    Graphics = null;
                }
            }
        }

        /// <summary>HOST PART: a mouse button goes down at a canvas point.</summary>
        public GH_ObjectResponse MouseDown(PointF canvasPoint, MouseButtons button) =>
            Route(canvasPoint, button, (a, e) => a.RespondToMouseDown(this, e), true);

        /// <summary>HOST PART: a mouse button comes up at a canvas point.</summary>
        public GH_ObjectResponse MouseUp(PointF canvasPoint, MouseButtons button) =>
            Route(canvasPoint, button, (a, e) => a.RespondToMouseUp(this, e), true);

        /// <summary>HOST PART: the mouse moves to a canvas point.</summary>
        public GH_ObjectResponse MouseMove(PointF canvasPoint, MouseButtons button) =>
            Route(canvasPoint, button, (a, e) => a.RespondToMouseMove(this, e), true);

        private IGH_Attributes[] Attributes() =>
            document?.Objects.Select(o => o.Attributes).Where(a => a != null).ToArray() ?? new IGH_Attributes[0];

        /// <summary>
        /// The attributes that captured the mouse get the event; else those under the point, topmost first, until one
        /// does not ignore it. Capture keeps the events coming to those attributes until they answer Release.
        /// </summary>
        private GH_ObjectResponse Route(PointF point, MouseButtons button, Func<IGH_Attributes, GH_CanvasMouseEvent, GH_ObjectResponse> respond, bool toCaptured)
        {
            CursorCanvasPosition = point;
            var e = new GH_CanvasMouseEvent(point, button);
            if (toCaptured && captured != null)
            {
                var response = respond(captured, e);
                if (response == GH_ObjectResponse.Release)
                    captured = null;
                return response;
            }
            foreach (var attributes in Attributes().Reverse().Where(a => a.Bounds.Contains(point)))
            {
                var response = respond(attributes, e);
                if (response == GH_ObjectResponse.Capture)
                    captured = attributes;
                if (response != GH_ObjectResponse.Ignore)
                    return response;
            }
            return GH_ObjectResponse.Ignore;
        }
    }
}
