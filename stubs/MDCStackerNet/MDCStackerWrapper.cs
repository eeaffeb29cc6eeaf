// Stands in for MDCStackerNet, the .NET wrapper over the plate-stacker's native driver (not
// served): a stacker that is idle and accepts every command without moving, and whose barcode
// reader finds no barcode.
namespace MDCStackerNet
{
    public class MDCStackerWrapper
    {
        /// <summary>Driver status code; 0 is idle.</summary>
        public int Status()
        {
            return 0;
        }

        public void Reset()
        {
        }

        public void PutPlate()
        {
        }

        public void GetPlate()
        {
        }

        public void Restack(int mode)
        {
        }

        public void CustomCommand(string command)
        {
        }

        public string ReadBarcode()
        {
            return string.Empty;
        }

        public void Close()
        {
        }
    }
}
