namespace SoftMaxPro.ViewController
{
    /// <summary>State of the application while under automation.</summary>
    public enum ApplicationAutomationState
    {
        ReadyForNextCommand,
        Idle,
        ProcessingCommand
    }
}
