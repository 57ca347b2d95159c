/*
 * Carries one queued file path with the root folder and settings it is to be processed under.
 * ExecuteAt is fixed at construction as now plus delay seconds, so a delay of 5 makes the entry
 * due five seconds after it was created.
 */
using System;
using System.Collections.Specialized;

namespace FileMover
{
    public class QueueEntry
    {
        public QueueEntry(string filename, double delay, string base_path, NameValueCollection settings)
        {
            Filename = filename;
            BasePath = base_path;
            Settings = settings;
            ExecuteAt = DateTime.Now.AddSeconds(delay);
        }

        public String Filename
        {
            get; set;
        }

        public String BasePath
        {
            get; set;
        }

        public NameValueCollection Settings
        {
            get;
            set;
        }

        public DateTime ExecuteAt
        {
            get; set;
        }


    }
}
