/*
 * Drives each curve type through a fit followed by a back-fit of its own standards. Each method
 * packs the Y and X arguments into arrays, fits a new curve object with CalculateCurve, then
 * passes every standard's Y to GetXFromY and records the returned X and status with SetBackFit_X
 * under that standard's array index. Decreasing variants reverse the Y values while keeping the X
 * order, so Y arguments given in rising order produce a falling curve. The methods assert nothing
 * and return nothing; all results stay inside the curve object, which is dropped on return.
 */
using Nordanix.Analysis;

namespace Nordanix.Analysis
{
    public class TestStandardCurve
    {

        public void TestPointToPointIncreasing(double y1, double y2, double y3, double y4, double y5, double y6, double x1, double x2, double x3, double x4, double x5, double x6, AxisType yAxis, AxisType xAxis, double extrapolation)
        {
            double[] inputY = new double[] { y1, y2, y3, y4, y5, y6 };
            double[] inputX = new double[] { x1, x2, x3, x4, x5, x6 };
            AnalysisStatus xResult = AnalysisStatus.OK;

            PointToPoint curve = new PointToPoint();

            // The count comes from the array length, so all six pairs are fitted.
            curve.CalculateCurve(inputY, inputX, inputY.Length, yAxis, xAxis, extrapolation);

            // The starting value of -1 is overwritten on every pass before it is used.
            double xTest = -1;
            for (int i = 0; i < inputY.Length; i++)
            {
                // The back-fit index i is the position of the Y in inputY, so each stored result
                // lines up with the argument order given.
                xTest = curve.GetXFromY(inputY[i], out xResult);
                curve.SetBackFit_X(i, xTest, xResult);
            }

        }

        public void TestPointToPointDecreasing(double y1, double y2, double y3, double y4, double y5, double y6, double x1, double x2, double x3, double x4, double x5, double x6, AxisType yAxis, AxisType xAxis, double extrapolation)
        {
            // y6 is paired with x1 and y1 with x6; with Y arguments in rising order the curve
            // falls as X rises.
            double[] inputY = new double[] { y6, y5, y4, y3, y2, y1 };
            double[] inputX = new double[] { x1, x2, x3, x4, x5, x6 };
            AnalysisStatus xResult = AnalysisStatus.OK;

            PointToPoint curve = new PointToPoint();

            curve.CalculateCurve(inputY, inputX, inputY.Length, yAxis, xAxis, extrapolation);

            double xTest = -1;
            for (int i = 0; i < inputY.Length; i++)
            {
                // Lookups read the reversed array, so index i refers to the i-th pair after
                // reversal, not to yi.
                xTest = curve.GetXFromY(inputY[i], out xResult);

                curve.SetBackFit_X(i, xTest, xResult);
            }

        }

        /// <summary>
        /// Same fit and back-fit sequence as the point-to-point case, using a linear regression
        /// curve.
        /// </summary>
        public void TestLinearRegressionIncreasing(double y1, double y2, double y3, double y4, double y5, double y6, double x1, double x2, double x3, double x4, double x5, double x6, AxisType yAxis, AxisType xAxis, double extrapolation)
        {
            double[] inputY = new double[] { y1, y2, y3, y4, y5, y6 };
            double[] inputX = new double[] { x1, x2, x3, x4, x5, x6 };
            AnalysisStatus xResult = AnalysisStatus.OK;

            LinearRegression curve = new LinearRegression();

            curve.CalculateCurve(inputY, inputX, inputY.Length, yAxis, xAxis, extrapolation);

            double xTest = -1;
            for (int i = 0; i < inputY.Length; i++)
            {
                xTest = curve.GetXFromY(inputY[i], out xResult);

                curve.SetBackFit_X(i, xTest, xResult);
            }
        }

        /// <summary>
        /// Reverses Y as in the other decreasing tests, so a linear fit to rising Y arguments gets
        /// a negative slope.
        /// </summary>
        public void TestLinearRegressionDecreasing(double y1, double y2, double y3, double y4, double y5, double y6, double x1, double x2, double x3, double x4, double x5, double x6, AxisType yAxis, AxisType xAxis, double extrapolation)
        {
            double[] inputY = new double[] { y6, y5, y4, y3, y2, y1 };
            double[] inputX = new double[] { x1, x2, x3, x4, x5, x6 };
            AnalysisStatus xResult = AnalysisStatus.OK;

            LinearRegression curve = new LinearRegression();

            curve.CalculateCurve(inputY, inputX, inputY.Length, yAxis, xAxis, extrapolation);

            double xTest = -1;
            for (int i = 0; i < inputY.Length; i++)
            {
                xTest = curve.GetXFromY(inputY[i], out xResult);

                curve.SetBackFit_X(i, xTest, xResult);
            }
        }

        /// <summary>
        /// Only fits the curve; no back-fit is made, so nothing beyond CalculateCurve is exercised.
        /// </summary>
        public void TestLinearRegression2(double y1, double y2, double y3, double y4, double y5, double y6, double x1, double x2, double x3, double x4, double x5, double x6, AxisType yAxis, AxisType xAxis, double extrapolation)
        {
            double[] inputY = new double[] { y1, y2, y3, y4, y5, y6 };
            double[] inputX = new double[] { x1, x2, x3, x4, x5, x6 };

            LinearRegression curve = new LinearRegression();

            curve.CalculateCurve(inputY, inputX, inputY.Length, yAxis, xAxis, extrapolation);
        }

        /// <summary>
        /// Same sequence with a cubic spline; the back-fit shows how closely the spline returns
        /// each standard's X.
        /// </summary>
        public void TestCubicSplineIncreasing(double y1, double y2, double y3, double y4, double y5, double y6, double x1, double x2, double x3, double x4, double x5, double x6, AxisType yAxis, AxisType xAxis, double extrapolation)
        {
            double[] inputY = new double[] { y1, y2, y3, y4, y5, y6 };
            double[] inputX = new double[] { x1, x2, x3, x4, x5, x6 };
            AnalysisStatus xResult = AnalysisStatus.OK;

            Cubic_Spline curve = new Cubic_Spline();

            curve.CalculateCurve(inputY, inputX, inputY.Length, yAxis, xAxis, extrapolation);

            double xTest = -1;
            for (int i = 0; i < inputY.Length; i++)
            {
                xTest = curve.GetXFromY(inputY[i], out xResult);
                curve.SetBackFit_X(i, xTest, xResult);
            }
        }

        /// <summary>
        /// Reversed Y order as in the other decreasing variants, fitted with a cubic spline.
        /// </summary>
        public void TestCubicSplineDecreasing(double y1, double y2, double y3, double y4, double y5, double y6, double x1, double x2, double x3, double x4, double x5, double x6, AxisType yAxis, AxisType xAxis, double extrapolation)
        {
            double[] inputY = new double[] { y6, y5, y4, y3, y2, y1 };
            double[] inputX = new double[] { x1, x2, x3, x4, x5, x6 };
            AnalysisStatus xResult = AnalysisStatus.OK;

            Cubic_Spline curve = new Cubic_Spline();

            curve.CalculateCurve(inputY, inputX, inputY.Length, yAxis, xAxis, extrapolation);

            double xTest = -1;
            for (int i = 0; i < inputY.Length; i++)
            {
                xTest = curve.GetXFromY(inputY[i], out xResult);
                curve.SetBackFit_X(i, xTest, xResult);
            }
        }


        /// <summary>
        /// Only the first five pairs are used; y6 and x6 are never read.
        /// </summary>
        public void TestFourParameterFitIncreasing(double y1, double y2, double y3, double y4, double y5, double y6, double x1, double x2, double x3, double x4, double x5, double x6, AxisType yAxis, AxisType xAxis, double extrapolation)
        {
            double[] inputY = new double[] { y1, y2, y3, y4, y5 };
            double[] inputX = new double[] { x1, x2, x3, x4, x5 };
            AnalysisStatus xResult = AnalysisStatus.OK;

            FourParameterFit curve = new FourParameterFit();

            curve.CalculateCurve(inputY, inputX, inputY.Length, yAxis, xAxis, extrapolation);

            double xTest = -1;
            for (int i = 0; i < inputY.Length; i++)
            {
                xTest = curve.GetXFromY(inputY[i], out xResult);
                curve.SetBackFit_X(i, xTest, xResult);
            }
        }

        public void TestFourParameterFitDecreasing(double y1, double y2, double y3, double y4, double y5, double y6, double x1, double x2, double x3, double x4, double x5, double x6, AxisType yAxis, AxisType xAxis, double extrapolation)
        {
            // Reverses the five Y values used, so y5 pairs with x1 and y1 with x5.
            double[] inputY = new double[] { y5, y4, y3, y2, y1 };
            double[] inputX = new double[] { x1, x2, x3, x4, x5 };
            AnalysisStatus xResult = AnalysisStatus.OK;

            FourParameterFit curve = new FourParameterFit();

            curve.CalculateCurve(inputY, inputX, inputY.Length, yAxis, xAxis, extrapolation);

            double xTest = -1;
            // Runs five times, matching the array length rather than the six arguments.
            for (int i = 0; i < inputY.Length; i++)
            {

                xTest = curve.GetXFromY(inputY[i], out xResult);
                curve.SetBackFit_X(i, xTest, xResult);
            }
        }
    }
}
