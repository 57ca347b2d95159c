/*
 * Feeds the Queue from one folder. Watch first queues the files already present, then starts a
 * FileSystemWatcher whose Created and Changed events queue new or rewritten files. Each entry is
 * due five seconds after it is seen and carries the watched folder as its base path, so Mover's
 * Process, Archive and Error folders sit inside that folder. Deleted and Renamed events are
 * received but do nothing.
 */
using log4net;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;

namespace FileMover
{
    public class Watcher
    {
        private Queue _queue;

        private ILog _logger;

        private NameValueCollection _settings;

        private string _base_path;

        private FileSystemWatcher fileSystemWatcher;

        public Watcher(Queue queue, ILog logger, NameValueCollection settings)
        {
            _queue = queue;

            _logger = logger;

            _settings = settings;
        }

        /// <summary>
        /// _base_path is set before the existing files are queued and before the listener starts,
        /// so every entry created through Watch carries it.
        /// </summary>
        public void Watch(string path, string filter)
        {
            _base_path = path;

            AddCurrentFiles(path, filter);

            // Subdirectories are excluded, so files moved into the Process, Archive or Error
            // subfolders raise no further Created or Changed events here.
            RegisterListener(path, filter, NotifyFilters.FileName | NotifyFilters.LastWrite, false);
        }

        private void AddCurrentFiles(string path, string filter)
        {
            var files = Directory.EnumerateFiles(path, filter);

            foreach (string file in files)
            {

                _logger.DebugFormat("{0}: File initially present", Path.GetFileName(file));

                ProcessFile(file);

            }
        }

        public void RegisterListener(string path, string filter, NotifyFilters notifyFilter, bool includeSubdirectories)
        {

            fileSystemWatcher = new FileSystemWatcher(path);
            fileSystemWatcher.Filter = filter;
            fileSystemWatcher.NotifyFilter = notifyFilter;
            fileSystemWatcher.IncludeSubdirectories = includeSubdirectories;

            fileSystemWatcher.Changed += new FileSystemEventHandler(OnChanged);
            fileSystemWatcher.Created += new FileSystemEventHandler(OnCreated);
            fileSystemWatcher.Deleted += new FileSystemEventHandler(OnDeleted);
            fileSystemWatcher.Renamed += new RenamedEventHandler(OnRenamed);
            fileSystemWatcher.Error += new ErrorEventHandler(FileSystemWatcher_Error);

            fileSystemWatcher.EnableRaisingEvents = true;


        }

        private void FileSystemWatcher_Error(object sender, ErrorEventArgs e)
        {
            _logger.Error("Error: " + e.GetException().Message, e.GetException());
        }

        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            ProcessFile(e.FullPath);
        }

        private void OnCreated(object sender, FileSystemEventArgs e)
        {
            ProcessFile(e.FullPath);
        }

        private void OnDeleted(object sender, FileSystemEventArgs e)
        {
        }

        private void OnRenamed(object source, RenamedEventArgs e)
        {
        }

        private void ProcessFile(string filename)
        {
            FileInfo fi = new FileInfo(filename);

            // check so that this is not a directory
            if((fi.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
            {
                return;
            }

            // A Created event and one or more Changed events for the same file all arrive here.
            // AddIfUnique keeps only the first, so the file is due five seconds after its first
            // event.
            _queue.AddIfUnique(new QueueEntry(filename, 5, _base_path, _settings));
        }


    }
}
