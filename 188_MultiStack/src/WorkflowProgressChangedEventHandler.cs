/*
 * Callback signature for workflow progress, taking the sender and a
 * WorkflowProgressChangedEventArgs.
 */
namespace MultiStack
{
    public delegate void WorkflowProgressChangedEventHandler(object sender, WorkflowProgressChangedEventArgs arg);
}
