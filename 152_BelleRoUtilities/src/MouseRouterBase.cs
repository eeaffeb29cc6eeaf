using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using BelleRo.Globals;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

namespace BelleRo.Utilities
{
	/// <summary>
	/// Simple base class for mouse routers to override
	/// </summary>
	[System.CLSCompliant(true)]
	public abstract class MouseRouterBase : IMouseRouter,  INotifyPropertyChanged
	{
		/// <summary>
		/// Handlers are kept in insertion order; AddHandler does not check for duplicates, so a
		/// handler can be added twice.
		/// </summary>
		private readonly Collection<IGridItemMouseHandler> _handlers = new Collection<IGridItemMouseHandler>();

		public PlaneLocation PlaneLocation { get; protected set; }

		public int MouseX { get; protected set; }

		public int MouseY { get; protected set; }

		protected Collection<IGridItemMouseHandler> Handlers
		{
			get { return this._handlers; }
		}

		public void AddHandler(IGridItemMouseHandler handler)
		{
			this._handlers.Add(handler);
		}

		public void RemoveHandler(IGridItemMouseHandler handler)
		{
			// Collection.Remove takes only the first match, so a handler added twice stays
			// registered once.
			if (this._handlers.Contains(handler))
			{
				this._handlers.Remove(handler);
			}
			// The cursor resets to the default on every removal, even when the handler was not
			// registered.
			this.MouseCursor = default(DVCursorType);
		}

		public abstract bool MouseDown(
			 object gridItem,
			 ImageDisplayLayer topDisplayLayer,
			 Point position,
			 MouseButtonEventArgs eventArgs);

		public abstract void MouseMove(
			 object gridItem,
			 ImageDisplayLayer topDisplayLayer,
			 Point position,
			 MouseEventArgs eventArgs);

		public abstract void MouseUp(
			 object gridItem,
			 ImageDisplayLayer topDisplayLayer,
			 Point position,
			 MouseButtonEventArgs eventArgs);

		public abstract void MouseLeave(
			 object gridItem,
			 MouseEventArgs eventArgs);

		public event EventHandler MouseOverInformationChanged;

		[SuppressMessage(
		  "Microsoft.Design",
		  "CA1030:UseEventsWhereAppropriate")]
		protected void RaiseMouseOverChangedEvent()
		{
			EventHandler mouseOverChanged = this.MouseOverInformationChanged;

			if (mouseOverChanged != null)
			{
				// Sent with null event args; handlers must not read the args.
				mouseOverChanged(this, null);
			}
		}

		private DVCursorType _itemCursor;

		/// <summary>
		/// Gets or sets the cursor graphic that will be rendered to the screen
		/// </summary>
		public DVCursorType MouseCursor
		{
			get
			{
				return this._itemCursor;
			}

			protected set
			{
				// Notifies only on an actual change, so setting the same cursor again raises no
				// event.
				if (this._itemCursor != value)
				{
					this._itemCursor = value;

					this._RaisePropertyChangedEvent("MouseCursor");
				}
			}
		}

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Implemented according to INotifyPropertyChanged, the event is raised when any property in this class changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the PropertyChanged event.
		/// </summary>
		/// <param name="propertyName">
		/// The name of the property that changed.
		/// </param>
		private void _RaisePropertyChangedEvent(string propertyName)
		{
			PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
			PropertyChangedEventHandler handler = this.PropertyChanged;

			if (handler != null)
			{
				handler(this, args);
			}
		}

		#endregion
	}
}
