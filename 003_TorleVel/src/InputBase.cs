/*
 * Empty abstract base that the browser and inspector input classes derive from.
 */
namespace TorleVel
{
    public abstract class InputBase
    {
    }
}
