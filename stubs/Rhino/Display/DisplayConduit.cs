// Stand-in of the host (Rhino), not the host: a conduit draws in the view's channels while enabled.
using System.Collections.Generic;

namespace Rhino.Display
{
    public abstract class DisplayConduit
    {
        /// <summary>The enabled conduits, in the order they were enabled; a redraw runs them.</summary>
        internal static readonly List<DisplayConduit> EnabledConduits = new List<DisplayConduit>();

        public bool Enabled
        {
            get => EnabledConduits.Contains(this);
            set
            {
                if (value == Enabled) return;
                if (value) EnabledConduits.Add(this);
                else EnabledConduits.Remove(this);
            }
        }

        protected virtual void PostDrawObjects(DrawEventArgs e)
        {
        }

        protected virtual void DrawForeground(DrawEventArgs e)
        {
        }

        protected virtual void DrawOverlay(DrawEventArgs e)
        {
        }

        /// <summary>
        /// Runs every enabled conduit channel by channel, in the host's order; the static DrawForeground event opens
        /// the foreground stage, so what its handlers switch off is not drawn in the same redraw.
        /// </summary>
        internal static void DrawChannels(DrawEventArgs e)
        {
            foreach (var conduit in EnabledConduits.ToArray()) conduit.PostDrawObjects(e);
            e.Display.RaiseDrawForeground();
            foreach (var conduit in EnabledConduits.ToArray()) conduit.DrawForeground(e);
            foreach (var conduit in EnabledConduits.ToArray()) conduit.DrawOverlay(e);
        }

        internal static void DisableAll()
        {
            EnabledConduits.Clear();
        }
    }
}
