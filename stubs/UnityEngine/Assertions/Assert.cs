// Stand-in for the namespaces UnityEngine.Assertions and UnityEngine.Assertions.Must, which the
// scripts import without calling any of their members.
namespace UnityEngine.Assertions
{
    public static class Assert { }
}

namespace UnityEngine.Assertions.Must
{
    public static class MustExtensions { }
}
