using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// Ribbon group a reader command is shown in.
    /// </summary>
    public enum CommandGroup
    {
        Default,
        Instrument,
        Diagnostics,
        Internal,
        Transport,
        // Name the EmaxPlus model (183) uses.
        CommandButton,
        // Names the SpecL model (137) uses.
        Tertiary,
        // Names the LMB plug-in (075) uses.
        Action = 7,
        Advanced = 8
    }

    /// <summary>
    /// Size of a reader command's ribbon button.
    /// </summary>
    public enum ButtonSize
    {
        Large,
        Small,
        OneByOneSquare,
        OneByOneRoundedSquare,
        // Name the EmaxPlus model (183) uses.
        None,
        // Names the SpecL model (137) uses.
        Custom,
    }

    /// <summary>
    /// The commands (buttons and separators) a reader model adds to the ribbon.
    /// </summary>
    public interface IInternalReaderCommandsList
    {
        Collection<IInternalReaderCommandBase> GetCommandsList();
    }

    /// <summary>
    /// A reader command or a separator; CommandPosition is 1-based, 0 appends.
    /// </summary>
    public interface IInternalReaderCommandBase
    {
        string Name { get; }
        bool IsSeparator { get; }
        int CommandPosition { get; set; }
        CommandGroup Group { get; set; }
    }

    /// <summary>
    /// A reader command shown as a ribbon button.
    /// </summary>
    public interface IInternalReaderCommand : IInternalReaderCommandBase
    {
        event EventHandler ExecuteResponse;
        bool IsEnabled { get; set; }
        bool SuppressSetAllIsEnabled { get; set; }
        bool IsVisible { get; set; }
        string Shortcut { get; set; }
        CommandToolTip ToolTip { get; set; }
        double Width { get; set; }
        string Caption { get; set; }
        string SmallImage { get; set; }
        string LargeImage { get; set; }
        ButtonSize ButtonSize { get; set; }
        object CommandExecute { get; set; }
        object CommandStop { get; set; }
        object CommandStart { get; set; }
        string CommandTarget { get; set; }
        void OnCommandExecute(object sender, RoutedEventArgs e);
        void OnCommandStart(object sender, RoutedEventArgs e);
        void OnCommandStop(object sender, RoutedEventArgs e);
    }
}
