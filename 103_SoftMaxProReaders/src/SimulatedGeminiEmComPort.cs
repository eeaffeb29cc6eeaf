/*
 * A simulated M2 port that reports the reader model "GEMINI EM".
 */
namespace SoftMaxPro.Readers
{
    public class SimulatedGeminiEmComPort : SimulatedM2ComPort
    {
        public SimulatedGeminiEmComPort()
        {
            ReaderModel = "GEMINI EM";
        }
    }
}
