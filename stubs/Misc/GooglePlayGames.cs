// Stand-in for the Google Play Games plugin: the game only names its namespaces in using directives.
// A namespace exists for another assembly only if a type is declared in it, hence the empty internal classes.
namespace GooglePlayGames
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace GooglePlayGames.BasicApi
{
    internal static class NamespacePlaceholder
    {
    }
}
