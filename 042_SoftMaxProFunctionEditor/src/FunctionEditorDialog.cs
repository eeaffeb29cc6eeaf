namespace SoftMaxPro.FunctionEditor {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using DocumentModelWrapper;
	using GALRARIX.SoftMaxPro.CommonWpfLibrary;
	///<summary>
	/// This class represent the Function Editor. this allows to create, edit the MDS, data analysis 
	/// and non-linear regression fuctions.
	///</summary>
	public partial class FunctionEditorDialog : CustomizableWindow {
		/// <summary>
		/// Help Command Object to display application help file.
		/// </summary>
		public static RoutedCommand HelpCommand = new RoutedCommand();
		/// <summary>
		/// FunctionEditorDialog view model.
		/// </summary>
		private readonly FunctionEditorViewModel mFunctionEditorViewModel;
		/// <summary>
		/// The function container.
		/// </summary>
		private IFunctionDescriptorContainer mFunctionContainer;
		/// <summary>
		/// Active Text Box
		/// </summary>
		private TextBox mActiveTextBox;
		/// <summary>
		/// Active JGrid cell.
		/// </summary>
		private DataGridCell mActiveJGridCell;
		///<summary>
		/// This is the public constructor for the dialog constructor.
		/// I stores function lists as well as adds a reference to functions being edited in case
		/// one would want to edit their properties.
		///</summary>
		public FunctionEditorDialog
			(
			IFunctionDescriptorContainer functionContainer
			){
			// The container is kept so that OK can commit the edits back into the same container
			// the view models were built from.
			mFunctionContainer = functionContainer;
			mFunctionEditorViewModel = new FunctionEditorViewModel(functionContainer);
			// The DataContext is set before InitializeComponent so the bindings declared in XAML
			// resolve against the view model as soon as they are created.
			DataContext = mFunctionEditorViewModel;
			// The named controls used below only exist after this call, so the tab data contexts,
			// validators and tags must be assigned after it.
			InitializeComponent();
			// assign data context to each of the pages
			tabExplicit.DataContext = mFunctionEditorViewModel.ExplicitViewModel;
			// Each tab binds FunctionName, FormulaActive and SyntaxMessage against its own page
			// view model, not the dialog view model.
			tabImplicit.DataContext = mFunctionEditorViewModel.ImplicitViewModel;
			tabDifferential.DataContext = mFunctionEditorViewModel.DifferentialViewModel;
			// set the is valid name checkers for each page
			mFunctionNameValidator.IsNameAlreadyExist = mFunctionEditorViewModel.IsFunctionNameExistHandler;
			mFunctionNameValidator.OriginalName = String.Empty;
			// no limit on the number of characters other than the file path to display the errors to user
			mFunctionNameValidator.MaximumCharacters = int.MaxValue;
			mImplicitFunctionNameValidator.IsNameAlreadyExist = mFunctionEditorViewModel.IsFunctionNameExistHandler;
			mImplicitFunctionNameValidator.OriginalName = String.Empty;
			// no limit on the number of characters other than the file path to display the errors to user
			mImplicitFunctionNameValidator.MaximumCharacters = int.MaxValue;
			mDifferentialFunctionNameValidator.IsNameAlreadyExist = mFunctionEditorViewModel.IsFunctionNameExistHandler;
			mDifferentialFunctionNameValidator.OriginalName = String.Empty;
			// no limit on the number of characters other than the file path to display the errors to user
			mDifferentialFunctionNameValidator.MaximumCharacters = int.MaxValue;
			// The tags are how the check-syntax handlers know which formula a text box holds. The
			// name boxes get no tag, so focusing them leaves Check Syntax disabled.
			SetFormulaTextBoxTagsExplicit();
			SetFormulaTextBoxTagsDifferential();
			// select the tab based on the default function kind
			tabControl.SelectedIndex = 
					mFunctionEditorViewModel.GetIndexOfDefaultKind();
		}


		/// <summary>
		/// Handles the Click event of the Cancel buttons.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void DoCancel
				(
				object sender,
				RoutedEventArgs e
				){
			// indicate to the calling modal of a cancel action
			this.DialogResult = false;
			this.Close();
		}
		/// <summary>
		/// Handles the Click event of the OK buttons.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void DoOK
				(
				object sender,
				RoutedEventArgs e
				){
			// indicate to the calling modal function of a OK action
			this.DialogResult = true;
			// In WPF, setting DialogResult is only allowed on a window shown with ShowDialog and
			// already ends the modal loop. The commit runs after Close returns and uses the stored
			// container.
			this.Close();
			mFunctionEditorViewModel.CommitChanges(mFunctionContainer);
		}
		/// <summary>
		/// Handles the Click event of the button Add explicit buttons.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void buttonAddExplicitClick
				(
				object sender,
				RoutedEventArgs e
				){
			// New names come from the dialog view model so they stay unique across all three
			// kinds.
			mFunctionEditorViewModel.ExplicitViewModel.AddDescriptor(
					mFunctionEditorViewModel.GetNextFunctionName());
			textBoxFunctionFormula.Focus();
		}
		/// <summary>
		/// Handles the Click event of the button Add implicit buttons.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void buttonAddImplicitClick
				(
				object sender,
				RoutedEventArgs e
				){
			mFunctionEditorViewModel.ImplicitViewModel.AddDescriptor(
					mFunctionEditorViewModel.GetNextFunctionName());
			textBoxFunctionFormulaImplicit.Focus();
		}
		/// <summary>
		/// Handles the Click event of the button Add differential buttons.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void buttonAddDifferentialClick
				(
				object sender,
				RoutedEventArgs e
				){
			mFunctionEditorViewModel.DifferentialViewModel.AddDescriptor(
					mFunctionEditorViewModel.GetNextFunctionName());
			// x0 is the first field of a differential function, so focus moves there instead of to
			// a formula box.
			textBoxx0.Focus();
		}
		/// <summary>
		/// Handles the Click event of the Delete button for the explicit page.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void buttonDeleteExplicitClick
				(
				object sender,
				RoutedEventArgs e
				) {
			mFunctionEditorViewModel.ExplicitViewModel.DeleteSelectedDescriptor();
		}
		/// <summary>
		/// Handles the Click event of the Delete button for the implicit page.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void buttonDeleteImplicitClick
				(
				object sender,
				RoutedEventArgs e
				){
			mFunctionEditorViewModel.ImplicitViewModel.DeleteSelectedDescriptor();
		}
		/// <summary>
		/// Handles the Click event of the Delete button for the differential page.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void buttonDeleteDifferentialClick
				(
				object sender,
				RoutedEventArgs e
				){
			mFunctionEditorViewModel.DifferentialViewModel.DeleteSelectedDescriptor();
		}
		/// <summary>
		/// Handles the Click event of the Duplicate button for the explicit page.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void buttonDuplicateExplicitClick
				(
				object sender,
				RoutedEventArgs e
				){
			mFunctionEditorViewModel.ExplicitViewModel.DuplicateSelectedDescriptor(
					mFunctionEditorViewModel.GetNextFunctionName());
			textBoxFunctionFormula.Focus();
		}
		/// <summary>
		/// Handles the Click event of the Duplicate button for the implicit page.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void buttonDuplicateImplicitClick
				(
				object sender,
				RoutedEventArgs e
				){
			mFunctionEditorViewModel.ImplicitViewModel.DuplicateSelectedDescriptor(
					mFunctionEditorViewModel.GetNextFunctionName());
			textBoxFunctionFormulaImplicit.Focus();
		}
		/// <summary>
		/// Handles the Click event of the Duplicate button for the differential page.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void buttonDuplicateDifferentialClick
				(
				object sender,
				RoutedEventArgs e
				){
			mFunctionEditorViewModel.DifferentialViewModel.DuplicateSelectedDescriptor(
					mFunctionEditorViewModel.GetNextFunctionName());
			textBoxx0.Focus();
		}
		/// <summary>
		/// Handles the Click event of the check syntax explicit page button.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void buttonCheckSyntaxExplicitClick
				(
				object sender,
				RoutedEventArgs e
				) {
			// The Tag is null when the function name box was focused last, and there is then no
			// formula to check.
			if (mActiveTextBox != null && mActiveTextBox.Tag != null) {
				mFunctionEditorViewModel.ExplicitViewModel.CheckSyntax(
						(ExplicitFunctionEditorViewModel.FormulaSpecifier)mActiveTextBox.Tag);
			}
		}
		/// <summary>
		/// Handles the Click event of the check syntax implicit page button.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void buttonCheckSyntaxImplicitClick
				(
				object sender,
				RoutedEventArgs e
				){
			mFunctionEditorViewModel.ImplicitViewModel.CheckSyntax();
		}
		/// <summary>
		/// Handles the Click event of the check syntax differential page button.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void buttonCheckSyntaxDifferentialClick
				(
				object sender,
				RoutedEventArgs e
				){
			// mActiveTextBox and mActiveJGridCell are never both set. The focus handlers clear the
			// other one, so this branch order decides whether a text box or a grid cell is
			// checked.
			if (mActiveTextBox != null) {
				if (mActiveTextBox.Tag != null) {
					mFunctionEditorViewModel.DifferentialViewModel.CheckSyntax(
							(DifferentialFunctionViewModel.FormulaSpecifier)mActiveTextBox.Tag);
				}
			} else if (mActiveJGridCell != null) {
				if (JGrid.SelectedCells.Count > 0) {
					DataGridCellInfo gridCellInfo = JGrid.SelectedCells[0];
					var rowView =
							gridCellInfo.Item as DifferentialFunctionViewModel.JInfo;
					// DisplayIndex follows the visible column order, so if the user reorders
					// columns a different column is treated as the function column.
					const int kFunctionColumnIndex = 1;
					if (mActiveJGridCell.Column.DisplayIndex == kFunctionColumnIndex) {
						// The grid row is checked by its RowIndex, not by a formula specifier like
						// the text boxes.
						mFunctionEditorViewModel.DifferentialViewModel.CheckSyntax(rowView.RowIndex);
					}
				}
			}
		}
		/// <summary>
		/// Sets the Explicit Formula TextBox Tag.
		/// </summary>
		private void SetFormulaTextBoxTagsExplicit() {
			// Each tag must be an ExplicitFunctionEditorViewModel.FormulaSpecifier, because
			// buttonCheckSyntaxExplicitClick casts the Tag to that type.
			textBoxFunctionFormula.Tag =
					ExplicitFunctionEditorViewModel.FormulaSpecifier.f;
			textBoxFunctionFormulaDfdA.Tag =
					ExplicitFunctionEditorViewModel.FormulaSpecifier.dfdA;
			textBoxFunctionFormulaDfdB.Tag =
					ExplicitFunctionEditorViewModel.FormulaSpecifier.dfdB;
			textBoxFunctionFormulaDfdC.Tag =
					ExplicitFunctionEditorViewModel.FormulaSpecifier.dfdC;
			textBoxFunctionFormulaDfdD.Tag =
					ExplicitFunctionEditorViewModel.FormulaSpecifier.dfdD;
			textBoxFunctionFormulaDfdG.Tag =
					ExplicitFunctionEditorViewModel.FormulaSpecifier.dfdG;
		}
		/// <summary>
		/// Sets the differential Formula TextBox Tag.
		/// </summary>
		private void SetFormulaTextBoxTagsDifferential() {
			// These tags are cast to DifferentialFunctionViewModel.FormulaSpecifier in
			// buttonCheckSyntaxDifferentialClick, so they must stay that enum type.
			textBoxx0.Tag =
					DifferentialFunctionViewModel.FormulaSpecifier.x0;
			textBoxf0.Tag =
					DifferentialFunctionViewModel.FormulaSpecifier.f0;
			textBoxfdfdx.Tag =
					DifferentialFunctionViewModel.FormulaSpecifier.dfdx;
			textBoxdJdx.Tag =
					DifferentialFunctionViewModel.FormulaSpecifier.dJdx;
		}
		/// <summary>
		/// Handles the text change event of the active explicit formula element.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="TextChangedEventArgs"/> instance containing the event data.</param>
		private void ExplicitActiveFormulaTextChanged
				(
				object sender,
				TextChangedEventArgs e
				){
			// clear the syntax error message whenever the formula is changed.
			mFunctionEditorViewModel.ExplicitViewModel.SyntaxMessage = String.Empty;
		}
		/// <summary>
		/// Handles the text change event of the active implicit formula element.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="TextChangedEventArgs"/> instance containing the event data.</param>
		private void ImplicitActiveFormulaTextChanged
				(
				object sender,
				TextChangedEventArgs e
				){
			// clear the syntax error message whenever the formula is changed.
			mFunctionEditorViewModel.ImplicitViewModel.SyntaxMessage = String.Empty;
		}
		/// <summary>
		/// Handles the text change event of the active differential formula element.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="TextChangedEventArgs"/> instance containing the event data.</param>
		private void DifferentialActiveFormulaTextChanged
				(
				object sender,
				TextChangedEventArgs e
				){
			// clear the syntax error message whenever the formula is changed.
			mFunctionEditorViewModel.DifferentialViewModel.SyntaxMessage = String.Empty;
		}
		/// <summary>
		/// Handles the GotKeyboardFocus event of the explicit textBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="KeyboardFocusChangedEventArgs"/> instance containing the event data.</param>
		private void ExplicitTextBoxGotKeyboardFocus
				(
				object sender,
				KeyboardFocusChangedEventArgs e
				){
			// The message is cleared only when focus moves to a different box. Focusing the same
			// box again keeps the last syntax result visible.
			if (mActiveTextBox != e.Source) {
				mActiveTextBox = e.Source as TextBox;
				// clear the syntax error message wherever the active textbox changes.
				mFunctionEditorViewModel.ExplicitViewModel.SyntaxMessage = String.Empty;
			}
			// Check Syntax is enabled only for boxes carrying a formula tag.
			mFunctionEditorViewModel.ExplicitViewModel.FormulaActive =
					mActiveTextBox != null && mActiveTextBox.Tag != null;
			// Focusing a text box ends grid-cell tracking, so the next syntax check uses this box.
			mActiveJGridCell = null;
		}
		/// <summary>
		/// Handles the GotKeyboardFocus event of the implicit textBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="KeyboardFocusChangedEventArgs"/> instance containing the event data.</param>
		private void ImplicitTextBoxGotKeyboardFocus
				(
				object sender,
				KeyboardFocusChangedEventArgs e
				)
		{
			if (mActiveTextBox != e.Source)
			{
				mActiveTextBox = e.Source as TextBox;
				// clear the syntax error message wherever the active textbox changes.
				mFunctionEditorViewModel.ImplicitViewModel.SyntaxMessage = String.Empty;
			}
			// The implicit page has a single formula, so only its formula box enables Check
			// Syntax. The name box does not.
			mFunctionEditorViewModel.ImplicitViewModel.FormulaActive =
					mActiveTextBox == textBoxFunctionFormulaImplicit;
			mActiveJGridCell = null;
		}
		/// <summary>
		/// Handles the GotKeyboardFocus event of the differential textBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="KeyboardFocusChangedEventArgs"/> instance containing the event data.</param>
		private void DifferentialTextBoxGotKeyboardFocus
				(
				object sender,
				KeyboardFocusChangedEventArgs e
				){
			if (mActiveTextBox != e.Source) {
				mActiveTextBox = e.Source as TextBox;
				// clear the syntax error message wherever the active textbox changes.
				mFunctionEditorViewModel.DifferentialViewModel.SyntaxMessage = String.Empty;
			}
			// x0, f0, df/dx and dJ/dx are all tagged, so any of them enables Check Syntax, while
			// the name box does not.
			mFunctionEditorViewModel.DifferentialViewModel.FormulaActive =
					mActiveTextBox != null && mActiveTextBox.Tag != null;
			mActiveJGridCell = null;
		}
		/// <summary>
		/// Handles the IsVisibleChanged event of the textBoxFunctionFormula control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
		private void textBoxFunctionFormula_IsVisibleChanged
				(
				object sender,
				DependencyPropertyChangedEventArgs e
				){
			// Focus is deferred through the dispatcher because an element that has just become
			// visible may not take focus until layout has run.
			if ((bool)e.NewValue) {
				Dispatcher.BeginInvoke(
						(Action)(() => textBoxFunctionFormula.Focus()),
						null);
			}
		}
		/// <summary>
		/// Handles the IsVisibleChanged event of the textBoxFunctionFormulaImplicit control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
		private void textBoxFunctionFormulaImplicit_IsVisibleChanged
				(
				object sender,
				DependencyPropertyChangedEventArgs e
				){
			if ((bool)e.NewValue) {
				Dispatcher.BeginInvoke(
						(Action)(() => textBoxFunctionFormulaImplicit.Focus()),
						null);
			}
		}
		/// <summary>
		/// Handles the IsVisibleChanged event of the textBoxx0 control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
		private void textBoxx0_IsVisibleChanged
				(
				object sender,
				DependencyPropertyChangedEventArgs e
				){
			if ((bool)e.NewValue) {
				Dispatcher.BeginInvoke(
						(Action)(() => textBoxx0.Focus()),
						null);
			}
		}
		/// <summary>
		/// Handles the GotKeyboardFocus event of the JGrid control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="KeyboardFocusChangedEventArgs"/> instance containing the event data.</param>
		private void JGrid_GotKeyboardFocus
				(
				object sender,
				KeyboardFocusChangedEventArgs e
				){
			// Clearing the text box sends the next differential syntax check to the grid branch.
			mActiveTextBox = null;
			// e.NewFocus may be an element inside a cell rather than the cell itself. In that case
			// the previously tracked cell is kept.
			var newDataGridCell = e.NewFocus as DataGridCell;
			if (newDataGridCell != null && mActiveJGridCell != newDataGridCell) {
				mActiveJGridCell = newDataGridCell;
				mFunctionEditorViewModel.DifferentialViewModel.SyntaxMessage = String.Empty;
			}
			// The button stays enabled for any focused cell. The column is only tested when the
			// syntax check runs.
			mFunctionEditorViewModel.DifferentialViewModel.FormulaActive =
					mActiveJGridCell != null;
		}
		/// <summary>
		/// Handles the PreviewKeyDown event of the JGrid control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
		private void JGrid_PreviewKeyDown
				(
				object sender,
				KeyEventArgs e
				){
			// Typing in the function column can change a formula without a TextChanged on a tagged
			// box, so the stale message is cleared here instead.
			const int kFunctionColumnIndex = 1;
			if (mActiveJGridCell != null &&
					mActiveJGridCell.Column.DisplayIndex == kFunctionColumnIndex) {
				mFunctionEditorViewModel.DifferentialViewModel.SyntaxMessage = String.Empty;
			}
		}
		/// <summary>
		/// Handles the Pasting event of the JGrid control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="DataObjectPastingEventArgs"/> instance containing the event data.</param>
		private void JGrid_Pasting
				(
				object sender,
				DataObjectPastingEventArgs e
				){
			// Pasting into the function column clears the message for the same reason as typing
			// does.
			const int kFunctionColumnIndex = 1;
			if (mActiveJGridCell != null &&
					mActiveJGridCell.Column.DisplayIndex == kFunctionColumnIndex) {
				mFunctionEditorViewModel.DifferentialViewModel.SyntaxMessage = String.Empty;
			}
		}
		/// <summary>
		/// Handles the help requested event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">
		/// The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.
		/// </param>
		private void FunctionEditorHelp_Executed
				(
				object sender,
				ExecutedRoutedEventArgs e
				) {
			// All three Help buttons share HelpCommand, so the command source is used to choose
			// the topic.
			if (e.Source.Equals(buttonHelpExplicit)) {
				NavigateToHelpFile(Properties.Resources.FunctionEditorExplicitHelpID);
			} else if (e.Source.Equals(buttonHelpImplicit)) {
				NavigateToHelpFile(Properties.Resources.FunctionEditorImplicitHelpID);
			} else if(e.Source.Equals(buttonHelpDifferential)) {
				NavigateToHelpFile(Properties.Resources.FunctionEditorDifferentialHelpID);
			}
		}
		/// <summary>
		/// Handles the user key press events.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
		private void CustomizableWindow_KeyDown
				(
				object sender,
				KeyEventArgs e
				){
			// IsKeyDown is tested instead of e.Key, so F1 also triggers while held together with a
			// different key being reported.
			if (e.KeyboardDevice.IsKeyDown(Key.F1)) {
				// The indexes follow the XAML tab order: Explicit, Implicit, Differential.
				// Reordering the tabs requires updating these cases.
				switch (tabControl.SelectedIndex) {
					case 0:
						NavigateToHelpFile(Properties.Resources.FunctionEditorExplicitHelpID);
						return;
					case 1:
						NavigateToHelpFile(Properties.Resources.FunctionEditorImplicitHelpID);
						return;
					case 2:
						NavigateToHelpFile(Properties.Resources.FunctionEditorDifferentialHelpID);
						return;
				}
			}
		}
		///<summary>
		/// This method navigates to the help files with the help ID supplied as argument to the method.
		///</summary>
		/// <param name="ID">The identifier of the help file to navigate to.</param>
		private static void NavigateToHelpFile(
				String ID
				){
			// No owner control is passed, so the help is shown without a Windows Forms parent.
			SoftMaxPro.DynamicHelp.DynamicHelp.ShowHelpTopic(null, ID);
		}
	}
}
