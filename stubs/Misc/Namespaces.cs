// Stand-in for the SimpleJSON and ArabicSupport libraries: the code only imports their namespaces.
namespace SimpleJSON { internal static class Namespace { } }
namespace ArabicSupport { internal static class Namespace { } }
