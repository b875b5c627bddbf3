// Stand-in for Redcode: the namespace only (the scripts import it and use nothing from it).
namespace Redcode
{
    internal static class NamespacePlaceholder { }
}
