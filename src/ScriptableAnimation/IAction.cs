/*
 * An interface with no members, so an implementing type provides nothing.
 */
namespace ScriptableAnimation
{
    public interface IAction
    {
    }
}
