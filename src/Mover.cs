/*
 * Takes one file through its lifecycle. It moves the file into the Process folder, lets ActionBag
 * run the matching action, then moves the file and any extra files the action listed into Archive,
 * or into Error if the action throws. Every move goes through MoveFileAndRenameIfNessecary, which
 * renames on collision and updates the caller's path by ref, so each later step works on the
 * file's current location. With no actions registered on ActionBag, every file ends up in Error.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;

namespace FileMover
{
    public class Mover
    {
        public ActionBag ActionBag
        {
            get;
            set;
        }

        private ILog _logger;

        public Mover(ILog logger)
        {
            _logger = logger;

            ActionBag = new ActionBag(logger);
        }

        // applies operations on the file and moves the file to an "Arkive" foldder
        public bool ApplyActionsAndArchive(string filename, NameValueCollection settings, string base_path)
        {
            var folders = new FolderSet(base_path);

            // The helper has already logged the failure; the file stays at its original path and
            // no action runs.
            if (!MoveFileAndRenameIfNessecary(ref filename, folders.ProcessFolder))
            {
                return false;
            }

            // The action fills this during ProcessFile; if it throws, whatever it added so far
            // goes to Error along with the main file.
            var additionalFilebag = new List<string>();
            try
            {

                ActionBag.ProcessFile(filename, additionalFilebag, settings);

                MoveFileAndRenameIfNessecary(ref filename, folders.ArchiveFolder);

                MoveAdditionalFiles(additionalFilebag, folders.ArchiveFolder);

                return true;

            }
            catch (Exception e)
            {

                // The message is passed as an argument, since it may hold braces from a file name.
                _logger.Error(String.Format("{0}: {1}", Path.GetFileName(filename), e.Message), e);

                // After the action throws, filename still holds the Process path that the first
                // move set by ref, so the file moves from Process to Error.
                MoveFileAndRenameIfNessecary(ref filename, folders.ErrorFolder);

                MoveAdditionalFiles(additionalFilebag, folders.ErrorFolder);

                return false;

            }

        }

        /// <summary>
        /// Moves each extra path on its own; the helper logs a failed move and returns false, and
        /// the loop goes on with the next file. The local copy takes the ref update, so the list
        /// entries stay unchanged.
        /// </summary>
        private void MoveAdditionalFiles(List<string> additionalFileBag, string destdir)
        {
            foreach (string file in additionalFileBag)
            {
                string newlocation = file;
                MoveFileAndRenameIfNessecary(ref newlocation, destdir);
            }
        }


        /// <summary>
        /// On success, rewrites filename by ref to the new full path. Any exception from the move
        /// is logged as fatal and returns false, with filename left unchanged.
        /// </summary>
        private bool MoveFileAndRenameIfNessecary(ref string filename, string destdir)
        {

            // store the current location
            string previouslocation = filename;

            // create tocation folder if needed
            string tillnamn = Path.GetFileName(filename);

            // A failure here is only logged; if the folder is still missing, MoveTo below throws
            // and the method returns false.
            SkapaKatalogenOmDenInteRedanFinns(destdir);

            try
            {

                bool filnamnetandrades = false;

                // Repeats until the name is free; for example, if report.txt and report#2.txt both
                // exist, it settles on report#3.txt.
                while (FileExists(Path.Combine(destdir, tillnamn)))
                {
                    tillnamn = GenereraNyttFilnamn(tillnamn);
                    filnamnetandrades = true;
                }

                FileInfo fi = new FileInfo(filename);
                fi.MoveTo(Path.Combine(destdir, tillnamn));

                if (filnamnetandrades)
                {
                    _logger.InfoFormat("{0}: File already exists. Assigning new filename \"{1}\"", Path.GetFileName(previouslocation), tillnamn);
                }

                filename = Path.Combine(destdir, tillnamn);

                _logger.InfoFormat("{0}: File moved to \"{1}\"", Path.GetFileName(previouslocation), filename);

                return true;
            }
            catch (Exception e)
            {
                _logger.Fatal(string.Format("{0}: Unable to move file to \"{1}\"", Path.GetFileName(filename), destdir), e);

                return false;
            }
        }

        /// <summary>
        /// Raises the number after the last '#' in the name without its extension. report.txt gives
        /// report#2.txt and report#2.txt gives report#3.txt; an empty or non-numeric suffix is
        /// replaced, so a#b.txt and a#.txt both give a#2.txt.
        /// </summary>
        private string GenereraNyttFilnamn(string tillnamn)
        {
            string filename = Path.GetFileNameWithoutExtension(tillnamn);
            string extension = Path.GetExtension(tillnamn);

            // check for version info
            int idx = filename.LastIndexOf("#");

            if (idx == -1)
            {
                return filename + "#2" + extension;
            }
            else
            {
                int num;
                if (!Int32.TryParse(filename.Substring(idx + 1), out num))
                {
                    return filename.Remove(idx) + "#2" + extension;
                }

                return String.Format("{0}#{1}{2}", filename.Remove(idx), num + 1, extension);
            }

        }

        private void SkapaKatalogenOmDenInteRedanFinns(string destdir)
        {
            try
            {
                Directory.CreateDirectory(destdir);
            }
            catch (Exception e)
            {
                _logger.Fatal(string.Format("Unable to create directory \"{0}\"", destdir), e);
            }


        }

        private bool FileExists(string path)
        {
            FileInfo fi = new FileInfo(path);
            return fi.Exists;
        }

    }

}
