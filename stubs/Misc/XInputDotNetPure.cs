// Stand-in for XInputDotNet: the game only names its namespace in a using directive.
// A namespace exists for another assembly only if a type is declared in it, hence the empty internal class.
namespace XInputDotNetPure
{
    internal static class NamespacePlaceholder
    {
    }
}
