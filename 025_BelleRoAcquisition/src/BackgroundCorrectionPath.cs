/*
 * A string parameter whose reads return a locally cached path rather than the base value.
 */
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Acquisition
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class BackgroundCorrectionPath : ValueParameter<string>
    {
        /// <summary>
        /// Changes only the local copy; the base value is untouched.
        /// </summary>
        public void SetBackgroundPath(string path)
        {
            _localValue = path;
        }
        public override string GetValue()
        {
            return _localValue;
        }
        public override void SetValueAsObject(object newValue)
        {
            // A non-string value leaves the local copy null.
            _localValue = newValue as string;
            base.SetValueAsObject(newValue);
        }
        public override object Value
        {
            get { return _localValue; }
            set { base.Value = value; }
        }
        private string _localValue = string.Empty;  
    }
}
