/*
 * Event arguments that carry a sequence of Guids, stored as given and replaceable through a
 * settable property.
 */
using System;
using System.Collections.Generic;

namespace Zalbedex.Dashboards
{
    public class RhinoSelectionEventArgs : EventArgs
    {
        public RhinoSelectionEventArgs(IEnumerable<Guid> guids)
        {
            Guids = guids;
        }

        public IEnumerable<Guid> Guids { get; set; }

    }
}
