/*
 * Declares an empty internal class with no members or behavior.
 */
using Zalbedex;

namespace Zalbedex.Abstract.ComponentTemplate
{
    class Dummy
    {
    }
}
