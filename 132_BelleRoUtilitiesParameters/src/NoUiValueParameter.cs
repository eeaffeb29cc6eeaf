using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities.Parameters
{
    /// <summary>
    /// Creates a parameter that does not have UI properties.
    /// </summary>
    /// <typeparam name="T">The type of the Parameter.</typeparam>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", 
        Justification = "Reviewed. Suppression is OK here.")]
    public class NoUiValueParameter<T> : ValueParameter<T>
        where T : IComparable
    {
        #region Creation and Support

        /// <summary>
        /// Creates a new valueParameter and adds to list for use on check-and-reject signals.
        /// </summary>
        /// <param name="container">The client's containing object.</param>
        /// <param name="id">The unique ID.</param>
        /// <param name="defaultValue">The default value of the parameter when first created.</param>
        /// <returns>The new value parameter or exception thrown if a parameter with the desired ID already exists.</returns>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        public static NoUiValueParameter<T> Create(ParameterSuite container, string id, T defaultValue)
        {
            // Uses empty display name and description because this type carries no UI text. Unlike
            // the base Create, the default facets leave out Visible.
            return new NoUiValueParameter<T>(
                    container,
                    id,
                    string.Empty,
                    string.Empty,
                    Facets.Modifiable | Facets.Available | Facets.Overridable,
                    defaultValue,
                    null,
                    null);
        }

        /// <summary>
        /// Creates a new valueParameter and adds to list for use on check-and-reject signals.
        /// </summary>
        /// <param name="container">The client's containing object.</param>
        /// <param name="id">The unique ID.</param>
        /// <param name="facets">The initialized facets flagstate.</param>
        /// <param name="defaultValue">The default value of the parameter when first created.</param>
        /// <returns>The new value parameter or exception thrown if a parameter with the desired ID already exists.</returns>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        public static NoUiValueParameter<T> Create(ParameterSuite container, string id, Facets facets, T defaultValue)
        {
            // Same as the three-argument Create except that the caller supplies the facets.
            // Display name and description are still forced to empty.
            return new NoUiValueParameter<T>(
                    container,
                    id,
                    string.Empty,
                    string.Empty,
                    facets,
                    defaultValue,
                    null,
                    null);
        }

        /// <summary>
        /// Creates a new valueParameter and adds to list for use on check-and-reject signals. 
        /// This version of Create always throws a not supported exception.
        /// </summary>
        /// <param name="container">The client's containing object.</param>
        /// <param name="id">The unique ID.</param>
        /// <param name="displayName">The name visible to the user via the UI.</param>
        /// <param name="description">the description to show in the UI.</param>
        /// <param name="defaultValue">The default value of the parameter when first created.</param>
        /// <returns>Never returns; always throws.</returns>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        public static NoUiValueParameter<T> Create(ParameterSuite container, string id, string displayName, string description, T defaultValue)
        {
            // Overloads that take a display name or description are deliberately rejected, so
            // nothing that carries UI text can be created through this type. The arguments are
            // never read.
            throw new NotSupportedException("This constructor not supported on NoUiParameter class");
        }

        /// <summary>
        /// Creates a new valueParameter and adds to list for use on check-and-reject signals. 
        /// This version of Create always throws a not supported exception.
        /// </summary>
        /// <param name="container">The client's containing object.</param>
        /// <param name="id">The unique ID.</param>
        /// <param name="displayName">The name visible to the user via the UI.</param>
        /// <param name="description">the description to show in the UI.</param>
        /// <param name="facets">The initialized facets flagstate.</param>
        /// <param name="defaultValue">The default value of the parameter when first created.</param>
        /// <param name="limiter">An IParameterLimiter (not an IParameterLimiterWithError).</param>
        /// <param name="setValueAction">The action to execute on any change of the control's Value property.</param>
        /// <returns>Never returns; always throws.</returns>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        public static NoUiValueParameter<T> Create(
            ParameterSuite container,
            string id,
            string displayName,
            string description,
            Facets facets,
            T defaultValue,
            IParameterLimit limiter,
            Action<ValueParameter<T>> setValueAction)
        {
            // Overloads that take a display name or description are deliberately rejected. The
            // limiter and setValueAction arguments are also ignored, so callers needing them must
            // use a different type.
            throw new NotSupportedException("This constructor not supported on NoUiParameter class");
        }

        /// <summary>
        /// Constructs a new ValueParameter of type T and adds to list of parameters.
        /// </summary>
        /// <param name="container">The ParameterCollection to add to.</param>
        /// <param name="id">The GUID of the parameter.</param>
        /// <param name="displayName">The display name of the object.</param>
        /// <param name="description">The descriptive text show with this parameter.</param>
        /// <param name="facets">The initial facets values.</param>
        /// <param name="defaultValue">The mandatory default value.</param>
        /// <param name="limiter">An optional limit function.</param>
        /// <param name="setValueAction">An optional action when value is changed.</param>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        protected NoUiValueParameter(
            ParameterSuite container,
            string id,
            string displayName,
            string description,
            Facets facets,
            T defaultValue,
            IParameterLimit limiter,
            Action<ValueParameter<T>> setValueAction)
            : base(
                container,
                id,
                displayName,
                description,
                facets,
                defaultValue,
                limiter,
                setValueAction)
        {
            // Dependencies are disabled right after the base constructor has stored the default
            // value and the value action.
            DisallowDependencies();
        }

        #endregion

        #region Properties & Methods

        /// <summary>
        /// Sets the value of the implementation only if it has been changed and sets all the 
        /// update flags for a later broadcast of notifications.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        public override void SetValue(T newValue)
        {
            // Unlike the base SetValue, this calls ProtectedSetValue directly on the caller's
            // thread instead of going through AppContext.Invoke.
            try
            {
                ProtectedSetValue(newValue);
            }
            catch (ContextInvocationException exception)
            {
                // The failure is reported before it is wrapped. The wrapper message reads
                // InnerException.Message, so it assumes the caught exception always has an inner
                // exception.
                ComponentManager.ExceptionReporter.HandleException(exception, ExceptionStatus.Error);
                throw new TransactionFailedException("SetValue failed (" + ID + "). Details:" + exception.InnerException.Message, exception);
            }
        }

        /// <summary>
        /// Sets the value of the implementation with no regard to whether it's modifiable (only used internally).
        /// </summary>
        /// <param name="newValue">The new value.</param>
        public override void ForceSetValue(T newValue)
        {
            // Calls directly, like SetValue, so the override flag is set and cleared on the
            // caller's thread.
            try
            {
                ProtectedForceSetValue(newValue);
            }
            catch (ContextInvocationException exception)
            {
                ComponentManager.ExceptionReporter.HandleException(exception, ExceptionStatus.Error);
                // The message omits the ID, unlike SetValue's message.
                throw new TransactionFailedException("SetValue failed. Details:" + exception.InnerException.Message, exception);
            }
        }

        #endregion // Properties & Methods
    }
}
