/*
 * Exposes a callable action as a parameter that carries no value, so it can sit in a parameter
 * suite beside valued parameters. Serialization writes and reads only the "action" element through
 * the base prologue and epilogue. Execute runs the stored delegate only while the parameter is
 * both Modifiable and Available. Invocation failures are reported as critical and rethrown as
 * ParameterExecutionException. A change to the Modifiable facet also raises CanExecuteChanged, so
 * listeners can re-query CanExecute.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.BaseTypes;
using System.Xml.Linq;
using System.Xml;

namespace BelleRo.Utilities.Parameters
{
    public class ActionParameter : ParameterBase
    {
        public override void ToXml(XmlWriter xmlWriter)
        {
            // The epilogue is written only when the prologue returns true; nothing is written
            // between them because there is no value.
            if(ToXmlPrologue(xmlWriter, "action"))
            {
                ToXmlEpilogue(xmlWriter);
            }
        }

        public override void FromXml(XElement xmlElement)
        {
            FromXmlPrologue(xmlElement, "action");
        }

        public override void FromXml(XElement xmlElement, string newID)
        {
            FromXmlPrologue(xmlElement, "action", newID);
        }

        public static ActionParameter Create(ParameterSuite container, string id, string displayName,
                                              string description, Action<object> action)
        {
            // This overload defaults the facets to Modifiable, Visible, Available and Overridable.
            return new ActionParameter(container, id, displayName, description, action, Facets.Modifiable | Facets.Visible | Facets.Available | Facets.Overridable);
        }

        public static ActionParameter Create(ParameterSuite container, string id, string displayName,
                                              string description, Action<object> action, Facets facets)
        {
            return new ActionParameter(container, id, displayName, description, action, facets);
        }

        protected ActionParameter(ParameterSuite container, string id, string displayName, string description,
                               Action<object> action, Facets facets)
            : base(container, id, displayName, description, facets)
        {
            // Rejecting a null delegate here means Execute never has to check _action.
            if(action == null)
            {
                throw new ArgumentNullException("action");
            }
            _action = action;
        }

        private readonly Action<object> _action;

        public override void CopyValuesFrom(IParameterBase sourceItem)
        {
            //We allow this operation even when there is no GetIsModifiable ability
        }

        protected override void RaisePropertyChanged(Facets facet)
        {
            if(facet == Facets.Modifiable)
            {
                // Copying the event to a local first keeps a handler that unsubscribes between the
                // null check and the call from causing a null invocation.
                var tempEvent = CanExecuteChanged;

                if(tempEvent != null)
                {
                    tempEvent(this, new EventArgs());
                }
            }
            base.RaisePropertyChanged(facet);
        }

        public virtual event EventHandler CanExecuteChanged;

        public virtual void Execute(object parameter)
        {
            // Execute requires both facets, while CanExecute below checks only Modifiable, so this
            // can throw even when CanExecute returned true.
            if(!GetIsModifiable() || !GetIsAvailable())
            {
                throw new ParameterExecutionException(DisplayName + ": ActionParameter is not Modifiable or not Available\nModifiable State: " + GetIsModifiable() + ". Explanation:\n" + ModifiableExplanation);
            }
            try
            {
                // The argument is wrapped in a one-element array for AppContext.Invoke, and a
                // failure inside the action surfaces as ContextInvocationException.
                BelleRo.Utilities.BaseTypes.AppContext.Invoke(_action, new object[] { parameter });
            }
            catch(ContextInvocationException ciex)
            {
                // The failure is reported before it is wrapped and rethrown, so callers still see
                // it as a ParameterExecutionException.
                ComponentManager.ExceptionReporter.HandleException(ciex, ExceptionStatus.CriticalError);
                throw new ParameterExecutionException("Execution failed. Details:" + ciex.InnerException.Message, ciex);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "parameter")]
        public virtual bool CanExecute(object parameter)
        {
            return GetIsModifiable();
        }
    }
}
