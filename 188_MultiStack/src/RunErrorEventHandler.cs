/*
 * Callback signature for run errors, receiving the sender and a RunErrorEventArgs.
 */
namespace MultiStack
{
    public delegate void RunErrorEventHandler(object sender, RunErrorEventArgs args );
}
