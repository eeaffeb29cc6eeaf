/*
 * Extends ICommand with a Name string that can be read and set.
 */
using System.Windows.Input;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public interface INamedCommand : ICommand
    {
        string Name { get; set; }
    }
}
