using System;

namespace BelleRo.Utilities.Parameters
{
    /// <summary>
    /// A paramter value limiter that makes sure the given value is one of
    /// the set of the accompanying enumerated type.
    /// </summary>
    public class EnumLimit : IParameterLimit
    {
        /// <summary>
        /// Set only by CreateLimit, which has already checked that it is an enum type with at least
        /// one member.
        /// </summary>
        private Type _enumType;
        public static EnumLimit CreateLimit(Type enumType)
        {
            // A null enumType throws NullReferenceException here rather than ArgumentException.
            if (!enumType.IsEnum) 
            { 
                throw new ArgumentException("Expecting an enum type when creating a fixed enum"); 
            }

            System.Collections.IEnumerator enumItemsIterator
                = Enum.GetValues(enumType).GetEnumerator();
            enumItemsIterator.Reset();

            // The type is rejected if it has no members, because LimitValue falls back to the
            // first member.
            if (!enumItemsIterator.MoveNext())
            {
                throw new ArgumentException("Fixed enum type must have at least one element");
            }

            EnumLimit newLimiter = new EnumLimit{ _enumType = enumType };
            return newLimiter;
        }

        // This class is intended to be instantiated via the static create method.
        private EnumLimit()
        {
        }

        #region IFixedEnumLimiting Members

        /// <summary>
        /// Checks if the given value is a valid value based on the enumerate type.
        /// This test only makes sense if the type is an integer.
        /// </summary>
        /// <param name="testValue">The value to check against the enumerated type.</param>
        /// <returns>True if the value is one of the enumerated values.</returns>
        public bool IsValid(IComparable testValue)
        {
            // Enum.IsDefined throws ArgumentException if testValue is neither the enum type, its
            // underlying type nor a string. For example, a long tested against an int-based enum
            // throws rather than returning false.
            return Enum.IsDefined(_enumType, testValue);
        } // IsValid

        /// <summary>
        /// Returns the limited value (implements IParameterLimit.LimitValue).
        /// </summary>
        /// <param name="testValue">The value to limit.</param>
        /// <returns>the limited value (not possible to exceed limits with this limiter).</returns>
        public object LimitValue(object testValue)
        {
            // Only a boxed int is accepted, not the enum type itself or any other integer width. A
            // null testValue throws NullReferenceException.
            if (testValue.GetType() != typeof (int)) 
            { 
                throw new ArgumentException("Expected integer", "testValue"); 
            }
            if (IsValid((IComparable) testValue)) { return testValue; }

            System.Collections.IEnumerator enumItemsIterator
                = Enum.GetValues(_enumType).GetEnumerator();
            enumItemsIterator.Reset();

            // An out-of-range value is replaced by the first value from Enum.GetValues, which
            // sorts by underlying value, not by declaration order. For example, with members B = 2
            // and A = 1, the value 7 becomes A.
            if (enumItemsIterator.MoveNext())
            {
                return enumItemsIterator.Current;
            }
            else
            {
                throw new ArgumentException("Enum limiter is based on an enum without values");
            }
        }
        #endregion
    }
}
