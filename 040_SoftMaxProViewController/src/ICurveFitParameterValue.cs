using System;
using CommonComponents.Parameters;
using CommonComponents.Utility;
using GALRARIX.CommonComponents.PlateResource;
using SoftMaxPro.ApplicationObjectModel.ANOVA;
using SoftMaxPro.ApplicationObjectModel.CurveFitting;
using SoftMaxPro.ApplicationObjectModel.CurveFitting.GlobalAnalysis.EscapeFormulaFunction;
using SoftMaxPro.Calculations;
using SoftMaxPro.DocumentModelWrapper;
using SoftMaxPro.DocumentModelWrapper.Protocol;
using SoftMaxPro.Model.CurveFitting;
using SoftMaxPro.Model.CurveFitting.GlobalAnalysis.EscapeFormulaFunction;
using SoftMaxPro.Properties;
using SoftMaxPro.StatAnalysis;
using SoftMaxPro.UserConfig;
using ValueType = SoftMaxPro.ApplicationObjectModel.CurveFitting.ValueType;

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
