/*
 * Callback signature passing the sender and the new ControllerState directly, without an EventArgs
 * wrapper.
 */
namespace MultiStack
{
    public delegate void StateChangedEventHandler(object sender, ControllerState newState);
}
