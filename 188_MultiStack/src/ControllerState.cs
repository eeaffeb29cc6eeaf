/*
 * Names five controller states, including PausePending and StopPending beside Paused and Stopped.
 */
namespace MultiStack
{
   
    public enum ControllerState
    {
        Paused ,
        PausePending,
        Running,
        Stopped,
        StopPending
    }
}
