/*
 * Adds code-editor help to a RichTextBox that holds a formula: popups listing operators, parameter
 * hints, and a chain of accessor, section and experiment lists, plus background colouring of
 * tokens and errors. Once the TextBox and Referable setters are called, each text change reparses
 * the whole formula through the referable, reports it through the formula-changed delegate, and
 * then opens or closes popups based on the token just before the caret. Picking an entry replaces
 * that token in the document while the TextChanged handler is detached, so the edit does not
 * re-enter it. Colouring runs on a worker thread against a XAML copy of the document held in a
 * shared memory stream. The result is then loaded back into the text box on the UI thread.
 */
namespace SoftMaxPro.FormulaEditor
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using DocumentModelWrapper;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Documents;
	using System.Windows.Input;
	using System.Windows.Media;
	using FormulaEditor.ViewModel;

	public partial class Intellisense
	{
		/// <summary>
		/// Lets the worker thread queue EndClearErrors on the dispatcher, so the coloured copy is
		/// loaded back on the UI thread.
		/// </summary>
		private delegate void BackgroundDone();
		public void SetFormulaChangedDelegate(FormulaChanged inFormulaChanged)
		{
			// Called after every reparse in TextChanged(), whether or not a colouring pass is then
			// started.
			mFormulaChangedDelegate = inFormulaChanged;
		}
		public bool EnableIntellisense
		{
			get { return mEnableIntellisense; }
			// Turning help off only starts a colouring pass over the current tokens; turning it on
			// forces a full reparse and colouring through TextChanged().
			set
			{
				mEnableIntellisense = value;
				if(!value)
				{
					BeginClearErrors();
					return;
				}
				TextChanged();
			}
		}
		private FormulaChanged mFormulaChangedDelegate;
		private readonly OperatorViewModel mOperatorViewModel = new OperatorViewModel();
		private readonly ParameterListViewModel mParameterListViewModel = new ParameterListViewModel();
		private readonly AccessorListViewModel mAccessorListViewModel = new AccessorListViewModel();
		/// <summary>
		/// Kept in step with mCollectionAccessorListBox: index i in both lists is one column of the
		/// accessor, accessor-at, section, section-at, experiment chain.
		/// </summary>
		private readonly Collection<Popup> mCollectionAccessorPopup = new Collection<Popup>();
		private readonly Collection<PopupListBox> mCollectionAccessorListBox = new Collection<PopupListBox>();
		private const string parameterStart = "(";
		private const string parameterEnd = ")";
		private const char accessorOp = '!';
		private const char scopeOp = '@';
		private DocumentModelWrapper.IReferable mReferable;
		private RichTextBox mTextBox;
		/// <summary>
		/// The token before the caret at the last text change; SubstituteText uses its length to
		/// know how many characters to replace when an entry is picked.
		/// </summary>
		private string mLastEditedToken;
		bool mEnableIntellisense;
		/// <summary>
		/// Guards mMemoryStream, which the UI thread and the colouring thread both read and
		/// replace.
		/// </summary>
		private readonly object mMemoryStreamLock = new object();
		/// <summary>
		/// Result of the latest UpdateFormula; it decides whether hidden accessors may be offered
		/// and whether the colouring pass marks errors in red.
		/// </summary>
		private bool mIsParsingErrorFree = true;
		//Threads
		private Thread mClearError = null;
		/// <summary>
		/// Set by the UI thread to ask the colouring thread to stop; the next event is the thread's
		/// reply that it has stopped.
		/// </summary>
		private readonly ManualResetEvent mTerminateSyntaxThread = new ManualResetEvent(false);
		private readonly ManualResetEvent mSyntaxThreadTerminated = new ManualResetEvent(false);
		private MemoryStream mMemoryStream;

		/// <summary>
		/// Characters the parser cannot take in a bare name; a name holding any of them is wrapped
		/// in single quotes before it is inserted.
		/// </summary>
		private static readonly char[] mAccessorUnparseableCharacters = { '(', ')', ' ', '#', '$', '%', '/', '*', '?', '-' };

		public Intellisense()
		{
			InitializeComponent();
			mIntellisenseOperators.DataContext = mOperatorViewModel;
			mIntellisenseParameters.DataContext = mParameterListViewModel;
			InitializeListboxAccessors();
		}

		private void InitializeListboxAccessors()
		{
			mAccessorPopup.DataContext = mAccessorListViewModel;
			mAccessorAtPopup.DataContext = mAccessorListViewModel;
			mSectionPopup.DataContext = mAccessorListViewModel;
			mSectionAtPopup.DataContext = mAccessorListViewModel;
			mExperimentPopup.DataContext = mAccessorListViewModel;

			mCollectionAccessorPopup.Add(mAccessorPopup);
			mCollectionAccessorPopup.Add(mAccessorAtPopup);
			mCollectionAccessorPopup.Add(mSectionPopup);
			mCollectionAccessorPopup.Add(mSectionAtPopup);
			mCollectionAccessorPopup.Add(mExperimentPopup);

			mCollectionAccessorListBox.Add(mAccessors);
			mCollectionAccessorListBox.Add(mAccessorAt);
			mCollectionAccessorListBox.Add(mSections);
			mCollectionAccessorListBox.Add(mSectionAt);
			mCollectionAccessorListBox.Add(mExperiments);

			// Links each list box except the last to its own popup and to the popup and list box
			// of the next column, forming a left-to-right chain; the last column has no successor.
			for(int i = 0; i < mCollectionAccessorListBox.Count - 1; i++)
			{
				mCollectionAccessorListBox[i].PopupContainer = mCollectionAccessorPopup[i];
				mCollectionAccessorListBox[i].SiblingPopup = mCollectionAccessorPopup[i + 1];
				mCollectionAccessorListBox[i].SiblingListBox = mCollectionAccessorListBox[i + 1];
			}
		}

		public IReferable Referable
		{
			// Hands the same referable to all three view models, so the operator, parameter and
			// reference lists all describe the same formula.
			set
			{
				mReferable = value;
				mOperatorViewModel.SetReferable(mReferable);
				mParameterListViewModel.SetReferable(mReferable);
				mAccessorListViewModel.CreateReferenceList(mReferable);
			}
		}

		public RichTextBox TextBox
		{
			get { return mTextBox; }
			// Subscribes the key, text and mouse handlers that Dispose later removes.
			set
			{
				mTextBox = value;
				mTextBox.PreviewKeyDown += PreviewTextBoxKeyDown;
				mTextBox.TextChanged += TextChanged;
				mTextBox.PreviewMouseDown += mTextBox_MouseDown;
			}
		}

		void mTextBox_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Any click in the text box closes the accessor chain, because the caret may have
			// moved away from the token the lists were built for.
			mAccessorListViewModel.IsOpen = false;
		}

		public bool ReferenceListIsOpen
		{
			set
			{
				mAccessorListViewModel.IsOpen = value;
			}
		}

		public int NumberOfExtraOpenParentheses
		{
			// Counts "(" tokens minus ")" tokens over the whole parsed formula. For example,
			// avg(a,(b) gives 2 - 1 = 1, while a result of 0 means the parentheses balance.
			get
			{
				int extraOpen = 0;
				int numberOfTokens = mReferable.GetNumTokens();
				int start = 0, end = 0, kind = 0;
				for(int index = 0; index < numberOfTokens; index++)
				{
					string token = mReferable.GetToken(index, ref start, ref end, ref kind);
					if(token == parameterStart) extraOpen++;
					else if(token == parameterEnd) extraOpen--;
				}
				return extraOpen;
			}
		}

		public void PerformSelection()
		{
			SelectOperator();
			SelectAccessor();
		}

		private void AccessorsKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// Tracks which column has real keyboard focus, so the view model knows whether arrow
			// keys act on a focused list or on the virtual selection driven from the text box.
			PopupListBox focusedListBox = sender as PopupListBox;
			if(focusedListBox != null)
			{
				if(focusedListBox == mAccessors) mAccessorListViewModel.CurrentScopeFocus = AccessorFocus.ActualAccessor;
				else if(focusedListBox == mSections) mAccessorListViewModel.CurrentScopeFocus = AccessorFocus.ActualSection;
				else if(focusedListBox == mExperiments) mAccessorListViewModel.CurrentScopeFocus = AccessorFocus.ActualExperiment;
			}
			//dont change selection if focused on a list otherwise keyboard selection gets messed up
			else if(e.NewFocus is ListBoxItem)
			{
				//do nothing
			}
			else if(e.NewFocus == mTextBox)
			{
				mAccessorListViewModel.CurrentScopeFocus = AccessorFocus.VirtualAccessor;
			}
			//if focus changes away then hide the popups
			else mAccessorListViewModel.IsOpen = false;
		}

		/// <summary>
		/// Reparses on every edit, even with help turned off; only the popup logic below depends on
		/// EnableIntellisense.
		/// </summary>
		private void TextChanged(object sender, TextChangedEventArgs e)
		{
			mIntellisenseParameters.IsOpen = false;
			TextChanged();
			if(!EnableIntellisense) return;

			// Converts the caret into a plain-text offset, counting each paragraph break as two
			// characters, so it lines up with the text passed to UpdateFormula.
			uint charIndex = (uint)GetCharacterIndexFromTextPointer(TextBox.CaretPosition);
			short tokenKind = 0;
			mLastEditedToken = mReferable.GetTokenBeforePosition(charIndex, ref tokenKind);
			// An empty token means nothing useful is behind the caret, so every popup is closed.
			if(mLastEditedToken.Length == 0)
			{
				mAccessorListViewModel.IsOpen = false;
				mIntellisenseParameters.IsOpen = false;
				mIntellisenseOperators.IsOpen = false;
				return;
			}

			if(mLastEditedToken == parameterStart)
			{
				mIntellisenseOperators.IsOpen = false;
				mAccessorListViewModel.IsOpen = false;

				// When the new "(" is unmatched, a ")" is added at the end of the document with
				// the handler detached, and the formula is then reparsed by hand so the tokens
				// include it.
				if(NumberOfExtraOpenParentheses > 0)
				{
					mTextBox.TextChanged -= TextChanged;
					mTextBox.AppendText(parameterEnd);
					mTextBox.TextChanged += TextChanged;
					TextChanged();
				}
				// Steps back past the just-typed parenthesis to find the operator name before it,
				// then shows that name's parameter hint.
				if(charIndex >= 2)
				{
					ShowParameterTooltip(mReferable.GetTokenBeforePosition(charIndex - 2, ref tokenKind));
				}
			}
			else if(mLastEditedToken == parameterEnd)
			{
				mIntellisenseParameters.IsOpen = false;
			}
			if(mLastEditedToken.Length > 0)
			{
				// A token starting with '!' or '@' is a reference, so the accessor chain is shown
				// instead of the operator list.
				if((mLastEditedToken[0] == accessorOp) || (mLastEditedToken[0] == scopeOp))
				{
					mIntellisenseOperators.IsOpen = false;
					mIntellisenseParameters.IsOpen = false;
					ShowReferenceList(mLastEditedToken);

					// Makes sure a row is selected once the list is built: a selection of -1
					// becomes 0, and the selected row is scrolled into view only when the list has
					// rows.
					if(mAccessors.SelectedIndex < mAccessors.Items.Count)
					{
						if(mAccessors.SelectedIndex < 0)
							mAccessors.SelectedIndex = 0;

						if(mAccessors.Items.Count > 0)
							mAccessors.ScrollIntoView(mAccessors.Items[mAccessors.SelectedIndex]);
					}
				}
				else
				{
					ShowMethodsPopup(mLastEditedToken, charIndex);
				}
			}
		}

		private void ShowMethodsPopup(string prefix, uint characterPosition)
		{
			// Opens the operator popup first and closes it again below if the filtered list has no
			// methods.
			mAccessorListViewModel.IsOpen = false;
			mIntellisenseOperators.IsOpen = true;

			// When the argument at the caret expects a plot, only plot operators are listed;
			// otherwise every operator that matches the prefix is listed.
			if(MatchParameterKind((int)characterPosition, ValueKind.kPlotKind))
			{
				mOperatorViewModel.RefreshPlotList(prefix);
			}
			else
			{
				mOperatorViewModel.Refresh(prefix);
			}

			if(mOperatorViewModel.HasMethods)
			{
				mIntellisenseOperators.PlacementTarget = TextBox;
				// Anchors the popup at the caret's character rectangle.
				mIntellisenseOperators.PlacementRectangle = TextBox.Selection.Start.GetCharacterRect(LogicalDirection.Forward);
			}
			else mIntellisenseOperators.IsOpen = false;
		}


		/// <summary>
		/// Both list builders fill the same Accessors collection in the view model and report
		/// whether it ended up with any entries.
		/// </summary>
		private bool CreateVisibleAccessorList(string prefix)
		{
			mAccessorListViewModel.CreateAccessorList(prefix);
			return mAccessorListViewModel.Accessors != null && mAccessorListViewModel.Accessors.Count > 0;
		}

		private bool CreateHiddenAccessorList(string prefix)
		{
			mAccessorListViewModel.CreateHiddenAccessorList(prefix);
			return mAccessorListViewModel.Accessors != null && mAccessorListViewModel.Accessors.Count > 0;
		}

		private void ShowReferenceList(string prefix)
		{
			//If we can't create a list of accessors, try to create a list of hidden accessors.
			//But if there are no visible accessors, we should only show hidden accessors if the formula has a parsing error. 
			//Since we want to warn the customer of a parsing error.
			//Otherwise we should close the popup
			if(!CreateVisibleAccessorList(prefix))
			{
				if(!mIsParsingErrorFree || !CreateHiddenAccessorList(prefix))
				{
					mAccessorListViewModel.IsOpen = false;
					return;
				}
			}

			foreach(Popup popup in mCollectionAccessorPopup)
			{
				popup.PlacementTarget = TextBox;
			}

			//Only update the placement rectangle when the popup is being displayed.
			if(!mAccessorPopup.IsOpen)
			{
				string text = TextBox.CaretPosition.GetTextInRun(LogicalDirection.Backward);
				if(text.Length != 0)
				{
					// Anchors the first popup at the start of the text run behind the caret, so it
					// lines up with the start of the reference being typed rather than moving with
					// every key press.
					TextPointer pointerForSmartPlacement = MoveCaretBackwardCharacterPositions(TextBox.CaretPosition, text.Length);
					mAccessorPopup.PlacementRectangle = pointerForSmartPlacement.GetCharacterRect(LogicalDirection.Forward);
				}
				else
				{
					mAccessorPopup.PlacementRectangle = TextBox.Selection.Start.GetCharacterRect(LogicalDirection.Forward);
				}

				// Each later column sits to the right of the one before it. For example, with a
				// base X of 100 and column widths of 150 and 120, popup 1 is placed at X 250 and
				// popup 2 at X 370.
				Rect newPlacementRectangle = mAccessorPopup.PlacementRectangle;
				//0 is for the original popup.
				for(int i = 1; i < mCollectionAccessorListBox.Count; i++)
				{
					newPlacementRectangle.X += mCollectionAccessorListBox[i - 1].PopupWidth;
					mCollectionAccessorPopup[i].PlacementRectangle = newPlacementRectangle;
				}
			}

			mAccessorListViewModel.IsOpen = true;
		}


		/// <summary>
		/// Walks backward from the pointer to the document start, adding the length of each text
		/// run. It adds 2 when it enters a new non-null paragraph, to match the "\r\n" that
		/// TextRange puts between paragraphs. For example, with paragraphs "ab" and "cd" and the
		/// caret after c, the sum is 1 + 2 + 2 = 5, which is the caret's offset in "ab\r\nc".
		/// </summary>
		private int GetCharacterIndexFromTextPointer(TextPointer caretPosition)
		{
			if(GetAllText().Length == 0)
				return 0;

			int charCount = 0;
			TextPointer caretNavigator = caretPosition;
			Paragraph currentParagraph = caretNavigator.Paragraph;
			while(caretNavigator != null)
			{
				if(caretNavigator.GetPointerContext(LogicalDirection.Backward) == TextPointerContext.Text)
				{
					charCount += caretNavigator.GetTextRunLength(LogicalDirection.Backward);
				}
				if(currentParagraph!= caretNavigator.Paragraph)
				{
					//need to bump paragraphs by 2 to account for the stripped \r\n
					if(caretNavigator.Paragraph != null) charCount+=2;
					currentParagraph = caretNavigator.Paragraph;
				}

				caretNavigator = caretNavigator.GetNextContextPosition(LogicalDirection.Backward);
			}
			return charCount;
		}

		private void ShiftAccessorSelection(KeyEventArgs e)
		{
			PopupListBox whichListBox;
			// Picks the list that arrow keys act on while the text box keeps focus; any focus
			// value other than the two virtual ones falls to the experiment list.
			switch(mAccessorListViewModel.CurrentScopeFocus)
			{
				case AccessorFocus.VirtualAccessor:
					whichListBox = mAccessors;
					break;
				case AccessorFocus.VirtualSection:
					whichListBox = mSections;
					break;
				default:
					whichListBox = mExperiments;
					break;
			}

			switch(e.Key)
			{
				case Key.Up:
					// Up and Down stay inside the list bounds and are marked handled, so the caret
					// in the text box does not move.
					if(whichListBox.SelectedIndex > 0)
					{
						whichListBox.SelectedIndex--;
						whichListBox.ScrollIntoView(whichListBox.Items[whichListBox.SelectedIndex]);
					}
					e.Handled = true;
					break;
				case Key.Down:
					if(whichListBox.SelectedIndex < whichListBox.Items.Count - 1)
					{
						whichListBox.SelectedIndex++;
						whichListBox.ScrollIntoView(whichListBox.Items[whichListBox.SelectedIndex]);
					}
					e.Handled = true;
					break;
				case Key.Left:
					// Left and Right step through the virtual focus values in enum order, from
					// VirtualAccessor to VirtualExperiment, which moves the active column.
					if(mAccessorListViewModel.CurrentScopeFocus > AccessorFocus.VirtualAccessor)
						mAccessorListViewModel.CurrentScopeFocus--;
					e.Handled = true;
					break;
				case Key.Right:
					if(mAccessorListViewModel.CurrentScopeFocus < AccessorFocus.VirtualExperiment)
						mAccessorListViewModel.CurrentScopeFocus++;
					e.Handled = true;
					break;
			}
		}

		private void PreviewTextBoxKeyDown(object sender, KeyEventArgs e)
		{
			// Runs before the RichTextBox handles the key, so keys the popups use can be marked
			// handled and kept from editing the text.
			switch(e.Key)
			{
				case Key.Escape:
					mIntellisenseOperators.IsOpen = false;
					mIntellisenseParameters.IsOpen = false;
					mAccessorListViewModel.IsOpen = false;
					e.Handled = true;
					break;
				case Key.Return:
					// Return inserts whichever popup entry is active instead of starting a new
					// line.
					if(mAccessorPopup.IsOpen)
					{
						SelectAccessor();
						e.Handled = true;
					}
					if(mIntellisenseOperators.IsOpen)
					{
						SelectOperator();
						e.Handled = true;
					}
					break;
				case Key.Up:
					if(mIntellisenseOperators.IsOpen)
					{
						mOperatorViewModel.ShiftSelection(true);
						e.Handled = true;
					}
					break;
				case Key.Down:
					if(mIntellisenseOperators.IsOpen)
					{
						mOperatorViewModel.ShiftSelection(false);
						e.Handled = true;
					}
					break;
				case Key.Back:
				// Keys that delete text, move the caret or select text close the operator and
				// parameter popups, since the token they were built for may no longer apply.
				case Key.Left:
				case Key.Right:
				case Key.LeftShift:
				case Key.RightShift:
					mIntellisenseOperators.IsOpen = false;
					mIntellisenseParameters.IsOpen = false;
					break;
			}

			// Runs after the switch for every key while the accessor chain is open, so arrow keys
			// also move the accessor selection.
			if(mAccessorPopup.IsOpen)
			{
				ShiftAccessorSelection(e);
			}
		}

		private string GetAllText()
		{
			// Reads the whole document as plain text; TextRange adds "\r\n" between paragraphs and
			// after the last one.
			TextRange textRange = new TextRange(mTextBox.Document.ContentStart, mTextBox.Document.ContentEnd);
			string textBoxText = textRange.Text;

			//Strip off the CR/LF pair that is added after the end of flow content.

			if(textBoxText.EndsWith("\r\n"))
				textBoxText = textBoxText.Remove(textBoxText.Length - 2);

			return textBoxText;
		}

		private void SelectOperator()
		{
			// Does nothing unless the operator list is showing, so PerformSelection can call it
			// safely.
			if(!mIntellisenseOperators.IsOpen)
				return;

			// The handler stays detached during the substitution and the optional "()" insertion,
			// so these edits do not reopen popups halfway through.
			mTextBox.TextChanged -= TextChanged;
			
			
			TextPointer caretPosition = TextBox.CaretPosition;
			SMPOperator smpOperator = mOperations.SelectedItem as SMPOperator;
			string text = SurroundProblemFormulaOrAccessorWithSingleQuotes(smpOperator.opName);
			TextPointer substitutionEnd = SubstituteText(text);

			mLastEditedToken = text;
			uint charIndex = (uint)GetCharacterIndexFromTextPointer(substitutionEnd);
			mIntellisenseOperators.IsOpen = false;
			Collection<OperatorInfo> operatorInfos = mReferable.GetOperatorInfo(smpOperator.opName);
			// For an operator that takes arguments, checks the token just past the inserted name.
			// "()" is added only if no "(" is already there, and the caret is placed between the
			// two parentheses.
			if(operatorInfos != null && operatorInfos.Count > 0 && operatorInfos[0].numParams > 0)
			{
				short kind = 0;
				string token = mReferable.GetTokenBeforePosition(charIndex + 1, ref kind);
				if(!token.Equals(parameterStart))
				{
					mLastEditedToken = parameterStart;
					substitutionEnd.InsertTextInRun(parameterStart + parameterEnd);
					substitutionEnd = substitutionEnd.GetPositionAtOffset(mLastEditedToken.Length);
					TextBox.CaretPosition = substitutionEnd;
					TextBox.Focus();
					ShowParameterTooltip(smpOperator.opName);
					// Accounts for the inserted "(", so the refreshed popup is based on the
					// caret's new offset.
					charIndex++;
				}
			}

			if(substitutionEnd != null)
			{
				TextRange textRange = new TextRange(caretPosition, substitutionEnd);
				// Resets the inserted name to black until the next colouring pass gives it its
				// token colour.
				textRange.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(Colors.Black));
			}
			mTextBox.TextChanged += TextChanged;
			TextChanged();
			// Refreshes the operator popup for the new last token; ShowMethodsPopup closes it
			// again when nothing matches.
			ShowMethodsPopup(mLastEditedToken, charIndex);
		}

		private static string SurroundProblemFormulaOrAccessorWithSingleQuotes(string operatorName)
		{
			//if the accessor contains problem characters then surround it with single quotes.
			short temp;
			// Only a single decimal digit parses here, so for example "2ndCurve" becomes
			// "'2ndCurve'". A name with a space or another unparseable character is quoted too.
			bool startsWithDigit = Int16.TryParse(operatorName[0].ToString(), out temp);
			bool hasProblemCharacters = operatorName.IndexOfAny(mAccessorUnparseableCharacters) != -1;

			if(hasProblemCharacters || startsWithDigit)
			{
				operatorName = SurroundWithSingleQuotes(operatorName);
			}
			return operatorName;
		}

		private static string SurroundWithSingleQuotes(string str)
		{
			return "'" + str + "'";
		}

		/// <summary>
		/// Replaces the partly typed token behind the caret with the chosen text and leaves the
		/// caret at its end; returns the end pointer, or null if that offset cannot be reached.
		/// </summary>
		private TextPointer SubstituteText(string text)
		{
			TextPointer caretPosition = TextBox.CaretPosition;

			if(NeedToDeleteCharacters())
			{
				TextPointer deletionStart = MoveCaretBackwardCharacterPositions(caretPosition, mLastEditedToken.Length);
				DeleteCharacters(deletionStart, mLastEditedToken.Length);
			}

			caretPosition.InsertTextInRun(text);

			TextPointer substitutionEnd = caretPosition.GetPositionAtOffset(text.Length);
			if(substitutionEnd != null)
			{
				TextBox.CaretPosition = substitutionEnd;
			}
			return substitutionEnd;
		}

		private bool NeedToDeleteCharacters()
		{
			bool needToDelete = true;
			if(mLastEditedToken.Length == 1)
			{
				// A single-character token that is a parenthesis or an operator sign is kept, and
				// the chosen text goes after it. For example, after "+" nothing is deleted, but
				// after "av" two characters are removed before "avg" is inserted.
				if(mLastEditedToken == parameterStart || mLastEditedToken == parameterEnd || "+-/*=&,\'".Contains(mLastEditedToken))
					needToDelete = false;
			}
			return needToDelete;
		}

		/// <summary>
		/// Walks backward run by run until the target falls inside a run, then returns the pointer
		/// that many characters before the start pointer. For example, 3 positions within a
		/// 5-character run gives offset -3. Returns null if the document start is reached first.
		/// </summary>
		private static TextPointer MoveCaretBackwardCharacterPositions(TextPointer caretPosition, int positions)
		{
			int count = 0;
			while(caretPosition != null)
			{
				if(caretPosition.GetPointerContext(LogicalDirection.Backward) == TextPointerContext.Text)
				{
					int runLength = caretPosition.GetTextInRun(LogicalDirection.Backward).Length;

					if(positions <= runLength + count && positions > (count))
					{
						return caretPosition.GetPositionAtOffset(count - positions);
					}
					count += runLength;
				}

				caretPosition = caretPosition.GetNextContextPosition(LogicalDirection.Backward);
			}

			return caretPosition;
		}

		/// <summary>
		/// Deletes forward across runs, skipping element tags between them, until the count is used
		/// up or the document ends.
		/// </summary>
		private static void DeleteCharacters(TextPointer textPointer, int numCharacters)
		{
			while(numCharacters > 0)
			{
				if(textPointer == null) return;

				if(textPointer.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
				{
					int inRunLength = textPointer.GetTextInRun(LogicalDirection.Forward).Length;
					if(numCharacters >= inRunLength)
					{
						textPointer.DeleteTextInRun(inRunLength);
						numCharacters -= inRunLength;
					}
					else
					{
						textPointer.DeleteTextInRun(numCharacters);
						numCharacters = 0;
					}
				}
				textPointer = textPointer.GetNextContextPosition(LogicalDirection.Forward);
			}
		}

		private void ShowParameterTooltip(string token)
		{
			// An open hint is left as it is, so a second "(" does not replace it.
			if(mIntellisenseParameters.IsOpen)
				return;

			mParameterListViewModel.Refresh(token);
			if(mParameterListViewModel.HasOverloads)
			{
				mIntellisenseParameters.PlacementTarget = TextBox;
				Rect rect = TextBox.Selection.Start.GetCharacterRect(LogicalDirection.Forward);
				mIntellisenseParameters.PlacementRectangle = rect;
				mIntellisenseParameters.IsOpen = true;
			}
		}
		#region Event Handlers

		private void Parameters_KeyDown(object sender, KeyEventArgs e)
		{
			switch(e.Key)
			{
				case Key.Escape:
					mIntellisenseParameters.IsOpen = false;
					mIntellisenseOperators.IsOpen = false;
					e.Handled = true;
					break;
			}
		}

		private void Operations_KeyDown(object sender, KeyEventArgs e)
		{
			switch(e.Key)
			{
				case Key.Return:
					if(sender is ListBox)
					{
						SelectOperator();
					}
					break;
				case Key.Escape:
					mIntellisenseOperators.IsOpen = false;
					// Runs the full change handler again, so popups reflect the caret's token
					// after Escape.
					TextChanged(null, null);
					break;
			}
		}

		private void Operations_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			SelectOperator();
		}

		private void SelectAccessor()
		{
			if(!mAccessorPopup.IsOpen)
				return;

			// Each column's view-model index picks its entry, and the result is joined as
			// accessor@section@experiment. The whole string is quoted if any part needs it; for
			// example, a section named "B C" gives "'A@B C@E'".
			string accessor = mAccessors.Items[mAccessorListViewModel.AccessorsIndex].ToString();
			string section = mSections.Items[mAccessorListViewModel.SectionsIndex].ToString();
			string experiment = mExperiments.Items[mAccessorListViewModel.ExperimentsIndex].ToString();

			string text;
			text = accessor + scopeOp + section + scopeOp + experiment;
			text = SurroundProblemFormulaOrAccessorWithSingleQuotes(text);

			mTextBox.TextChanged -= TextChanged;
			// Detached so the insertion alone does not trigger the handler; the full handler is
			// then run once on the final text.
			SubstituteText(text);
			mTextBox.TextChanged += TextChanged;
			TextChanged(null, null);

			mAccessorListViewModel.IsOpen = false;
		}
		#endregion



		#region Syntax Checking
		/// <summary>
		/// Returns true when no colouring thread is running, or when the thread confirms it stopped
		/// within 1000 ms. On a timeout it returns false and mClearError keeps the old thread.
		/// </summary>
		private bool KillSyntaxThread()
		{
			//Check thread
			if((mClearError != null) && mClearError.IsAlive)
			{
				mTerminateSyntaxThread.Set();
				const int k_SyntaxThreadKillTimeoutMiliseconds = 1000;
				if(!mSyntaxThreadTerminated.WaitOne(k_SyntaxThreadKillTimeoutMiliseconds))
				{
					return false;
				}
			}
			mClearError = null;
			return true;
		}

		public void TextChanged()
		{
			string allText = GetAllText();

			//WARNING this code unwinds an ongoing thread that tries to clear syntax errors
			//It's a bit awkward, but we can manually terminate the thread from here and wait
			//for the thread to terminate.  It's set this way to allow the thread to terminate out of
			//an infinite loop.
			if(!KillSyntaxThread())
			{
				if(null != mReferable)
				{
					// If the old colouring thread would not stop, the formula is still reparsed
					// and reported, but no new colouring thread is started on top of it.
					mIsParsingErrorFree = mReferable.UpdateFormula(allText);
					if(mFormulaChangedDelegate != null)
					{
						mFormulaChangedDelegate();
					}
				}
				return;
			}
			//WARNING ends here

			mIsParsingErrorFree = true;
			if(null != mReferable)
			{
				mIsParsingErrorFree = mReferable.UpdateFormula(allText);

				if(mFormulaChangedDelegate != null)
				{
					mFormulaChangedDelegate();
				}
			}

			if(allText.Length == 0) return;

			BeginClearErrors();
		}

		private void BeginClearErrors()
		{
			// Saves a XAML copy of the document under the lock; the worker thread only ever
			// touches this copy, never the text box.
			TextRange allTextRange = new TextRange(mTextBox.Document.ContentStart, mTextBox.Document.ContentEnd);
			if(allTextRange.IsEmpty) return;
			lock(mMemoryStreamLock)
			{
				mMemoryStream = new MemoryStream();
				allTextRange.Save(mMemoryStream, DataFormats.Xaml);
			}

			mClearError = new Thread(ClearErrors);
			// Both events are cleared before Start, so a stop request or acknowledgement left over
			// from an earlier thread cannot affect the new one.
			mTerminateSyntaxThread.Reset();
			mSyntaxThreadTerminated.Reset();
			mClearError.Start();
		}

		private void EndClearErrors()
		{
			// Loading the coloured XAML replaces the document content. The handler is detached so
			// this does not count as a user edit, and the caret is saved as a character offset
			// because old pointers do not survive the reload.
			mTextBox.TextChanged -= TextChanged;

			int charIndex = GetCharacterIndexFromTextPointer(mTextBox.CaretPosition);
			TextRange rtbTextRange = new TextRange(mTextBox.Document.ContentStart, mTextBox.Document.ContentEnd);
			lock(mMemoryStreamLock)
			{
				mMemoryStream.Position = 0;
				rtbTextRange.Load(mMemoryStream, DataFormats.Xaml);
			}
			TextPointer textPointer = ConvertCharacterIndexToTextPointer(charIndex, mTextBox.Document.ContentStart, 0);
			if(textPointer != null)
			{
				mTextBox.CaretPosition = textPointer;
			}
			mTextBox.TextChanged += TextChanged;

			mClearError = null;
		}

		/// <summary>
		/// Worker body: loads the snapshot into a separate FlowDocument, colours each token by
		/// kind, and marks errors in red when the last parse failed. It then saves the result and
		/// queues EndClearErrors. Kinds 1 to 4 map to blue, light sea green, dark cyan and dark
		/// magenta; any other kind is black.
		/// </summary>
		private void ClearErrors()
		{
			FlowDocument doc = new FlowDocument();
			TextRange docRange = new TextRange(doc.ContentStart, doc.ContentEnd);
			lock(mMemoryStreamLock)
			{
				mMemoryStream.Position = 0;
				docRange.Load(mMemoryStream, DataFormats.Xaml);
			}
			TextPointer navigator = doc.ContentStart;

			int numberOfTokens = mReferable.GetNumTokens();
			int runningStringOffset = 0;//this keeps track of the drift between \r\n and the . chars
			for(int index = 0; index < numberOfTokens; index++)
			{
				int start = 0, end = 0, kind = 0;
				mReferable.GetToken(index, ref start, ref end, ref kind);

				//set the token color
				Color myColor;
				switch(kind)
				{
					//in order of enums

					default:
						{
							myColor = Colors.Black;
						}
						break;
					case 1:
					{
						myColor = Colors.Blue;
					}
						break;
					case 2:
						{
							myColor = Colors.LightSeaGreen;
						}
						break;
					case 3:
						{
							myColor = Colors.DarkCyan;
						}
						break;
					case 4:
					{
						myColor = Colors.DarkMagenta;
					}
					break;
				}

				// Each search starts where the previous token ended, with the count already at
				// that offset, so the document is scanned once instead of once per token.
				TextPointer startPointer = ConvertCharacterIndexToTextPointer(start, navigator, runningStringOffset);
				if(startPointer != null)
				{
					navigator = ConvertCharacterIndexToTextPointer(end, startPointer, start);
					runningStringOffset = end;

					//We have to be sure to hit all the reference designator tags because they need colors assigned
					//So we can not skip ahead if the navigator is null
					//If the termination is flagged, now before we start writing check if we're still alive
					if(mTerminateSyntaxThread.WaitOne(0))
					{
						mSyntaxThreadTerminated.Set();
						return;
					}

					if(navigator != null)
					{
						TextRange textRange = new TextRange(startPointer, navigator);

						//don't mess with the color if it doesn't change
						SolidColorBrush brush = textRange.GetPropertyValue(TextElement.ForegroundProperty) as SolidColorBrush;
						// Ranges that already have the target colour are skipped, so the document
						// is not rewritten more than needed.
						if((brush != null) && (brush.Color == myColor)) continue;

						brush = new SolidColorBrush(myColor);
						textRange.ApplyPropertyValue(TextElement.ForegroundProperty, brush);
					}

				}

				//WARNING calling this inside the loop will prevent infinite loops if the delegate thinks we're still going (due to DELAY changing the termination conditions)
				//IT ALSO gives us a way to unwind and get out if something bad happens in the for loop much faster than the system waiting for the delegate to return
				if(mTerminateSyntaxThread.WaitOne(0))
				{
					mSyntaxThreadTerminated.Set();
					return;
				}
			}

			if(!mIsParsingErrorFree)
			{
				ProcessErrors(doc.ContentStart);
			}

			//Put the changes back into the mMemoryStream object
			TextRange textRange2 = new TextRange(doc.ContentStart, doc.ContentEnd);
			lock(mMemoryStreamLock)
			{
				mMemoryStream = new MemoryStream();
				textRange2.Save(mMemoryStream, DataFormats.Xaml);
			}

			//push the document back to the main thread
			BackgroundDone bd = EndClearErrors;
			// The worker cannot touch the text box, so EndClearErrors is run on the control's
			// dispatcher to apply the result.
			Dispatcher.BeginInvoke(bd);
		}
		#endregion
		
		/// <summary>
		/// True if any overload of the enclosing operator expects the given kind for the argument
		/// at the position; an empty list gives false.
		/// </summary>
		private bool MatchParameterKind(int currentPosition, ValueKind expectedKind)
		{
			Collection<ValueKind> valueKinds = GetValueKindsAtCurrentPosition(currentPosition);
			return valueKinds.Any(valueKind => valueKind == expectedKind);
		}

		[SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "Only comparing special characters - no globalization issues...")]
		private Collection<ValueKind> GetValueKindsAtCurrentPosition(int currentPosition)
		{
			// Any failure while reading the text or the referable gives an empty list, which
			// MatchParameterKind treats as no match.
			Collection<ValueKind> valueKinds = new Collection<ValueKind>();
			try
			{
				string text = GetAllText();
				currentPosition = currentPosition < text.Length ? currentPosition : text.Length;
				string substring = text.Substring(0, currentPosition);
				int openPosition;
				if(CurrentPositionIsWithinParentheses(substring, out openPosition) && openPosition > 0)
				{
					short kind = 0;
					// The token just before the open parenthesis is the name being called; if it
					// starts with '!' it is an accessor, so no operator info is looked up.
					string previousToken = mReferable.GetTokenBeforePosition((uint)(openPosition - 1), ref kind);
					//make sure that the previous token is not an accessor
					if(!previousToken.StartsWith(accessorOp.ToString(CultureInfo.CurrentCulture))) //will have to use string for compatibility with .net 2.0
					{
						Collection<OperatorInfo> operatorInfos = mReferable.GetOperatorInfo(previousToken);
						if(operatorInfos != null && operatorInfos.Count > 0)
						{
							// The argument number is one more than the number of commas after the
							// "(". For example, in avg(a, b the caret is in argument 2.
							int parameter = CountChar(substring, ",", openPosition, currentPosition) + 1;
							foreach(OperatorInfo operatorInfo in operatorInfos)
							{
								valueKinds.Add(GetValueKindAtParameterIndex(operatorInfo, parameter));
							}
						}
					}
				}
			}
			catch { }
			return valueKinds;
		}

		private static ValueKind GetValueKindAtParameterIndex(OperatorInfo operatorInfo, int paramNumber)
		{
			// Counts from the last argument: numParams - paramNumber of 0 selects paramType1. For
			// example, with three arguments, argument 1 maps to paramType3 and argument 3 to
			// paramType1. A difference outside 0 to 3 gives kNoKind.
			switch(operatorInfo.numParams - paramNumber)
			{
				case 0:
					return (ValueKind)operatorInfo.paramType1;
				case 1:
					return (ValueKind)operatorInfo.paramType2;
				case 2:
					return (ValueKind)operatorInfo.paramType3;
				case 3:
					return (ValueKind)operatorInfo.paramType4;
				default:
					return ValueKind.kNoKind;
			}
		}

		[SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison")]
		private static bool CurrentPositionIsWithinParentheses(string text, out int openPosition)
		{
			// Only the last "(" in the text is considered. The position counts as inside when no
			// ")" follows it, so in f(a,g(b) the text is treated as outside any call.
			openPosition = text.LastIndexOf("(");
			if(openPosition != -1 && text.IndexOf(")", openPosition) == -1)
				return true;
			return false;
		}

		[SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison")]
		private static int CountChar(string text, string charToFind, int start, int end)
		{
			int occurrences = 0;
			// Counts matches from start, stopping at the first match past end or when none are
			// left.
			for(int index = start; ; occurrences++, index++)
			{
				index = text.IndexOf(charToFind, index);
				if(index == -1 || index > end) break;
			}
			return occurrences;
		}

		/// <summary>
		/// Walks forward from textPointer with the count starting at startCount, adding 2 when the
		/// text moves into a new paragraph after an earlier one. It returns the pointer at the
		/// index inside the run that holds it, or null if the index is past the end. For example,
		/// in "ab\r\ncd" index 5 lands after "c".
		/// </summary>
		private static TextPointer ConvertCharacterIndexToTextPointer(int index, TextPointer textPointer, int startCount)
		{
			int count = startCount;

			if(textPointer == null) return null;

			Paragraph currentParagraph = textPointer.Paragraph;
			while(textPointer != null)
			{
					if(textPointer.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
					{
						if(currentParagraph!= textPointer.Paragraph)
						{
							//need to bump paragraphs by 2 to account for the stripped \r\n chars
							if(currentParagraph != null) count+=2;
							currentParagraph = textPointer.Paragraph;
						}

						int inRunLength = textPointer.GetTextInRun(LogicalDirection.Forward).Length;
					// The run's end is included, so an index on a run boundary resolves to the end
					// of the earlier run.
					if(index >= count && index <= count + inRunLength)
					{
						return textPointer.GetPositionAtOffset(index - count);
					}
					count += inRunLength;
				}
				textPointer = textPointer.GetNextContextPosition(LogicalDirection.Forward);
			}

			return textPointer;
		}

		/// <summary>
		/// Marks each error range in red, using the same incremental search as the token colouring,
		/// so both sets of offsets are counted the same way.
		/// </summary>
		private void ProcessErrors(TextPointer contentStart)
		{
			TextPointer navigator = contentStart;
			int runningCount = 0;//this keeps track of the drift between \r\n and the . chars

			for(int errorIndex = 0; errorIndex < mReferable.GetNumberOfErrors(); errorIndex++)
			{
				ErrorInfo errorInfo = mReferable.GetError(errorIndex);

				TextPointer startPointer = ConvertCharacterIndexToTextPointer(errorInfo.start, navigator, runningCount);
				if(startPointer != null)
				{
					navigator = ConvertCharacterIndexToTextPointer(errorInfo.end, startPointer, errorInfo.start);
					runningCount = errorInfo.end;
					if(navigator != null)
					{
						TextRange textRange = new TextRange(startPointer, navigator);
						textRange.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(Colors.Red));
					}
				}
			}
		}

		private void Operations_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if(mOperations.SelectedIndex > -1)
				mOperations.ScrollIntoView(mOperations.Items[mOperations.SelectedIndex]);
		}

		private void Accessors_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Only a double-click whose original source is a TextBlock inserts the selection.
			if(e.OriginalSource.GetType() == typeof(TextBlock))
				SelectAccessor();
		}

		private void AccessorsKeyDown(object sender, KeyEventArgs e)
		{
			switch(e.Key)
			{
				case Key.Left:
					// Left and Right move real keyboard focus between the three columns;
					// AccessorsKeyboardFocus then updates the view model's focus.
					if(sender == mExperiments) mSections.Focus();
					if(sender == mSections) mAccessors.Focus();
					e.Handled = true;
					break;
				case Key.Right:
					if(sender == mAccessors) mSections.Focus();
					if(sender == mSections) mExperiments.Focus();
					e.Handled = true;
					break;
				case Key.Return:
					SelectAccessor();
					e.Handled = true;
					break;
			}
		}

		private void StackPanel_Unloaded(object sender, RoutedEventArgs e)
		{
			//Make sure background processing thread is stopped before the Intellisense window goes away
			KillSyntaxThread();
		}

		/// <summary>
		/// Removes the three handlers added by the TextBox setter; it does not stop a running
		/// colouring thread.
		/// </summary>
		public void Dispose()
		{
			mTextBox.PreviewKeyDown -= PreviewTextBoxKeyDown;
			mTextBox.TextChanged -= TextChanged;
			mTextBox.PreviewMouseDown -= mTextBox_MouseDown;
		}

		private void mParameters_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Changing the parameter selection closes the operator list, so the two popups are not
			// both active.
			mIntellisenseOperators.IsOpen = false;
		}
	}
}
