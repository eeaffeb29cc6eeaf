/*
 * Creates one FileSystemWatcher for each registered IFolderWatcher and routes that watcher's
 * created, deleted, renamed and changed events to the handler's methods. Dispose and Shutdown turn
 * off every watch and set the map to null, so AddFolder works only before either is called.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GALRARIX.CommonComponents
{

    /// <summary>
    /// Matches the signature of AThreadedQueueObject.Execute; ThreadedQueue wraps Execute in it so
    /// it can call it asynchronously with BeginInvoke.
    /// </summary>
    public delegate int AsyncExecutable();

    public interface IFolderWatcher
    {
        string FolderPath { get; set; }
        string Filter { get; set; }
        bool WatchSubfolders { get; set; }

        void OnCreated(object sender, FileSystemEventArgs fileSystemEventArgs);

        void OnDeleted(object sender, FileSystemEventArgs fileSystemEventArgs);

        void OnRenamed(object sender, RenamedEventArgs fileSystemEventArgs);

        void OnChanged(object sender, FileSystemEventArgs fileSystemEventArgs);

    }

    public class FolderWatcher : IDisposable
    {
        #region Private Fields
        /// <summary>
        /// Keys are the watchers this class created; values are the handlers whose four methods are
        /// subscribed to those watchers.
        /// </summary>
        Dictionary<FileSystemWatcher, IFolderWatcher> _mapFolderWatcher;
        #endregion

        #region Constructor
        public FolderWatcher()
        {
            _mapFolderWatcher = new Dictionary<FileSystemWatcher, IFolderWatcher>();
        }

        #endregion

        #region Methods

        #region Public Methods

        public void Dispose()
        {
            if (_mapFolderWatcher == null) { return; }

            // Any exception while stopping is swallowed, and the finally block nulls the map, so a
            // second Dispose returns at once.
            try
            {
                foreach (KeyValuePair<FileSystemWatcher, IFolderWatcher> tokenKeyValue in _mapFolderWatcher)
                {
                    FileSystemWatcher folderWatcher = tokenKeyValue.Key;
                    IFolderWatcher changeInfo = tokenKeyValue.Value;

                    if (folderWatcher != null && changeInfo != null)
                    {
                        // Changing this property to false will immediately stop a watch. 
                        // Changing it to true will immediately restart a watch.
                        folderWatcher.EnableRaisingEvents = false;
                    }
                }

                _mapFolderWatcher.Clear();
            }
            catch (Exception)
            {
            }
            finally
            {
                _mapFolderWatcher = null;
            }
        }

        public void AddFolder(IFolderWatcher watcher)
        {
            var fileSystemWatcher = new FileSystemWatcher();
            fileSystemWatcher.Filter = watcher.Filter;
            fileSystemWatcher.IncludeSubdirectories = watcher.WatchSubfolders;
            // Assigning Path throws ArgumentException if the folder does not exist, so a bad
            // folder fails here, before any handler is attached or anything is added to the map.
            fileSystemWatcher.Path = watcher.FolderPath;

            fileSystemWatcher.Created += watcher.OnCreated;
            fileSystemWatcher.Deleted += watcher.OnDeleted;
            fileSystemWatcher.Renamed += watcher.OnRenamed;
            fileSystemWatcher.Changed += watcher.OnChanged;

            // Events start as soon as this is true and arrive on thread-pool threads, so handler
            // methods can run before AddFolder returns.
            fileSystemWatcher.EnableRaisingEvents = true;

            // The key is the new watcher instance, so the same IFolderWatcher can be added more
            // than once, each time with its own watch.
            _mapFolderWatcher.Add(fileSystemWatcher, watcher);
        }

        /// <summary>
        /// Shut down all subscribers
        /// </summary>
        public void Shutdown()
        {
            Dispose();
        }

        #endregion

        #endregion
    }
}
