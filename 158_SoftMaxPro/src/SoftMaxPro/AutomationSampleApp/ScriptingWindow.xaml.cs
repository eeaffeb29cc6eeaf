/*
 * Code-behind for the script editor window. It creates a ScriptingWindowViewModel and binds the
 * window, the error list and the result box to it, then seeds the editor with a minimal script.
 * Run hands the editor text to the view model. Load and save move script text between the editor
 * and files in a script folder next to the executable. Selecting a compile error highlights that
 * line, using the script-relative line number the view model computed. Closing the window lets the
 * view model dispose the automation client.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

namespace SoftMaxPro.AutomationSampleApp
{
	//-------------------------------------------------------------------------
	public partial class ScriptingWindow : Window
	{
		//---------------------------------------------------------------------
		private ScriptingWindowViewModel mViewModel;

		//---------------------------------------------------------------------
		public ScriptingWindow()
		{
			InitializeComponent();
			mViewModel = new ScriptingWindowViewModel();
			this.DataContext = mViewModel;
			// The error list is bound to the view model's collection, so errors that Execute
			// clears and adds appear without further code here.
			mError.DataContext = mViewModel.CompilerErrorsCollection;
			// The default script uses "\r" line breaks, the same separator mError_SelectionChanged
			// counts. It declares Main, which the generated Script class needs in order to satisfy
			// IScript.Main.
			mScript.Text = "public void Main()\r{\r\t\tAutomationObject.Initialize(\"localhost\");\r}\r";
			// ClientDll holds the DLL path on success, or a message such as "No client DLL found."
			// otherwise; a message without path separators comes back from GetFileName unchanged.
			mReaderClient.Content = Path.GetFileName(mViewModel.ClientDll);
			mResult.DataContext = mViewModel.mResult;
		}
		//---------------------------------------------------------------------
		private void RunClick(object sender, RoutedEventArgs e)
		{
			mViewModel.Execute(mScript.Text);
		}
		//---------------------------------------------------------------------
		private void InterfaceClick(object sender, RoutedEventArgs e)
		{
			MessageBox.Show(mViewModel.Interface, mViewModel.ClientDll);
		}
		//---------------------------------------------------------------------
		private void LoadScriptClick(object sender, RoutedEventArgs e)
		{
			FileDialog dialog = new OpenFileDialog();
			dialog.Filter = "Automation Files (*.auto)|*.auto|All Files (*.*)|*.*";
			string scriptFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\script";
			dialog.InitialDirectory = scriptFolder;
			if (dialog.ShowDialog() == true)
			{
				mScript.Text = mViewModel.LoadScript(dialog.FileName);
				mScriptName.Content = Path.GetFileName(dialog.FileName);
			}
		}
		//---------------------------------------------------------------------
		private void SaveScriptClick(object sender, RoutedEventArgs e)
		{
			FileDialog dialog = new SaveFileDialog();
			dialog.Filter = "Automation Files (*.auto)|*.auto|All Files (*.*)|*.*";
			string scriptFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\script";
			dialog.InitialDirectory = scriptFolder;
			// Pre-fills the dialog with the name of the last loaded or saved script, if there is
			// one.
			if (mScriptName.Content != null)
				dialog.FileName = mScriptName.Content.ToString();
			if (dialog.ShowDialog() == true)
			{
				try
				{
					// The name label is updated before writing, so it shows the new name even if
					// Write then fails; any failure is reported in a message box.
					StreamWriter writer = new StreamWriter(dialog.FileName);
					mScriptName.Content = Path.GetFileName(dialog.FileName);
					writer.Write(mScript.Text);
					writer.Close();
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
			}
		}
		//---------------------------------------------------------------------
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			mViewModel.Closing();
		}
		//---------------------------------------------------------------------
		private void mError_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (mError.SelectedItems.Count == 0)
				return;

			// Line is the script-relative number the view model produced from the compiler line; 0
			// means no line to highlight.
			int line = Convert.ToInt32((mError.SelectedItems[0] as CompilerErrors).Line);
			if (line != 0)
			{
				int position = 0;
				for (int i = 1; i < line; i++)
					position = mScript.Text.IndexOf("\r", position + 1);
				position++;
				mScript.SelectionStart = position;
				// On the last line there is no following "\r", so IndexOf returns -1 and the
				// length goes negative. It is then replaced by the full text length, so the
				// selection reaches the end.
				int length = mScript.Text.IndexOf("\r", position) - position;
				if (length < 0)
					length = mScript.Text.Length;
				mScript.SelectionLength = length;
			}
		}
		//---------------------------------------------------------------------
		private void mError_MouseUp(object sender, MouseButtonEventArgs e)
		{
			// Returns focus to the editor after a click in the list, so the selection made in
			// SelectionChanged is shown there.
			mScript.Focus();
		}
		//---------------------------------------------------------------------
		private void mResult_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Keeps the newest script output in view as results are appended.
			mResult.ScrollToEnd();
		}
	}
}
