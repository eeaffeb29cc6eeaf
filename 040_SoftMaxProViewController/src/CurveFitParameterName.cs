
namespace SoftMaxPro.ViewController
{
    /// <summary>The name of a CurveFitParameterValue class</summary>
    public enum CurveFitParameterName
    {
        /// <summary>The parameter a. </summary>
        A,
        /// <summary>The parameter b. </summary>
        B,
        /// <summary>The parameter c. </summary>
        C,
        /// <summary>The parameter d. </summary>
        D,
        /// <summary>The parameter g. </summary>
        G
    }
}
