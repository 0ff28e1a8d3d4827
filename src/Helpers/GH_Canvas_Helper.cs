/*
 * Works on the active Grasshopper canvas. One method selects a given set of objects and moves the
 * view to frame them. The other attaches runtime messages to the object found by nickname.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.GUI.Canvas;
using Grasshopper.GUI;
using System.Drawing;

namespace Zalbedex.Helpers {
    public static class GH_Canvas_Helper {
        public static void ZoomToComponents(IEnumerable<IGH_ActiveObject> myComponents, int delay = 1200) {
            GH_Canvas active_canvas = Instances.ActiveCanvas;

            GH_Document document = active_canvas.Document;

            bool anySelected = false;

            // Every object is deselected first, so any earlier selection is cleared; matches are
            // by reference and null entries are skipped.
            foreach (var obj in Instances.ActiveCanvas.Document.Objects) {
                obj.Attributes.Selected = false;

                foreach (IGH_ActiveObject comp in myComponents) {
                    if (comp != null && obj == comp) {
                        obj.Attributes.Selected = true;
                        anySelected = true;
                        break;

                    }

                }

            }

            // With no match the method returns here, leaving everything deselected and the view
            // unchanged.
            if (!anySelected) {
                return;
            }


            System.Drawing.RectangleF pRect = document.BoundingBox(true);

            Point pLocation = new Point {
                X = (int)pRect.Location.X,
                Y = (int)pRect.Location.Y
            };

            var viewPortCenter = new Point {
                X = (int)(pLocation.X + (pRect.Width) / 2),
                Y = (int)(pLocation.Y + (pRect.Height) / 2)
            };

            float wRatio = active_canvas.Viewport.ScreenPort.Width / pRect.Width;

            float hRatio = active_canvas.Viewport.ScreenPort.Height / pRect.Height;

            // The smaller ratio makes both dimensions fit, dividing by 1.5 adds margin, and the
            // result is clamped to 0.2 through 10, e.g. a 1200x600 screen and a 400x200 box give
            // 3, then 2; a zero-width box gives infinity, which is clamped to 10.
            var newZoom = Math.Min(wRatio, hRatio);

            newZoom = newZoom / 1.5f;

            newZoom = Math.Max(0.2f, newZoom);

            newZoom = Math.Min(10f, newZoom);

            GH_NamedView namedView = new GH_NamedView {
                Point = viewPortCenter,
                Zoom = newZoom,
                Type = GH_NamedViewType.center
            };

            namedView.SetToViewport(active_canvas, delay);

            active_canvas.Refresh();
        }

        public static void DisplayRunTimeMsgs(List<string> msg, GH_RuntimeMessageLevel runtimeMessageLevel, string nickname) {
            for (int i = 0; i < msg.Count; i++) {

                // The lookup runs again for every message; an object with this nickname must exist
                // on the active canvas and must be an IGH_ActiveObject.
                Instances.ActiveCanvas.Document.Objects
                    .Where(o => o.NickName == nickname)
                    .Select(o => (IGH_ActiveObject)o)
                    .FirstOrDefault()
                    .AddRuntimeMessage(runtimeMessageLevel, msg[i]);

            }
        }
    }
}
