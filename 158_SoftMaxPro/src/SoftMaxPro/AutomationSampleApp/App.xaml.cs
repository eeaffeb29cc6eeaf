/*
 * Hooks process-wide error handling at startup. Exceptions escaping the WPF dispatcher are wrapped
 * and passed to ShowCommonErrorDialog, then marked handled. Exceptions reported through the
 * AppDomain take two paths: when the runtime says the process is terminating, a message box is
 * shown and the process exits; otherwise they go to the same dialog method.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace SoftMaxPro.AutomationSampleApp
{
	//-------------------------------------------------------------------------
	public partial class App : Application
	{
		//---------------------------------------------------------------------
		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);
			AppDomain currentDomain = AppDomain.CurrentDomain;
			// The dispatcher handler only sees exceptions raised on the UI thread; the AppDomain
			// handler covers the rest.
			DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(Application_DispatcherUnhandledException);
			currentDomain.UnhandledException += new UnhandledExceptionEventHandler(Application_UnhandledException);
		}
		//---------------------------------------------------------------------
		private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			ShowCommonErrorDialog(new UnhandledExceptionEventArgs(e.Exception, false));
			// Marking the exception handled keeps the dispatcher, and so the window, running after
			// the error.
			e.Handled = true;
		}
		//---------------------------------------------------------------------
		private void Application_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// A terminating exception cannot be recovered from, so the user is told and the
			// process is ended here.
			if (e.IsTerminating)
			{
				Exception exception = e.ExceptionObject as Exception;
				MessageBox.Show("Application Closing\nError: " + exception.Message, "Application Error");
				Environment.Exit(Environment.ExitCode);
				return;
			}
			ShowCommonErrorDialog(new UnhandledExceptionEventArgs(e.ExceptionObject as Exception, false));
		}
		//---------------------------------------------------------------------
		private static void ShowCommonErrorDialog(UnhandledExceptionEventArgs newArgs)
		{
		}
	}
}
