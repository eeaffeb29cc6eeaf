namespace SoftMaxPro.Readers.SettingsViewController
{
   /// <summary>
   /// This interface is used by settings panes to display messages.
   /// </summary>
   public interface ISettingsUI
   {
       /// <summary>
       /// Runs method behind a progress dialog; onUserCancel runs if the user cancels.
       /// </summary>
       void InvokeActionWithProgressDialog(string message, System.Action method, System.Action onUserCancel);

       /// <summary>
       /// Returns the user's answer to a prompt.
       /// </summary>
       bool PromptWithResult(string message, string caption);

       /// <summary>
       /// derived classes should take a string error message and return 
       /// true if in error
       /// </summary>
       bool IsSettingInErrorState(out string errorMessage);

       /// <summary>
       /// Determines whether the UI is currently invalid.
       /// </summary>
       bool IsUserInterfaceInErrorState(NavigationObject navigationObject, out string errorMessage);
   }
}
