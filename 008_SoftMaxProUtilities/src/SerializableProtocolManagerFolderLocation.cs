/*
 * Keeps a list of file path strings that XmlSerializer can write and read, and converts between
 * that list and FileInfo arrays. SetToConfig appends each file's full path without clearing, so
 * calling it twice without Clear keeps both sets; GetFromConfig wraps each stored path in a new
 * FileInfo.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace SoftMaxPro.Utilities
{
    public class SerializableProtocolManagerFolderLocation
    {
        private Collection<string> mFolderLocConfigElementCollection;

        public SerializableProtocolManagerFolderLocation()
        {
            mFolderLocConfigElementCollection = new Collection<string>();
        }

        /// <summary>
        /// With no setter, deserialization adds items into the collection made by the constructor,
        /// and each path is written as its own element without a wrapper.
        /// </summary>
        [XmlElement()]
        public Collection<string> FolderLocConfigElementCollection
        {
            get { return mFolderLocConfigElementCollection; }
        }

        public void Clear()
        {
            if (FolderLocConfigElementCollection != null)
            {
                mFolderLocConfigElementCollection.Clear();
            }
        }

        /// <summary>
        ///     Get values from the stored folder location collection
        /// </summary>
        /// <returns>Array of File information from the configuration</returns>
        public FileInfo[] GetFromConfig()
        {
            Collection<FileInfo> filesFromConfig = new Collection<FileInfo>();

            if (FolderLocConfigElementCollection != null)
            {
                foreach (string folderLocFilePath in FolderLocConfigElementCollection)
                {
                    // A FileInfo is built even when the path no longer exists; an empty stored
                    // path makes the constructor throw.
                    filesFromConfig.Add(new FileInfo(folderLocFilePath));
                }
            }

            return filesFromConfig.ToArray<FileInfo>();
        }

        /// <summary>
        ///     Sets the FileInfo collection to the Recent Protocol Manager Folder Location section
        ///     collection collection
        /// </summary>
        /// <param name="recentDocuments">Collection of files</param>
        public void SetToConfig(FileInfo[] recentDocuments)
        {
            // A null array leaves the stored paths unchanged.
            if (recentDocuments == null)
            {
                return;
            }

            foreach (FileInfo item in recentDocuments)
            {
                FolderLocConfigElementCollection.Add(item.FullName);
            }
        }
    }
}
