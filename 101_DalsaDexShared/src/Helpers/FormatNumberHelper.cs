/*
 * Turns numbers into label text using a general ("g") format whose significant-digit count comes
 * from the moldevhost:GFormatDigits app setting, or 5 when it is absent. Both GetLabelString
 * overloads and GetLabelFloat share that one format. ReorgValue can move values onto a base-2 log
 * scale, and FloatEq compares floats with a relative tolerance.
 */
using System;
using System.Configuration;
using System.Linq.Expressions;

namespace DalsaDex.Shared.Helpers
{
    public static class FormatNumberHelper
    {
        #region reference: https://docs.microsoft.com/en-us/dotnet/standard/base-types/custom-numeric-format-strings
        /// <summary>
        /// Read once when the class is first used; a non-integer setting makes int.Parse throw and
        /// the class fail to initialize. With a setting of 3 the format is "g3", so 1234.5 becomes
        /// "1.23E+03".
        /// </summary>
        private static string format = $"g{int.Parse(ConfigurationManager.AppSettings["moldevhost:GFormatDigits"] ?? "5")}";
        #endregion

        #region compliant with ImageJ
        public static string GetLabelString(string value)
        {
            double d;
            string str = value;
            // Text that does not parse as a double is returned unchanged; parsing and formatting
            // follow the current culture.
            if (double.TryParse(str, out d))
                str = d.ToString(format);
            return str;
        }

        private static double TruncateFloatingPoint(double d, int precision = 2)
        {
            double result = Math.Round(d, precision);
            return result;
        }

        private static void GetExpView(out double num, out int exp, out bool isNegative, double dPar, double min = 0.1, double max = 9)
        {
            num = 0;
            exp = 0;
            isNegative = false;
            double d = dPar;
            if (d != 0)
            {
                isNegative = d < 0;
                d = Math.Abs(d);
                if (d < 0.1)
                {
                    while (d < min)
                    {
                        d *= 10;
                        exp--;
                    }
                    return;
                }
                else
                    while (d > max)
                    {
                        d /= 10;
                        exp++;
                    }
                if (exp % 3 != 0)
                {
                    bool del;
                    int newExp, multiplier;
                    GetClosestDelimeterBy3(out newExp, out multiplier, out del, exp);
                    exp = newExp;
                    double divisor = Math.Pow(10, multiplier);
                    d = del ? d / divisor : d * divisor;
                }
                num = Math.Round(d, 2);
            }
        }

        private static void GetClosestDelimeterBy3(out int newExp, out int multiplier, out bool del, int exp)
        {
            int exp1 = exp;
            int exp2 = exp;
            int mult1 = 0;
            int mult2 = 0;
            while (exp1 % 3 != 0)
            {
                exp1--;
                mult1++;
            }
            while (exp2 % 3 != 0)
            {
                exp2++;
                mult2++;
            }
            if (mult1 < mult2)
            {
                newExp = exp1;
                multiplier = mult1;
                del = false;
            }
            else
            {
                del = true;
                newExp = exp2;
                multiplier = mult2;
            }
        }
        #endregion

        public static string GetLabelString(double value)
        {
            return value.ToString(format);
        }

        public static float GetLabelFloat(double value)
        {
            // Round-trips through text so the result keeps only the configured significant digits;
            // scientific output such as "1.23E+03" parses back.
            return float.Parse(value.ToString(format));
        }

        public static float ReorgValue(float value, bool log = false)
        {
            float result = value;
            if (log)
            {
                // Zero and negatives map to float.MinValue instead of the -Infinity or NaN that
                // Math.Log would give; 8 becomes 3.
                result = value <= 0 ? float.MinValue : (float)Math.Log(value, 2);
            }

            return result;
        }

        public static bool FloatEq(float x, float y)
        {
            // Exact equality is tested first so that 0 and 0 avoid a 0/0 division. Otherwise the
            // difference relative to the mean must be under one millionth, and unequal values that
            // sum to zero never match.
            return x == y || (Math.Abs((x - y) * 2 / (x + y)) < 0.000001f);
        }
    }
}
