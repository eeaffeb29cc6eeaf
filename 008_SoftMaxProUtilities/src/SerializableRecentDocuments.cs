using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace SoftMaxPro.Utilities
{
    /// <summary>
    /// Serializable object mapped with configuration RecentDocumentsGroup
    /// </summary>
    public class SerializableRecentDocuments
    {
        public SerializableRecentDocuments()
        {
            RecentDocConfigElement = new Collection<SerializableRecentDocConfigElement>();
        }

        /// <summary>
        /// Collection of recent Documents
        /// </summary>
        [XmlElement]
        public Collection<SerializableRecentDocConfigElement> RecentDocConfigElement { get; set; }


        /// <summary>
        /// Clears recent documents from config
        /// </summary>
        public void Clear()
        {
            if (RecentDocConfigElement != null)
            {
                RecentDocConfigElement.Clear();
            }
        }


        /// <summary>
        /// Gets array of files from config
        /// </summary>
        /// <returns></returns>
        public FileInfo[] GetFromConfig()
        {
            // Duplicate paths are dropped. The first occurrence wins and the stored order is kept.
            var files = new Collection<FileInfo>();
            if (RecentDocConfigElement != null)
            {
                bool fileExists;
                foreach (var recentDoc in RecentDocConfigElement)
                {
                    fileExists = false;
                    foreach (var fileInfo in files)
                    {
                        // EqualsFileName decides which paths count as duplicates.
                        if (fileInfo.FullName.EqualsFileName(recentDoc.FilePath))
                        {
                            fileExists = true;
                        }
                    }
                    if (fileExists == false)
                    {
                        files.Add(new FileInfo(recentDoc.FilePath));
                    }
                }
            }
            return files.ToArray();
        }

        /// <summary>
        /// Adds recentDocuments into settings configs collection of RecentDocuments.
        /// </summary>
        /// <param name="recentDocuments">Array of Recently used document's fileInfos</param>
        public void SetToConfig(FileInfo[] recentDocuments)
        {
            // A null array leaves the stored list untouched. An empty array clears it.
            if (recentDocuments == null)
            {
                return;
            }

            RecentDocConfigElement = new Collection<SerializableRecentDocConfigElement>();
            for (var i = 0; i < recentDocuments.Length; i++)
            {
                // Position is the array index as invariant text, so the stored order can be
                // rebuilt.
                RecentDocConfigElement.Add(new SerializableRecentDocConfigElement(i.ToString(CultureInfo.InvariantCulture),
                    recentDocuments[i].ToString()));
            }
        }
    }

    /// <summary>
    /// Serializable object mapped with configuration RecentDocument
    /// </summary>
    public class SerializableRecentDocConfigElement
    {
        /// <summary>
        /// The parameterless constructor is required by XmlSerializer.
        /// </summary>
        public SerializableRecentDocConfigElement()
        {
        }

        public SerializableRecentDocConfigElement(string position, string path)
        {
            Position = position;
            FilePath = path;
        }

        /// <summary>
        /// Position of the file
        /// </summary>
        [XmlAttribute]
        public string Position { get; set; }

        /// <summary>
        /// path string of the file
        /// </summary>
        [XmlAttribute]
        public string FilePath { get; set; }
    }
}
