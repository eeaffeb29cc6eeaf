using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;


namespace Nordanix.Controls
{

	/// <summary>
	/// Arranges dialog buttons in a row along the bottom of each parent, laying them out again
	/// whenever that parent lays out.
	/// </summary>
	public class DialogButtonManager : System.ComponentModel.Component, ISupportInitialize
	{
        #region Member Variables

		private DialogButtonCollection _Buttons;
		private bool _Initializing;
		private Point _Margins = new Point(8, 8);
		private StringAlignment _Alignment = StringAlignment.Center;
		private bool _UseDialogResult = true;
		/// <summary>
		/// Maps each parent control to the list of its managed buttons.
		/// </summary>
		private Hashtable forms = new Hashtable();

        #endregion

        #region Constructors

		public DialogButtonManager(System.ComponentModel.IContainer container)
		{
			if (container != null)
			{
				container.Add(this);
			}

			_Buttons = new DialogButtonCollection(this);
		}

		public DialogButtonManager() : this(null)
		{
		}

        #endregion

        #region Properties

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DialogButtonCollection Buttons
		{
			get { return _Buttons; }
		}

		public Point Margins
		{
			get { return _Margins; }
			set { 
				if (value != _Margins)
				{
					_Margins = value;
					PerformLayout(); 
				}
			}
		}

		protected bool ShouldSerializeMargins()
		{
			// The default is 8 by 8, matching the field initializer.
			return _Margins != new Point(8, 8);
		}

		[DefaultValue(StringAlignment.Center)]
		public StringAlignment Alignment
		{
            get { return _Alignment; }
			set { 
				if (value != _Alignment)
				{
					_Alignment = value;
					PerformLayout();
				}
			}
		}

		[DefaultValue(true)]
		public bool UseDialogResult
		{
			get { return _UseDialogResult; }
			set { _UseDialogResult = value; }
		}

        #endregion

        #region ISupportInitialize Members

		void System.ComponentModel.ISupportInitialize.BeginInit()
		{
			_Initializing = true;
		}

		void System.ComponentModel.ISupportInitialize.EndInit()
		{
			_Initializing = false;

			// Buttons added while initializing were skipped, so they are registered here once
			// their parents are set.
			foreach (DialogButton db in Buttons)
			{
				AddButton(db.Button);
			}
		}

        #endregion

        #region Methods

        internal void AddButton(Button button)
    {
      // Parameter Validation
      if( DesignMode || _Initializing || button==null ||
        button.Parent==null )
        return;

      // Determine Control Parent
      Control parent = button.Parent;

      // Determine & Create Child Buttons
      ArrayList parentButtons = (ArrayList)forms[parent];
      // The Layout handler is attached only once, when a parent's first button arrives.
      if( parentButtons==null )
            {
         parentButtons = new ArrayList();
         forms[parent] = parentButtons;
         parent.Layout += new LayoutEventHandler(LayoutButtons);
      }

      // Add Target Button to Button Collection
      parentButtons.Add(button);
    }

    internal void RemoveButton(Button button)
    {
      // Parameter Validation
      if( DesignMode || _Initializing || button==null ||
        button.Parent==null )
        return;

      // Determine Control Parent
      Control parent = button.Parent;

      // Determine & Create Child Buttons
      ArrayList parentButtons = (ArrayList)forms[parent];
      if( parentButtons==null )
        return;

      // Remove Target Button from Button Collection
      parentButtons.Remove(button);

      // If No Buttons Remain, Stop Handling Layout for Parent
      if( parentButtons.Count==0 )
      {
        // Unhooked only when the last button leaves, matching the single hook in AddButton.
        parent.Layout -= new LayoutEventHandler(LayoutButtons);
        forms.Remove(parent);
      }
    }

		public void PerformLayout()
		{
			// Enumerate Managed Containers
			foreach( object container in forms.Keys )
			{
				// Call LayoutButtons
				LayoutButtons(container, null);
			}
		}

		private void LayoutButtons(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			// Grab Button Collection
			ArrayList buttons = (ArrayList)forms[sender];

			// The sorter is one shared static, so the flag is set on every layout before sorting.
			ButtonSorter.Default.UseDialogResult = this.UseDialogResult;
			buttons.Sort(ButtonSorter.Default);

			// Grab Form
			Control control = sender as Control;

			// Set Initial Button Location
			int y, x, dx;
			x = this.Margins.X;
			// Every button is forced to 23 pixels high, so the row sits 23 plus the bottom margin
			// above the client edge.
			y = control.ClientSize.Height - 23 - this.Margins.Y;

			// Starts at minus one margin so the total has gaps only between buttons; e.g. two
			// 75-wide buttons with margin 8 give 158.
			dx = -this.Margins.X;
			// Enumerate Managed Buttons
			foreach( Button button in buttons )
			{
				// Increment x
				dx += button.Width + this.Margins.X;

				// Resize Button
				button.Height = 23;
			}

			// Relocate Buttons Based on Alignment
			switch (Alignment)
				{
				// Near alignment keeps the left margin set above; e.g. width 300 and row 158
				// centre at x 71.
				case StringAlignment.Center:
					x = (control.ClientSize.Width - dx)/2;
					break;
				case StringAlignment.Far:
					x = control.ClientSize.Width - dx - this.Margins.X;
					break;
				}

			// Enumerate Managed Buttons
			foreach( Button button in buttons )
			{
				// Set Button Properties
				button.Location = new Point(x, y);

				// Increment x
				x += button.Width + this.Margins.X;
			}
		}

		#endregion

        #region ButtonSorter

		private class ButtonSorter : IComparer
		{
			#region Framework Interface Implementations

			/// <summary>
			/// With dialog results, Cancel always sorts last; other buttons order by result value,
			/// ties by left position.
			/// </summary>
			int IComparer.Compare(object obj1, object obj2)
			{
				Button button1 = (Button)obj1;
				Button button2 = (Button)obj2;

				// Sort Based on Location or DialogResult
				if (!UseDialogResult)
				{
					// Sort on X Location Ascending
					return (button1.Left - button2.Left);
				}

				// Handle Cancel -- Sort Descending on X Location
				int result;
				result = (int)button1.DialogResult - (int)button2.DialogResult;

				// Check for Equal -- Account for Cancel
				if (result != 0)
				{
					// Check for Button2 == Cancel
					if (button2.DialogResult == DialogResult.Cancel)
					{
						// Button1 Should Come Later
						return (-1);
					}
					// Check for Button1 == Cancel
					else if (button1.DialogResult == DialogResult.Cancel)
					{
						// Button 1 Should Come First
						return (+1);
					}
				}
				else
				{
					// Sort on X Location Ascending
					return (button1.Left - button2.Left);
				}

				// Return Results
				return result;
			}

			#endregion

			public static ButtonSorter Default = new ButtonSorter();
            public bool UseDialogResult = true;
		}

        #endregion
	}
}
