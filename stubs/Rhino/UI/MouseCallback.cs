// Stand-in of the host (Rhino), not the host: a hook on the view's mouse events while enabled.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Rhino.Display;

namespace Rhino.UI
{
    public abstract class MouseCallback
    {
        /// <summary>
        /// The stub raises only enter, move, down and double-click. RhinoCommon's MouseCallback
        /// also has handlers such as OnMouseUp and OnMouseLeave, which this stub does not have.
        /// </summary>
        internal enum MouseEvent
        {
            Enter,
            Move,
            Down,
            DoubleClick
        }

        /// <summary>The enabled callbacks, in the order they were enabled; the view calls them.</summary>
        internal static readonly List<MouseCallback> EnabledCallbacks = new List<MouseCallback>();

        public bool Enabled
        {
            get => EnabledCallbacks.Contains(this);
            set
            {
                if (value == Enabled) return;
                if (value) EnabledCallbacks.Add(this);
                else EnabledCallbacks.Remove(this);
            }
        }

        protected virtual void OnMouseEnter(MouseCallbackEventArgs e)
        {
        }

        protected virtual void OnMouseMove(MouseCallbackEventArgs e)
        {
        }

        protected virtual void OnMouseDown(MouseCallbackEventArgs e)
        {
        }

        protected virtual void OnMouseDoubleClick(MouseCallbackEventArgs e)
        {
        }

        /// <summary>Calls every enabled callback with its own event args; true when any cancelled.</summary>
        internal static bool Raise(RhinoView view, Point viewportPoint, MouseButton button, MouseEvent mouseEvent)
        {
            var cancelled = false;
            foreach (var callback in EnabledCallbacks.ToArray())
            {
                if (!callback.Enabled) continue;
                var e = new MouseCallbackEventArgs(view, viewportPoint, button);
                switch (mouseEvent)
                {
                    case MouseEvent.Enter:
                        callback.OnMouseEnter(e);
                        break;
                    case MouseEvent.Move:
                        callback.OnMouseMove(e);
                        break;
                    case MouseEvent.Down:
                        callback.OnMouseDown(e);
                        break;
                    case MouseEvent.DoubleClick:
                        callback.OnMouseDoubleClick(e);
                        break;
                }
                cancelled |= e.Cancel;
            }
            return cancelled;
        }

        internal static void DisableAll()
        {
            EnabledCallbacks.Clear();
        }
    }

    public class MouseCallbackEventArgs : CancelEventArgs
    {
        internal MouseCallbackEventArgs(RhinoView view, Point viewportPoint, MouseButton button)
        {
            View = view;
            ViewportPoint = viewportPoint;
            MouseButton = button;
        }

        public RhinoView View { get; }
        public Point ViewportPoint { get; }
        public MouseButton MouseButton { get; }
    }

    public enum MouseButton
    {
        None,
        Left,
        Right
    }
}
