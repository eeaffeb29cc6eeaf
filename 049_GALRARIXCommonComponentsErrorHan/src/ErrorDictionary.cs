using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRARIX.CommonComponents.ErrorHandling
{
    ///<summary>
    /// Dictionary of registered errors
    ///</summary>
    class ErrorDictionary : Dictionary<String, ErrorList>
    {
        /// <summary>
        /// Static but set in every constructor; all instances share the last one created.
        /// </summary>
        private static IErrorFormatInterface s_defaultFormatting;
        public ErrorDictionary()
        {
            s_defaultFormatting = new DefaultErrorFormatting();
        }

        public virtual void AddError(ComponentErrorRegistration error)
        {
            // if there is no error , then go ahead and add it
            if (error is null) return;

            ErrorList errorList;

            // A null ComponentID throws here as a dictionary key.
            this.TryGetValue(error.ComponentID, out errorList);

            if (errorList != null)
            {
                var err = errorList.FindError(error);
                if (err != null)
                {
                    // The first registration of a component and code wins; later files cannot
                    // override its text.
                    return;  //Error already exist, do not over write it
                }
            }

            if (errorList is null)
            {
                errorList = new ErrorList();
            }

            errorList.AddUniqueError(error);

            // Stores the list back so a newly created list becomes visible.
            this[error.ComponentID] = errorList;
        }

        /// <summary>
        /// Looks up error information from dicitonary
        /// </summary>
        /// <param name="error"></param>
        /// <param name="includeException"></param>
        /// <param name="formatting"></param>
        /// <returns></returns>
        internal string GetErrorMessage(IComponentError error, bool includeException, IErrorFormatInterface formatting)
        {
            if (error is null) return null;
            ErrorList errorList;
            this.TryGetValue(error.ComponentID, out errorList);
            IRegisteredError registeredError = null;
            if (errorList != null)
            {
                registeredError = errorList.FindError(error);
            }

            // A caller-supplied formatter takes precedence over the default.
            if (!(formatting is null))
            {
                return formatting.FormatError(error, registeredError, includeException);
            }


            return s_defaultFormatting.FormatError(error, registeredError, includeException);
        }
    }
}
