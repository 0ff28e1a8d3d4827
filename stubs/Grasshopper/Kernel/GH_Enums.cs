// Stand-in of the host (Grasshopper), not the host: the kernel enumerations src/ names.
using System;

namespace Grasshopper.Kernel
{
    [Flags]
    public enum GH_Exposure
    {
        hidden = -1,
        primary = 2,
        secondary = 4,
        tertiary = 8,
        septenary = 128,
    }

    public enum GH_ParamAccess { item, list, tree }

    public enum GH_RuntimeMessageLevel { Warning, Error }

    public enum GH_DataMapping { None, Flatten }

    public enum GH_GetterResult { cancel }

    public enum GH_LoadingInstruction { Proceed }

    public enum GH_ParameterSide { Input }

    public enum GH_DocumentContext { Loaded, Unloaded }

    public enum GH_PreviewMode { Wireframe, Shaded }
}

namespace Grasshopper.Kernel.Special
{
    /// <summary>Only makes the imported namespace exist.</summary>
    internal static class NamespaceMarker { }
}

namespace Grasshopper.Kernel.Graphs
{
    /// <summary>Only makes the imported namespace exist.</summary>
    internal static class NamespaceMarker { }
}

namespace Grasshopper.Kernel.Undo
{
    /// <summary>Only makes the imported namespace exist.</summary>
    internal static class NamespaceMarker { }
}
