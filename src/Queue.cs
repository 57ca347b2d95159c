/*
 * Holds files waiting to be processed, each with a due time. AddIfUnique skips a path that is
 * already waiting, and Ripoff hands out and removes the first entry whose time has come. Both lock
 * the list because FileSystemWatcher raises its events on thread-pool threads.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;

namespace FileMover
{
    public class Queue
    {
        private List<QueueEntry> filesinqueue;

        private ILog _logger;

        public Queue(ILog logger)
        {
            filesinqueue = new List<QueueEntry>();
            _logger = logger;
        }

        public void AddIfUnique(QueueEntry newfile)
        {
            lock (filesinqueue)
            {
                // Check for duplicates
                foreach (QueueEntry entry in filesinqueue)
                {
                    // This is an ordinal, case-sensitive path comparison. The earlier entry's
                    // ExecuteAt is kept, so repeated events for one file do not push its due time
                    // back.
                    if (entry.Filename == newfile.Filename)
                    {
                        _logger.DebugFormat("{0}: File already in queue", Path.GetFileName(newfile.Filename));
                        return;
                    }
                }

                _logger.InfoFormat("{0}: File added to queue for execution at {1}",
                    Path.GetFileName(newfile.Filename), newfile.ExecuteAt.ToLongTimeString());

                // The file was not found in queue, add it
                filesinqueue.Add(newfile);
            }
        }

        public QueueEntry Ripoff()
        {
            lock (filesinqueue)
            {
                // Scans in insertion order and returns null when no entry is due. After the Remove
                // inside the foreach the method returns at once, so the loop never continues over
                // the changed list.
                foreach (QueueEntry entry in filesinqueue)
                {
                    if (DateTime.Now >= entry.ExecuteAt)
                    {
                        filesinqueue.Remove(entry);
                        return entry;
                    }
                }

                // no one is ready
                return null;
            }
        }


    }
}
