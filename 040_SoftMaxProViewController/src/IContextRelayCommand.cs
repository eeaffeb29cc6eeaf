using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// The sole purpose of this interface is to provide an interface for an INamedCommand which has a Gesture value. 
    /// This can be used elsewhere to provide custom context menu functionality.
    /// </summary>
    public interface IContextRelayCommand : INamedCommand, ICommand
    {
        /// <summary>The single word from Context Menu Text or Keys in Resources.  It describes the basic camelCased functionality of this command.</summary>
        /// <returns>The gesture value required by MenuContextCommand.
        /// This may be an empty string if no gesture has been assigned.</returns>
        string Gesture { get; }
    }
}
