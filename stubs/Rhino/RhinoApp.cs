// Stand-in of the host (Rhino), not the host: the application services src/ calls.
using System;

namespace Rhino
{
    public static class RhinoApp
    {
        public static void WriteLine(string message)
        {
            Console.WriteLine(message);
        }

        /// <summary>There is no separate UI thread here: the delegate runs at once.</summary>
        public static void InvokeOnUiThread(Delegate method, params object[] args)
        {
            method.DynamicInvoke(args);
        }
    }
}
