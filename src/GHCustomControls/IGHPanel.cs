/*
 * Declares a panel control holding an array of controls with an orientation, plus enums for
 * layout, mouse event results and status.
 */
namespace GHCustomControls
{
    public interface IGHPanel : IGHCustomControl
    {
        GHControl[] Items { get; set; }
        Orientation Orientation { get; set; }

    }

    public enum Orientation { Horizontal, Vecrtical }
    /// <summary>
    /// The values are distinct powers of two, so several results can be combined bitwise.
    /// </summary>
    public enum GHMouseEventResult { None = 0, Invalidated = 1, UpdateSolution = 2, Handled = 4, Highlighted = 8 }


    public enum Status { Info, Warning, Error, None, Completed }
}
