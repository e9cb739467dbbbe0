/// <summary>
/// The studio's shared library from its first game. Destroyable and DestroyMe still import it, but
/// nothing in it is used here; the empty namespace keeps the imports resolving.
/// </summary>
namespace CoDe
{
}
