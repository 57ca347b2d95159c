/*
 * Builds the Process, Archive and Error paths as fixed subfolders of one root. It only builds the
 * paths; Mover creates each folder when it first moves a file there.
 */
using System.IO;

namespace FileMover
{
    public class FolderSet
    {
        public string ProcessFolder
        {
            get;
            private set;
        }
        public string ArchiveFolder
        {
            get;
            private set;
        }
        public string ErrorFolder
        {
            get;
            private set;
        }
        public FolderSet(string directories_root)
        {
            ProcessFolder = Path.Combine(directories_root, "Process");
            ArchiveFolder = Path.Combine(directories_root, "Archive");
            ErrorFolder = Path.Combine(directories_root, "Error");
        }


    }
}
