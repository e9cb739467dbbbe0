/// <summary>
/// The studio's shared library from its first game. Destroyable and DestroyMe still import it, but
/// nothing in it is used here; the anchor keeps the namespace in the build so the imports resolve.
/// </summary>
namespace CoDe
{
    internal static class CoDeAnchor
    {
    }
}
