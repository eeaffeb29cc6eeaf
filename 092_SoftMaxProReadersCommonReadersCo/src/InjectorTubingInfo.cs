/*
 * Holds injector tubing figures as plain settable properties, with no validation or derived
 * values.
 */
namespace SoftMaxPro.Readers.CommonReadersControls.Interface
{
    public class InjectorTubingInfo
    {
        public int TubeChangeInMicroLiter { get; set;  }
        public int TubeUsedTotal { get; set;  }
        public double TubeStepPerMicroLiter { get; set;  }

    }
}
