/*
 * Builds relay commands that also carry a gesture string, checking the name and both delegates in
 * the factory methods before handing them to the RelayCommand base.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using System;

namespace SoftMaxPro.ViewController
{
    internal class ContextRelayCommand : RelayCommand, IContextRelayCommand
    {
        /// <summary>
        /// This overload supplies an empty gesture, so commands without one still pass the same
        /// null checks.
        /// </summary>
        internal static IContextRelayCommand Generate(string commandName, Action<object> execute, Predicate<object> canExecute)
        {
            return Generate(commandName, string.Empty, execute, canExecute);
        }

        internal static IContextRelayCommand Generate(string commandName, string gesture, Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null) throw new ArgumentNullException(nameof(execute));
            if (canExecute == null) throw new ArgumentNullException(nameof(canExecute));
            if (commandName == null) throw new ArgumentNullException(nameof(commandName));
            // A null gesture becomes empty, so Gesture is never null when built through Generate;
            // calling the constructor directly skips this.
            var localGesture = gesture ?? string.Empty;

            return new ContextRelayCommand(commandName, localGesture, execute, canExecute);
        }

        internal ContextRelayCommand(string commandName, string gesture, Action<object> execute, Predicate<object> canExecute)
            : base(commandName, execute, canExecute)
        {

            Gesture = gesture;
        }

        public virtual string Gesture { get; private set; }
    }
}
