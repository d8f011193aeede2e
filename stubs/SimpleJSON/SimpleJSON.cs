// Stand-in for SimpleJSON (not the library): src only imports the namespace and uses nothing from it. A namespace
// exists in another assembly only through a type, hence the one empty internal class.
namespace SimpleJSON
{
    internal static class Placeholder { }
}
