/*
 * Wraps an action parameter so a WPF control can use it as its command; the two Create factories
 * hide those of ActionParameter so that callers receive a CommandParameter, and both pass
 * everything to the protected constructor.
 */
using System;
using System.Windows.Input;

namespace BelleRo.Utilities.Parameters.Windows
{
    /// <summary>
    /// An action parameter that WPF controls can bind to as their command.
    /// </summary>
    public class CommandParameter : ActionParameter, ICommand
    {
        public static new CommandParameter Create(ParameterSuite container, string id, string displayName,
                                                  string description, Action<object> action)
        {
            // A parameter created this way is modifiable, visible, available and overridable.
            return new CommandParameter(container, id, displayName, description, action, Facets.Modifiable | Facets.Visible | Facets.Available | Facets.Overridable);
        }

        public static new CommandParameter Create(ParameterSuite container, string id, string displayName,
                                                  string description, Action<object> action, Facets facets)
        {
            // The caller's facets are used as given, with no defaults added.
            return new CommandParameter(container, id, displayName, description, action, facets);
        }

        /// <summary>
        /// Being protected, this constructor is reached only through Create or a subclass.
        /// </summary>
        protected CommandParameter(ParameterSuite container, string id, string displayName, string description,
                                   Action<object> action, Facets facets)
            : base(container, id, displayName, description, action, facets)
        {
        }
    }
}
