namespace Nordanix.Controls {

    /// <summary>
    /// Delegate method for the ActionEventHandler.
    /// </summary>
    public delegate void ActionEventHandler(object sender, ActionEventArgs e);
    /// <summary>
    /// Handlers for animation events, each taking its own event-argument type.
    /// </summary>
    public delegate void AnimateEventHandler(object sender, AnimateEventArgs e);
    public delegate void AnimationEventHandler(object sender, AnimationEventArgs e);
}
