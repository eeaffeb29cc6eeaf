/*
 * Extends the standard property-changed event arguments with an IsDuplicate flag that stays false
 * unless the two-argument constructor sets it.
 */
using System.ComponentModel;

namespace BelleRo.Utilities.Parameters
{
    public class ParameterPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        public ParameterPropertyChangedEventArgs(string propertyName) : base(propertyName) { }

        public ParameterPropertyChangedEventArgs(string propertyName, bool isDuplicate) : base(propertyName)
        {
            IsDuplicate = isDuplicate;
        }
        
        /// <summary>
        /// The private setter fixes the flag once construction finishes.
        /// </summary>
        public bool IsDuplicate { get; private set; }
    }
}
