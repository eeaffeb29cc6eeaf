namespace Nordanix.Controls.IInteractionServices
{
	/// <summary>
	/// Tells the user something and, where asked, returns the answer the user gave.
	/// </summary>
	public interface IInteractionService
	{
		void NotifyUser(string message, string caption);

		bool NotifyUserAndGetAcknowledgeYesNo(string message, string caption, bool defaultYes);

		bool NotifyUserAndGetAcknowledgeOkCancel(string message, string caption, bool defaultOk);

		bool NotifyUserAndGetAcknowledgeRetryCancel(string message, string caption, bool defaultRetry);
	}
}
