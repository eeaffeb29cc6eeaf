/*
 * Carries one error as a component ID, an integer error ID, optional format arguments, an optional
 * exception and an optional link to an earlier error, forming a chain through LastError. A fresh
 * instance means success: no component and ErrorID 0.
 */
using System;

namespace GALRARIX.CommonComponents.ErrorHandling
{
    public class ComponentError : IComponentError
    {
        public ComponentError()
        {
            Clear();
        }

        /// <summary>
        /// When ex implements IComponentException, its own error becomes LastError and
        /// ErrorException stays null, so the chain takes the place of the raw exception. Other
        /// exceptions are kept in ErrorException. ErrorID is the enum's integer value.
        /// </summary>
        public ComponentError(System.Enum errorDescription, System.Exception ex = null)
        {
            ComponentID = errorDescription.GetComponentName();
            IComponentException iex = ex as IComponentException;
            if (ex != null && iex != null)
            {
                LastError = iex.GetLastError();
            }
            else
            {
                ErrorException = ex;
            }
            ErrorID = ErrorRegistrations.ConvertToErrorCode(errorDescription);
        }

        public ComponentError(System.Enum errorDescription, object[] args, System.Exception ex = null)
            : this(errorDescription, ex)
        {
            ErrorArgs = args;
        }

        void Clear()
        {
            ComponentID = null;
            ErrorID = (int)ErrorCommon.CodeSuccess;
            ErrorException = null;
            ErrorArgs = null;
        }

        /// <summary>
        /// Used by ComponentErrorRegistration to build a registry entry from a plain component
        /// string and code.
        /// </summary>
        internal ComponentError(string component, int errorID)
        {
            Clear();
            ComponentID = component;
            ErrorID = errorID;
        }

        #region public

        public string ComponentID { get; protected set; }

        public object [] ErrorArgs { get; protected set; }

        public IComponentError LastError { get; protected set; }
        
        static IComponentError GetFirstError(IComponentError error)
        {
            var err = error.LastError;
            if(err !=null)
            {
                return GetFirstError(err);
            }
            else
            {
                return error;
            }
        }

        /// <summary>
        /// Walks LastError links to the deepest error, e.g. for A linked to B linked to C it gives
        /// C; gives null when there is no LastError.
        /// </summary>
        public IComponentError FirstError 
        {
            get
            {
                if (LastError == null) return null;

                return GetFirstError(LastError);
            }
        }
        public Exception ErrorException { get; private set; }
        public int ErrorID { get; protected set; }
        #endregion
    }
}
