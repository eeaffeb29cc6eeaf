/*
 * A simulated M2 port that reports the reader model "GEMINI XPS".
 */
namespace SoftMaxPro.Readers
{
    public class SimulatedGeminiXpsComPort : SimulatedM2ComPort
    {
        public SimulatedGeminiXpsComPort()
        {
            ReaderModel = "GEMINI XPS";
        }
    }
}
