using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace SoftMaxPro.ReaderInterface.ExternalDataSupport
{
    /// <summary>
    /// A plug-in that offers commands on the external data of a plate section, in groups.
    /// </summary>
    public interface IExternalDataCommands
    {
        IEnumerable<IExternalDataCommandsGroup> Groups { get; }
    }

    /// <summary>
    /// Commands shown together: a group of more than one command becomes a drop-down menu.
    /// </summary>
    public interface IExternalDataCommandsGroup
    {
        string Name { get; }
        BitmapImage SmallBitmap { get; }
        IEnumerable<IExternalDataCommand> Commands { get; }
    }
}
