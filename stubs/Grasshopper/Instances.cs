// Stand-in of the host (Grasshopper), not the host: the application-wide instances.
using System.Linq;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Rhino.Display;

namespace Grasshopper
{
    public static class Instances
    {
        private static GH_Canvas activeCanvas;

        /// <summary>The canvas (with its document); one with a new document is made on first use. Settable (HOST PART).</summary>
        public static GH_Canvas ActiveCanvas
        {
            get => activeCanvas ?? (activeCanvas = new GH_Canvas());
            set => activeCanvas = value;
        }

        public static GH_ComponentServer ComponentServer { get; } = new GH_ComponentServer();

        /// <summary>
        /// The preview part of a Rhino view redraw: every preview object of the active document that is shown and
        /// preview-capable draws its meshes, then its wires.
        /// </summary>
        internal static void DrawPreviews(DisplayPipeline pipeline)
        {
            var document = activeCanvas?.Document;
            if (document == null)
                return;
            var args = new GH_PreviewArgs(pipeline, document);
            foreach (var obj in document.Objects.ToList())
            {
                if (obj is IGH_PreviewObject preview && !preview.Hidden && preview.IsPreviewCapable)
                {
                    preview.DrawViewportMeshes(args);
                    preview.DrawViewportWires(args);
                }
            }
        }
    }
}
