using System;
using System.Collections.Generic;
using System.Linq;

namespace BelleRo.Utilities
{
	/// <summary>
	/// The undo and redo stacks of one display. Each added item gets the next sequence number of
	/// a counter shared by all histories, so items of two histories can be ordered.
	/// </summary>
	public class UndoAndRedoItemHistory
	{
		private static int s_lastSequenceNumber;

		private readonly Stack<IUndoAndRedoItem> _undoItems = new Stack<IUndoAndRedoItem>();
		private readonly Stack<IUndoAndRedoItem> _redoItems = new Stack<IUndoAndRedoItem>();

		/// <summary>
		/// Raised after an item was added; a new action clears the redo stack.
		/// </summary>
		public event EventHandler ItemAdded;

		public bool IsUndoAvailable
		{
			get { return _undoItems.Count > 0; }
		}

		public bool IsRedoAvailable
		{
			get { return _redoItems.Count > 0; }
		}

		public IUndoAndRedoItem CurrentUndoItem
		{
			get { return _undoItems.Count > 0 ? _undoItems.Peek() : null; }
		}

		public IUndoAndRedoItem CurrentRedoItem
		{
			get { return _redoItems.Count > 0 ? _redoItems.Peek() : null; }
		}

		public void AddItem(IUndoAndRedoItem item)
		{
			item.SequenceNumber = System.Threading.Interlocked.Increment(ref s_lastSequenceNumber);
			_undoItems.Push(item);
			_redoItems.Clear();

			EventHandler temp = ItemAdded;
			if (temp != null)
			{
				temp(this, EventArgs.Empty);
			}
		}

		public void Undo()
		{
			if (_undoItems.Count == 0)
			{
				return;
			}

			IUndoAndRedoItem item = _undoItems.Pop();
			item.Undo();
			_redoItems.Push(item);
		}

		public void Redo()
		{
			if (_redoItems.Count == 0)
			{
				return;
			}

			IUndoAndRedoItem item = _redoItems.Pop();
			item.Redo();
			_undoItems.Push(item);
		}

		public void ClearRedo()
		{
			_redoItems.Clear();
		}

		/// <summary>
		/// Records the items that can be undone now, oldest first, as the undo states of the
		/// start-over item, and adds that item as the newest action.
		/// </summary>
		public void StartOver(IUndoAndRedoItem startOverItem)
		{
			foreach (IUndoAndRedoItem item in _undoItems.Reverse())
			{
				startOverItem.AddUndoState(item);
			}

			AddItem(startOverItem);
		}
	}
}
