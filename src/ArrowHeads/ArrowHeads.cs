// The namespace that the post-match and arcade UI scripts import with "using ArrowHeads;".
// Nothing they use is declared in it, so it is declared empty here to make the import resolve.
namespace ArrowHeads
{
}
