namespace SoftMaxPro.ViewController
{
  /// <summary>
  /// Controller that manages known commands for an group
  /// </summary>
  public interface IGroupCommandController
  {
    /// <summary>
    /// Gets a
    /// value indicating if delete column button should be active or not.
    /// </summary>
    bool IsDeleteColumnsEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if edit column button should be active or not.
    /// </summary>
    bool IsEditColumnsEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if cut columns button should be active or not.
    /// </summary>
    bool IsCutColumnsEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if copy Columns button should be active or not.
    /// </summary>
    bool IsCopyColumnsEnabled { get; }

    /// <summary>
    /// Gets a
    ///  value indicating if group column move is allowed
    /// </summary>
    bool IsGroupColumnMoveAllowed { get; }

    /// <summary>
    /// Gets a
    /// value indicating if new column button should be active or not.
    /// </summary>
    bool IsNewColumnsEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if groupColumnOperation like Hide,Delete, and Cut are enabled or not.
    /// </summary>
    bool IsGroupColumnOperationsPossible { get; }

    /// <summary>
    /// Gets a
    /// value indicating if hide column button should be active or not.
    /// </summary>
    bool IsHideColumnsEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if paste column button should be active or not.
    /// </summary>
    bool IsPasteColumnEnabled { get; }

    /// <summary>
    /// Gets a
    /// value indicating if auto size columns button should be active or not.
    /// </summary>
    bool IsAutoSizeColumnsEnabled { get; }
  }

  /// <summary>
  /// UI for a group section.
  /// </summary>
  public interface IGroupUI
  {
    /// <summary>
    /// Sets the parent plate's template to match the current Group Parameters,
    /// all Group Wells, and displays the Group Editing Environment.
    /// </summary>
    void EditGroupSection();
  }
}
