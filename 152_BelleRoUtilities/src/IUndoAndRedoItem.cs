namespace BelleRo.Utilities
{
	/// <summary>
	/// One undoable action kept by an UndoAndRedoItemHistory. The states added describe what Undo
	/// and Redo restore; SequenceNumber orders the item among the actions of all histories.
	/// </summary>
	public interface IUndoAndRedoItem
	{
		void Undo();

		void Redo();

		void AddUndoState(object undoState);

		void AddRedoState(object redoState);

		int SequenceNumber { get; set; }
	}
}
