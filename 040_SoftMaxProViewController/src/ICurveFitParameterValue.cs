using System;
using DocumentModelWrapper;
using SoftMaxPro.UserConfig;

namespace SoftMaxPro.ViewController
{
    /// <summary>Presentation of CurveFitParameter's value</summary>
    public interface ICurveFitParameterValue
    {
        /// <summary>Gets the ParameterValue string</summary>
        string ParameterValue { get; }

        /// <summary>Gets the LowerConfidenceLimit string</summary>
        string LowerConfidenceLimit { get; }

        /// <summary>Gets the ConfidenceInterval string</summary>
        string ConfidenceInterval { get; }

        /// <summary>Gets the StandardError string</summary>
        string StandardError { get; }

        /// <summary>Gets the UpperConfidenceLimit string</summary>
        string UpperConfidenceLimit { get; }
        /// <summary>Gets the Dependency value as double</summary>
        double Dependency { get; }

        /// <summary>Call this to tell the parameter value to update its strings for the different results types.</summary>
        void UpdateParameterResults();
    }
}
