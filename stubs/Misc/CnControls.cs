// Stand-in for the CnControls (touch controls) package: the game only names its namespace in a using directive.
// A namespace exists for another assembly only if a type is declared in it, hence the empty internal class.
namespace CnControls
{
    internal static class NamespacePlaceholder
    {
    }
}
