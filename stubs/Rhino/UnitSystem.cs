// Stand-in of the host (Rhino), not the host: model length units.
namespace Rhino
{
    public enum UnitSystem
    {
        Millimeters,
        Centimeters,
        Meters,
        Feet,
        Inches
    }
}
