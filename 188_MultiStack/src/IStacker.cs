/*
 * Abstracts a plate stacker: connection and initialization queries, unstack, stack and clean-up of
 * plates, restacking all plates, and a Stop returning a bool.
 */
namespace MultiStack
{
    public interface IStacker
    {
        void Init();        
        void UnstackPlate();
        void StackPlate();
        void CleanUpPlate();
        void RestackAllPlates();
        void Connect();
        void Disconnect();
        bool IsConnected { get; }
        bool IsInitialized { get; }
        bool Stop();
    }
}
