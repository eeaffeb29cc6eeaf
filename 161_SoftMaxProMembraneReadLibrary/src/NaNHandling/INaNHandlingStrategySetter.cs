/*
 * Lets NaNHandlingFactory hand a substitution value to the strategy it returns.
 */
namespace SoftMaxPro.MembraneReadLibrary.NaNHandling {
  internal interface INaNHandlingStrategySetter {
    void SetNaNMaximumValue(double value);
  }
}
