// Stand-in for the namespaces UnityEditor and MovementEffects (More Effective Coroutines): src/ only names them in
// `using` lines, so each holds one internal marker type to make the namespace exist.
namespace UnityEditor
{
    internal static class NamespaceMarker
    {
    }
}

namespace MovementEffects
{
    internal static class NamespaceMarker
    {
    }
}
