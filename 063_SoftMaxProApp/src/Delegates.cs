using System;
using System.Windows;
using System.Windows.Controls;

namespace SoftMaxProApp
{
    /// <summary>
    /// SMP command delegate.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <returns>The result.</returns>
    public delegate string CommandEntered(string command);

    /// <summary>
    /// The add image context menu event handler.
    /// </summary>
    /// <param name="mainMenu">The context menu.</param>
    public delegate void AddImageContextMenuEvent(ContextMenu mainMenu);

    /// <summary>
    /// The add image event handler.
    /// </summary>
    public delegate void AddImageEvent();

    /// <summary>
    /// The add paste summary context menu event handler.
    /// </summary>
    /// <param name="mainMenu">The context menu.</param>
    public delegate void AddPasteSummaryContextMenuEvent(ContextMenu mainMenu);

    /// <summary>
    /// Event handler to add the section image to the context menu.
    /// </summary>
    /// <param name="mainMenu">The context.</param>
    public delegate void AddSectionImageContextMenuEvent(ContextMenu mainMenu);

    /// <summary>
    /// Signature that the gui must implement to provide window scroll info for a note.
    /// </summary>
    /// <param name="sender">The note in need of the info.</param>
    /// <param name="scrollOffset">The offset with which to update the window.</param>
    /// <param name="viewHeight">The view height.</param>
    internal delegate void GetNoteSectionScrollInfo(SectionBase sender, out double scrollOffset, out double viewHeight);

    /// <summary>
    /// Signature that the gui must implement to provide window scroll into delegates.
    /// </summary>
    /// <param name="scrollOffset">Offset as a percentage of the sense height.</param>
    /// <param name="viewHeight">Actual height of the window.</param>
    internal delegate void GetSectionScrollInfoDelegate(out double scrollOffset, out double viewHeight);

    /// <summary>
    /// Delegate signature for expanding child head/notes
    /// </summary>
    /// <param name="expand">True to display expanded; False to display collapsed</param>
    internal delegate void ExpandSections(bool expand);

    /// <summary>
    /// Delegate signature used to notify parent head that the child head/note has got focus
    /// </summary>
    internal delegate void OnGotFocusFromNote();

    /// <summary>
    /// Delegate to scroll the ActiveSectionHead into view
    /// </summary>
    internal delegate void ScrollActiveSectionIntoViewDelegate();

    /// <summary>
    /// Raised to refresh the notes toolbar from editor state carried in the event args.
    /// </summary>
    public delegate void UpdateNotesToolStrip(SoftMaxPro.ViewController.NoteEditorEventArgs e);
}
