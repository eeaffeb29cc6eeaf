/*
 * Contract for behaviors that attach themselves to a container's events.
 */
namespace GALRARIX.MovableControls.ContainerBehaviors
{
    internal interface IMovableControlExtendedBehavior
    {
        void Register(MovableObjectContainer container);
    }
}
