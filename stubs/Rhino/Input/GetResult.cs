// Stand-in of the host (Rhino), not the host: how a pick ended.
namespace Rhino.Input
{
    public enum GetResult
    {
        Cancel,
        Point
    }
}
