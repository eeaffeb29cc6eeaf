/*
 * Keeps an observable, most-recent-first list of files, loaded from settings when constructed and
 * written back to settings after each SetMostRecent call. SetMostRecent drops any entry whose full
 * name matches the file, inserts the file at the front, trims the last item if the list exceeds
 * twenty, then saves. ClearAll and SetAll change only the in-memory list.
 */
using SoftMaxPro.Utilities;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace SoftMaxPro.ViewController
{
    public class RecentDocuments
    {
        private const int maximumSizeOfList = 20;
        private readonly ObservableCollection<FileInfo> mRecentDocumentList;

        public RecentDocuments()
        {
            mRecentDocumentList = new ObservableCollection<FileInfo>();

            SetAll(SettingsUtility.GetFromConfig());
        }

        public ObservableCollection<FileInfo> DocumentList
        {
            get { return mRecentDocumentList; }
        }

        public void SetMostRecent(FileInfo fileInfo)
        {
            AddToBeginningOfList(fileInfo);

            // Only one item is dropped: with twenty entries, adding a new file gives twenty-one,
            // and the oldest is removed.
            if (mRecentDocumentList.Count > maximumSizeOfList)
            {
                RemoveLastItemInList();
            }

            SettingsUtility.SetToConfig(mRecentDocumentList.ToArray());
        }

        private void AddToBeginningOfList(FileInfo file)
        {
            RemoveFromList(file);

            mRecentDocumentList.Insert(0, file);
        }

        private void RemoveFromList(FileInfo file)
        {
            // Iterates over a copy so removals don't break enumeration, and every matching entry
            // is removed, not just the first.
            foreach (var recentFile in mRecentDocumentList.ToArray())
            {
                if (recentFile.FullName.EqualsFileName(file.FullName))
                {
                    mRecentDocumentList.Remove(recentFile);
                }
            }
        }

        private void RemoveLastItemInList()
        {
            mRecentDocumentList.RemoveAt(mRecentDocumentList.Count - 1);
        }

        public void ClearAll()
        {
            mRecentDocumentList.Clear();
        }

        public void SetAll(FileInfo[] recentDocuments)
        {
            mRecentDocumentList.Clear();
            foreach (var file in recentDocuments)
            {
                mRecentDocumentList.Add(file);
            }
        }
    }
}
