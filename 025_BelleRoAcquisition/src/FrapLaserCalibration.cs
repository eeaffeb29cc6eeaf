/*
 * Fits and applies an affine map between camera image coordinates and laser device positions.
 * CreateLaserCalibration takes matched point pairs and builds a least-squares system from them
 * using the small jagged-array matrix helpers. It stores the six resulting coefficients in the
 * parameters of a new instance. ConvertImagePointToDevicePosition applies that map forward, and
 * ConvertDevicePositionToCameraPoint inverts it by solving the 2x2 linear system. The helpers run
 * in a fixed order: transpose, form and invert the 3x3 normal matrix, expand into block-diagonal
 * 6-wide forms, then multiply twice.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

namespace BelleRo.Acquisition
{
    [ SuppressMessage( "Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix" ) ]
    public class FrapLaserCalibration
        : ParameterSuite
    {
        /// <summary>
        /// Registers each calibration value with this suite under its id constant, defaulting to an
        /// empty name or zero. With all coefficients zero, a new instance maps every image point to
        /// the origin until coefficients are set.
        /// </summary>
        public FrapLaserCalibration()
        {
            MagnificationSettingName = ValueParameter<string>.Create(
                this, MagnificationSettingNameId, string.Empty, string.Empty,
                Facets.Persistent | Facets.PreserveOnUiChange, string.Empty, null, null );

            X1DeviceUnits = ValueParameter<double>.Create(
                this, X1DeviceUnitsId, string.Empty, string.Empty,
                Facets.Persistent | Facets.PreserveOnUiChange, 0, null, null );
            Y1DeviceUnits = ValueParameter<double>.Create(
                this, Y1DeviceUnitsId, string.Empty, string.Empty,
                Facets.Persistent | Facets.PreserveOnUiChange, 0, null, null );

            X2DeviceUnits = ValueParameter<double>.Create(
                this, X2DeviceUnitsId, string.Empty, string.Empty,
                Facets.Persistent | Facets.PreserveOnUiChange, 0, null, null );
            Y2DeviceUnits = ValueParameter<double>.Create(
                this, Y2DeviceUnitsId, string.Empty, string.Empty,
                Facets.Persistent | Facets.PreserveOnUiChange, 0, null, null );

            Offset1DeviceUnits = ValueParameter<double>.Create(
                this, Offset1DeviceUnitsId, string.Empty, string.Empty,
                Facets.Persistent | Facets.PreserveOnUiChange, 0, null, null );
            Offset2DeviceUnits = ValueParameter<double>.Create(
                this, Offset2DeviceUnitsId, string.Empty, string.Empty,
                Facets.Persistent | Facets.PreserveOnUiChange, 0, null, null );
        }

        /// <summary>
        /// Ids passed to Create for each parameter; changing one changes the key under which that
        /// value is registered.
        /// </summary>
        private const string MagnificationSettingNameId = "MagnificationSettingName";

        private const string X1DeviceUnitsId = "X1DeviceUnits";
        private const string Y1DeviceUnitsId = "Y1DeviceUnits";

        private const string X2DeviceUnitsId = "X2DeviceUnits";
        private const string Y2DeviceUnitsId = "Y2DeviceUnits";

        private const string Offset1DeviceUnitsId = "Offset1DeviceUnits";
        private const string Offset2DeviceUnitsId = "Offset2DeviceUnits";

        public ValueParameter<string> MagnificationSettingName
        {
            get;
            private set;
        }

        /// <summary>
        /// X1, Y1 and Offset1 give device X as X1*imageX + Y1*imageY + Offset1; X2, Y2 and Offset2
        /// do the same for device Y.
        /// </summary>
        public ValueParameter<double> X1DeviceUnits
        {
            get;
            private set;
        }

        public ValueParameter<double> Y1DeviceUnits
        {
            get;
            private set;
        }

        public ValueParameter<double> X2DeviceUnits
        {
            get;
            private set;
        }

        public ValueParameter<double> Y2DeviceUnits
        {
            get;
            private set;
        }

        public ValueParameter<double> Offset1DeviceUnits
        {
            get;
            private set;
        }

        public ValueParameter<double> Offset2DeviceUnits
        {
            get;
            private set;
        }

        /// <summary>
        /// Allocates height rows, each width long, so callers index [row][column]; initialize
        /// writes zeros into every cell.
        /// </summary>
        private static double[][] _CreateMatrix( int width, int height, bool initialize )
        {
            var result = new double[ height ][];
            for ( int idy = 0; idy < height; idy++ )
            {
                result[idy] = new double[ width ];
                if ( initialize == true )
                {
                    for ( int idx = 0; idx < width; idx++ )
                    {
                        result[ idy ][ idx ] = 0;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Writes the transpose of m1 into m2, which must already be width rows by height columns.
        /// Because m1[0] is read first, an empty point set fails here.
        /// </summary>
        private static void _TransposeMatrix( IList<double[]> m1, IList<double[] > m2 )
        {
            int width = m1[ 0 ].Length;
            int height = m1.Count;

            for ( int idx = 0; idx < width; idx++ )   
            {
               for ( int idy = 0; idy < height; idy++ )
               {
                   m2[ idx ][ idy ] = m1[ idy ][ idx ];
               }
            }
        }

        /// <summary>
        /// Adds the product m1*m2 into m3 instead of overwriting it, so m3 must hold zeros
        /// beforehand. m1's column count must equal m2's row count, and m3 must be height1 by
        /// width2.
        /// </summary>
        private static void _MatrixMultiply( IList<double[]> m1, IList<double[] > m2, IList<double[] > m3 )
        {
            int width1 = m1[ 0 ].Length;
            int height1 = m1.Count;

            int width2 = m2[ 0 ].Length;

            for ( int idy = 0; idy < height1; idy++ )
            {
                for ( int idx = 0; idx < width2; idx++ )
                {
                    for ( int idz = 0; idz < width1; idz++ )
                    {
                        m3[ idy ][ idx ] += m1[ idy ][ idz ] * m2[ idz ][ idx ];
                    }
                }
            }
        }

        /// <summary>
        /// Uses the rule of Sarrus: three forward diagonal products minus three backward ones. Only
        /// the top-left 3x3 block is read.
        /// </summary>
        private static double _Determinant( IList<double[]> m1 )
        {
            double result = 0;

            result = ( m1[ 0 ][ 0 ] * m1[ 1 ][ 1 ] * m1[ 2 ][ 2 ] );
            result += ( m1[ 0 ][ 1 ] * m1[ 1 ][ 2 ] * m1[ 2 ][ 0 ] );
            result += ( m1[ 0 ][ 2 ] * m1[ 1 ][ 0 ] * m1[ 2 ][ 1 ] );
            result -= ( m1[ 2 ][ 0 ] * m1[ 1 ][ 1 ] * m1[ 0 ][ 2 ] );
            result -= ( m1[ 2 ][ 1 ] * m1[ 1 ][ 2 ] * m1[ 0 ][ 0 ] );
            result -= ( m1[ 2 ][ 2 ] * m1[ 1 ][ 0 ] * m1[ 0 ][ 1 ] );

            return result;
        }

        /// <summary>
        /// Inverts a 3x3 matrix as its adjugate divided by the determinant, writing each cofactor
        /// straight into m2.
        /// </summary>
        private static void _InvertMatrix( IList<double[]> m1, IList<double[] > m2 )
        {
            double D = _Determinant( m1 );

            // Rejects a determinant that is zero or tiny relative to the diagonal product. For the
            // normal matrix this happens with fewer than three points or with all points on one
            // line. Points (0,0), (1,0), (0,1) give [[1,0,1],[0,1,1],[1,1,3]] with determinant 1
            // and pass.
            if ( Math.Abs( D ) < double.Epsilon
                || Math.Abs( D ) <= 1e-12 * Math.Abs( m1[ 0 ][ 0 ] * m1[ 1 ][ 1 ] * m1[ 2 ][ 2 ] ) )
            {
                throw new AcquisitionFailureException( "Not enough valid points for calibration calculation" );
            }

            m2[ 0 ][ 0 ] = ( m1[ 1 ][ 1 ] * m1[ 2 ][ 2 ] - m1[ 1 ][ 2 ] * m1[ 2 ][ 1 ] ) / D;
            m2[ 0 ][ 1 ] = ( m1[ 0 ][ 2 ] * m1[ 2 ][ 1 ] - m1[ 0 ][ 1 ] * m1[ 2 ][ 2 ] ) / D;
            m2[ 0 ][ 2 ] = ( m1[ 0 ][ 1 ] * m1[ 1 ][ 2 ] - m1[ 0 ][ 2 ] * m1[ 1 ][ 1 ] ) / D;

            m2[ 1 ][ 0 ] = ( m1[ 1 ][ 2 ] * m1[ 2 ][ 0 ] - m1[ 1 ][ 0 ] * m1[ 2 ][ 2 ] ) / D;
            m2[ 1 ][ 1 ] = ( m1[ 0 ][ 0 ] * m1[ 2 ][ 2 ] - m1[ 0 ][ 2 ] * m1[ 2 ][ 0 ] ) / D;
            m2[ 1 ][ 2 ] = ( m1[ 0 ][ 2 ] * m1[ 1 ][ 0 ] - m1[ 0 ][ 0 ] * m1[ 1 ][ 2 ] ) / D;

            m2[ 2 ][ 0 ] = ( m1[ 1 ][ 0 ] * m1[ 2 ][ 1 ] - m1[ 1 ][ 1 ] * m1[ 2 ][ 0 ] ) / D;
            m2[ 2 ][ 1 ] = ( m1[ 0 ][ 1 ] * m1[ 2 ][ 0 ] - m1[ 0 ][ 0 ] * m1[ 2 ][ 1 ] ) / D;
            m2[ 2 ][ 2 ] = ( m1[ 0 ][ 0 ] * m1[ 1 ][ 1 ] - m1[ 0 ][ 1 ] * m1[ 1 ][ 0 ] ) / D;
        }

        /// <summary>
        /// Copies m1 into the top-left block of m2 and again at offset (rows, columns), forming a
        /// block-diagonal matrix so one multiply solves the X and Y fits together. m2 must be twice
        /// m1's size in each direction and zero elsewhere.
        /// </summary>
        private static void _FillMatrix( IList<double[]> m1, IList<double[]> m2 )
        {
            int width = m1[0].Length;
            int height = m1.Count;

            for ( int idx = 0; idx < height; idx++ )
            {
                for ( int idy = 0; idy < width; idy++ )
                {
                    m2[ idx + height ][ idy + width ] = m2[ idx ][ idy ] = m1[ idx ][ idy ];
                }
            }
        }

        /// <summary>
        /// Least squares: T is the N-by-3 matrix of rows [imageX, imageY, 1], and d holds the
        /// device X fractions followed by the Y fractions. Each triple of coefficients is (T^T
        /// T)^-1 T^T applied to its half of d.
        /// </summary>
        internal static FrapLaserCalibration CreateLaserCalibration( Dictionary<FrapCalibrationPointId, CalibrationPointPair> foundPoints )
        {
            int numPoints = foundPoints.Count;

            double[][] t = _CreateMatrix( 3, numPoints, false );

            double[][] d = _CreateMatrix( 1, numPoints * 2, false );

            double[][] mCoefficients = _CreateMatrix( 1, 6, true );

            int count = 0;
            // The shared count index keeps row i of t and rows i and i+N of d from the same pair,
            // whatever order the dictionary yields.
            foreach ( var p in foundPoints.Values )
            {
                t[ count ][ 0 ] = p.ImagePosition.X;
                t[ count ][ 1 ] = p.ImagePosition.Y;
                t[ count ][ 2 ] = 1;

                d[ count ][ 0 ] = p.DevicePositionAsFraction.X;
                d[ count + numPoints ][ 0 ] = p.DevicePositionAsFraction.Y;
                ++count;
            }

            double[][] matT = _CreateMatrix( numPoints, 3, true );

            double[][] tWork = _CreateMatrix( 3, 3, true );

            double[][] invert = _CreateMatrix( 3, 3, true );

            _TransposeMatrix( t, matT );

            _MatrixMultiply( matT, t, tWork );

            // Throws AcquisitionFailureException when the points cannot determine an affine map.
            _InvertMatrix( tWork, invert );

            double[][] dWork = _CreateMatrix( numPoints * 2, 6, true );

            double[][] pWork6 = _CreateMatrix( 6, 6, true );

            double[][] pWork5 = _CreateMatrix( numPoints * 2, 6, true );

            // dWork is 6 by 2N with two copies of T^T, and pWork6 is 6 by 6 with two copies of the
            // inverse. pWork5 therefore holds the pseudo-inverse twice on its diagonal, so
            // mCoefficients gets the X coefficients in rows 0-2 and the Y coefficients in rows
            // 3-5.
            _FillMatrix( matT, dWork );

            _FillMatrix( invert, pWork6 );

            _MatrixMultiply( pWork6, dWork, pWork5 );

            _MatrixMultiply( pWork5, d, mCoefficients );

            // The nested initializers set Value on the parameters the constructor created rather
            // than replacing them. MagnificationSettingName keeps its empty default.
            return new FrapLaserCalibration
            {
                X1DeviceUnits = { Value = mCoefficients[ 0 ][ 0 ] },
                Y1DeviceUnits = { Value = mCoefficients[ 1 ][ 0 ] },
                Offset1DeviceUnits = { Value = mCoefficients[ 2 ][ 0 ] },
                X2DeviceUnits = { Value = mCoefficients[ 3 ][ 0 ] },
                Y2DeviceUnits = { Value = mCoefficients[ 4 ][ 0 ] },
                Offset2DeviceUnits = { Value = mCoefficients[ 5 ][ 0 ] },
            };
        }

        /// <summary>
        /// Applies the fitted map forward. With X1=2, Y1=0, Offset1=1, X2=0, Y2=4 and Offset2=1,
        /// image point (2,2) maps to (5,9).
        /// </summary>
        public Point ConvertImagePointToDevicePosition( Point imagePosition )
        {
            var relativePoint = new Point
            {
                X = imagePosition.X * X1DeviceUnits.GetValue()
                    + imagePosition.Y * Y1DeviceUnits.GetValue()
                    + Offset1DeviceUnits.GetValue(),
                Y = imagePosition.X * X2DeviceUnits.GetValue()
                    + imagePosition.Y * Y2DeviceUnits.GetValue()
                    + Offset2DeviceUnits.GetValue()
            };

            return relativePoint;
        }

        /// <summary>
        /// Inverts the forward map by Cramer's rule on the 2x2 coefficient matrix after subtracting
        /// the offsets. With the coefficients above, device point (5,9) gives x = 4*4/8 = 2 and y =
        /// 2*8/8 = 2, recovering (2,2).
        /// </summary>
        public Point ConvertDevicePositionToCameraPoint( Point devicePosition )
        {
            double x1 = X1DeviceUnits.GetValue();
            double y1 = Y1DeviceUnits.GetValue();
            double o1 = Offset1DeviceUnits.GetValue();
            double x2 = X2DeviceUnits.GetValue();
            double y2 = Y2DeviceUnits.GetValue();
            double o2 = Offset2DeviceUnits.GetValue();
            
            double denominator = x1 * y2 - y1 * x2;
            // Only an exactly zero determinant takes this path, which includes an instance whose
            // coefficients are all still zero.
            if (denominator == 0)
            {
                return new Point(0,0); // can't do much unless user changes cal parameters so a nice zero is what we will use
            }
            
            double x = y2 * (devicePosition.X - o1) - y1 * (devicePosition.Y - o2);
            x /= x1 * y2 - y1 * x2;
            
            double y = x1 * (devicePosition.Y - o2) - x2 * (devicePosition.X - o1);
            y /= x1 * y2 - y1 * x2;

            var relativePoint = new Point
                                    {
                                        X = x,
                                        Y = y
                                    };

            return relativePoint;
        }
    }
}
