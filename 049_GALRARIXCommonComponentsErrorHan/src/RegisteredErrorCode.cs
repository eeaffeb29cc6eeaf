using System;

namespace GALRARIX.CommonComponents.ErrorHandling
{
    ///<summary>
    /// Marks an enum whose values are registered error codes of a component
    ///</summary>
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = false, Inherited = false)]
    public class RegisteredErrorCode : Attribute
    {
        /// <summary>
        /// Errors are grouped and looked up by this ID; an empty or null ID makes the enum skipped
        /// during registration.
        /// </summary>
        public string ComponentID { get; set; }

        public int SuccessValue { get; set; }

        /// <summary>
        /// Not read by any of the registration or formatting shown here.
        /// </summary>
        public int[] Warnings { get; set; }
    }
}
