using System;

namespace BelleRo.Utilities.Parameters
{
    /// <summary>
    /// A parameter value limiter that checks a string is within allowed values and supplies
    /// a validation message.
    /// </summary>
    public class StringValueLimiter : IParameterLimitWithError
    {
        /// <summary>
        /// Not readonly, because SetSiblingParameter can attach it after construction. It may stay
        /// null.
        /// </summary>
        private ValueParameter<string> _siblingParameter;
        /// <summary>
        /// Remembers the last error seen, so that a changed result can be detected on the next
        /// pull.
        /// </summary>
        private string _previousErrorText;
        private readonly GetErrorFunction _getErrorFunc;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="getErrorFunc">A limit validation function.</param>
        /// <param name="siblingParameter">An optional sibling parameter (can be null).</param>
        public StringValueLimiter(GetErrorFunction getErrorFunc, ValueParameter<string> siblingParameter)
        {
            // The delegate is required. The sibling parameter may be null.
            if (getErrorFunc == null) 
            {
                throw new ArgumentNullException("getErrorFunc");
            }
            _getErrorFunc = getErrorFunc;
            _siblingParameter = siblingParameter;
        }

        /// <summary>
        /// Associates a sibling parameter late in the construction process when the sibling's
        /// creation requires this limitter to pre-exist.
        /// </summary>
        /// <param name="siblingParameter">The sibling parameter.</param>
        public void SetSiblingParameter(ValueParameter<string> siblingParameter)
        {
            _siblingParameter = siblingParameter;
        }

        #region IParameterLimit Members
        /// <summary>
        /// This is a pass-through that doesn't hide or modify the given value.
        /// </summary>
        /// <param name="testValue">Value to test.</param>
        /// <returns>The given value.</returns>
        public object LimitValue(object testValue)
        {
            // This limiter never coerces a value. It only reports an error through IsValid and
            // GetValidationError.
            return testValue;
        }

        /// <summary>
        /// Tests if the provided string is ok based on the limiter's function.
        /// </summary>
        /// <param name="testValue">Value to test for limit violation.</param>
        /// <returns>True if in allowed range.</returns>
        public bool IsValid(IComparable testValue)
        {
            // A non-string testValue becomes null, so the error function must accept a null value.
            string value = testValue as string;
            // Valid means the error function returned null. An empty string counts as an error.
            return _getErrorFunc(value, _siblingParameter) == null;
        } // IsValid
        #endregion

        #region IParameterLimiterWithError Members

        /// <summary>
        /// Gets the current error message if there is a problem with
        /// the provided new value based on the limiter's function.
        /// </summary>
        /// <param name="testValue">The value to check for limit violations.</param>
        /// <returns>If an error string, otherwise null</returns>
        public string GetValidationError(IComparable testValue)
        {
            // Because this is a pull-type error check instead of a push, we don't get a chance
            // to notify the parameter that it updated. The closest we can do is test if our internal
            // state (previousErrorText) changed. This test might still fail to spot some changes,
            // but that's not a serious problem - some of the GUI might not update in the rare event
            // that another control caused a sibling parameter change. A simple change, even 
            // an apparently innocuous event like reloading parameter values from config causes
            // a change to this property and this code kicks in to update the whole GUI.
            string value = testValue as string;
            // The first call after construction compares against null, so any non-null error
            // counts as a change.
            string error = _getErrorFunc(value, _siblingParameter);
            bool isChanged = error != _previousErrorText;
            _previousErrorText = error;

            // A broadcast on the sibling can cause another validation pull. The loop ends because
            // the stored error now matches the new result.
            if (isChanged && _siblingParameter != null)
            {
                _siblingParameter.BroadcastAllChangeNotifications();
            }

            return error;
        }

        #endregion
    } // StringValueLimiter
} // BelleRo.Utilities.Parameters
