/*
 * Maps each curve fit model to a pack-relative path of an image resource that shows its equation.
 * It is a stateless static lookup, so calls may come in any order and from any caller.
 */
namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Utility for Domain Graphs.
    /// </summary>
    internal class GraphUtility
    {
        /// <summary>
        /// The private constructor stops instances from being created, since the only member is
        /// static.
        /// </summary>
        private GraphUtility()
        {
        }

        /// <summary>
        /// Gets the equation image path for the specific FitModel by the specified index .
        /// </summary>
        /// <param name="fitModel">fitmodel</param>
        /// <returns>returns the path of the image as a string</returns>
        public static string GetFitEquationImage(DocumentModelWrapper.FitModel fitModel)
        {
            // Every case builds its path from the same folder plus the enum member's name and a
            // .png extension. For example, FitModel.Gaussian yields
            // ".../CurveFitEquations/Gaussian.png". Supporting a new fit model therefore needs
            // both a case here and an image file with the matching name in that folder.
            switch (fitModel)
            {
                case DocumentModelWrapper.FitModel.Linear:
                    // The @ prefix used in the first cases changes nothing, because these paths
                    // contain no backslashes or escape sequences. Verbatim and regular forms give
                    // identical strings.
                    return @"/SoftMaxProApp;component/Resources/CurveFitEquations/Linear.png";
                case DocumentModelWrapper.FitModel.SemiLog:
                    return @"/SoftMaxProApp;component/Resources/CurveFitEquations/SemiLog.png";
                case DocumentModelWrapper.FitModel.LogLog:
                    return @"/SoftMaxProApp;component/Resources/CurveFitEquations/LogLog.png";
                case DocumentModelWrapper.FitModel.Quadratic:
                    return @"/SoftMaxProApp;component/Resources/CurveFitEquations/Quadratic.png";
                case DocumentModelWrapper.FitModel.Cubic:
                    return @"/SoftMaxProApp;component/Resources/CurveFitEquations/Cubic.png";
                case DocumentModelWrapper.FitModel.Quartic:
                    return "/SoftMaxProApp;component/Resources/CurveFitEquations/Quartic.png";
                case DocumentModelWrapper.FitModel.FourP:
                    return "/SoftMaxProApp;component/Resources/CurveFitEquations/FourP.png";
                case DocumentModelWrapper.FitModel.FiveP:
                    return "/SoftMaxProApp;component/Resources/CurveFitEquations/FiveP.png";
                case DocumentModelWrapper.FitModel.CubicSpline:
                    return "/SoftMaxProApp;component/Resources/CurveFitEquations/CubicSpline.png";
                case DocumentModelWrapper.FitModel.Exponential:
                    return "/SoftMaxProApp;component/Resources/CurveFitEquations/Exponential.png";
                case DocumentModelWrapper.FitModel.LogLogit:
                    return "/SoftMaxProApp;component/Resources/CurveFitEquations/LogLogit.png";
                case DocumentModelWrapper.FitModel.PointToPoint:
                    return "/SoftMaxProApp;component/Resources/CurveFitEquations/PointToPoint.png";
                case DocumentModelWrapper.FitModel.RectangularHyperbola:
                    return "/SoftMaxProApp;component/Resources/CurveFitEquations/RectangularHyperbola.png";
                case DocumentModelWrapper.FitModel.RHPlusLinear:
                    return "/SoftMaxProApp;component/Resources/CurveFitEquations/RHPlusLinear.png";
                case DocumentModelWrapper.FitModel.TwoPExponential:
                    return "/SoftMaxProApp;component/Resources/CurveFitEquations/TwoPExponential.png";
                // NoFit has an image of its own rather than falling through to the empty result
                // below.
                case DocumentModelWrapper.FitModel.NoFit:
                    return "/SoftMaxProApp;component/Resources/CurveFitEquations/NoFit.png";
                case DocumentModelWrapper.FitModel.BiExponential:
                    return "/SoftMaxProApp;component/Resources/CurveFitEquations/BiExponential.png";
                case DocumentModelWrapper.FitModel.BiRectangularHyperbola:
                    return "/SoftMaxProApp;component/Resources/CurveFitEquations/BiRectangularHyperbola.png";
                case DocumentModelWrapper.FitModel.TwoSiteCompetition:
                    return "/SoftMaxProApp;component/Resources/CurveFitEquations/TwoSiteCompetition.png";
                case DocumentModelWrapper.FitModel.Gaussian:
                    return "/SoftMaxProApp;component/Resources/CurveFitEquations/Gaussian.png";
                case DocumentModelWrapper.FitModel.BrainCousens:
                    return "/SoftMaxProApp;component/Resources/CurveFitEquations/BrainCousens.png";
                case DocumentModelWrapper.FitModel.FivePAlternate:
                    return "/SoftMaxProApp;component/Resources/CurveFitEquations/FivePAlternate.png";
            }
            // This is reached for any FitModel value without a case, including numeric values cast
            // to the enum that name no member. Callers get an empty string rather than null, so
            // they should check for it before building an image source from the path.
            return string.Empty;
        }
    }
}
