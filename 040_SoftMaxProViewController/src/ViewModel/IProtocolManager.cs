/*
 * Internal contract exposing an observable list of protocol folders, adding and removing folder
 * locations, and saving a document as the default.
 */
using System.Collections.ObjectModel;

namespace SoftMaxPro.ViewController.ViewModel
{
    internal interface IProtocolManager
    {
        ObservableCollection<ProtocolFolderList> FolderList { get; }

        void AddFolderLocation();

        void SaveAsDefault(IDocument documentToSave);

        void RemoveFolderLocation();
    }
}
