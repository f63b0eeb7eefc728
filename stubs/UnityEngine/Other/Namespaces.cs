// Stand-in for the namespaces UnityEngine.Networking and UnityEditor, which src only names in using directives.
namespace UnityEngine.Networking { internal static class Namespace { } }
namespace UnityEditor { internal static class Namespace { } }
