// Stand-in of the host (Rhino), not the host: what a draw channel or the DrawForeground event is given.
using System;

namespace Rhino.Display
{
    public class DrawEventArgs : EventArgs
    {
        internal DrawEventArgs(DisplayPipeline display)
        {
            Display = display;
        }

        public DisplayPipeline Display { get; }
    }
}
