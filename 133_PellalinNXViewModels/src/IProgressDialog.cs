using System;

namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// Abstraction of a thread-safe progress dialog
    /// </summary>
    public interface IProgressDialog
    {
        /// <summary>
        /// Creates and displays a dialog object.  Any previously dialog object will be closed. 
        /// </summary>
        /// <param name="title"> Title of the progress dialog </param>
        /// <param name="displayText">status text that will be displayed on the screen </param>
        void CreateProgressDialog(string title, String displayText);

        /// <summary>
        /// Closes any previously created dialog object.  
        /// </summary>
        void CloseProgressDialog();
    }
}
