/*
 * Offers one process-wide ErrorHandlingImp, created in the static constructor, and a shortcut that
 * wraps an enum code and exception into a ComponentError and reports it without logOnly.
 */
using System;

namespace GALRARIX.CommonComponents.ErrorHandling
{
    public static class ErrorHandlingStatic
    {
        public static ErrorHandlingImp errorhandling;
        static ErrorHandlingStatic()
        {
            errorhandling = new ErrorHandlingImp();
        }

        public static Int32 SetLastError(Enum errorId, Exception ex)
        {
            IComponentError error = new ComponentError(errorId, ex);
            return errorhandling.SetLastError(error);
        }
    }
}
