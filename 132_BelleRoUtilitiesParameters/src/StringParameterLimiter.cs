namespace BelleRo.Utilities.Parameters
{
    using System;

    /// <summary>
    /// Limitation function type for a string value parameter.
    /// </summary>
    public class StringParameterLimiter : IParameterLimit
    {
        /// <summary>
        /// Required by the constructor, so LimitValue never has to handle a missing function.
        /// </summary>
        private readonly Func<string, string> _limiterFunction;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringParameterLimiter" /> class to describe
        /// a string limiter function.
        /// </summary>
        /// <param name="limiterFunction">Function to limit string parameter values.</param>
        public StringParameterLimiter(Func<string, string> limiterFunction)
        {
            if (limiterFunction == null)
            {
                throw new ArgumentNullException("limiterFunction");
            }

            _limiterFunction = limiterFunction;
        }

        /// <summary>
        /// Test if an object is valid under this limit.
        /// </summary>
        /// <param name="testValue">Value to be tested.</param>
        /// <returns>True if the value is valid. False otherwise.</returns>
        public bool IsValid(IComparable testValue)
        {
            // If the value to test is not a string value, throw an exception.
            if (typeof(string) != testValue.GetType())
            {
                // Throws for anything that is not exactly a string, and a null testValue fails on
                // the GetType call; every string is treated as valid, and any rewriting is left to
                // LimitValue.
                throw new ArgumentException("Expected string", "testValue");
            }

            return true;
        }

        /// <summary>
        /// Limit a value to within bounds.
        /// </summary>
        /// <param name="testValue">A value to be tested.</param>
        /// <returns>A limited version of the value.</returns>
        public object LimitValue(object testValue)
        {
            // If the value to limit is not a string value, throw an exception.
            if (typeof(string) != testValue.GetType())
            {
                throw new ArgumentException("Expected string", "testValue");
            }

            // The limiter function decides the result, which may differ from the input, and its
            // result is returned without any further check.
            return _limiterFunction((string)testValue);
        }
    }
}
