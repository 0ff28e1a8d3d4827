// Stand-in of the host (Rhino), not the host: src/ imports this namespace and names nothing in it.
namespace Rhino.Commands
{
    internal static class NamespaceAnchor
    {
    }
}
