/*
 * Implements a file action that copies files whose extension, ignoring case, is in the
 * semicolon-separated FileTypes setting. ProcessFile creates the CopyTo folder if needed,
 * overwrites any same-named copy there and logs through the logger given to SetLogger, so
 * SetLogger must be called before ProcessFile.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;

namespace FileMover
{
    /// <summary>
    /// Copies files whose extension is listed in the setting "FileTypes" (e.g. ".txt;.csv") into
    /// the folder named by the setting "CopyTo".
    /// </summary>
    public class CopyFileAction : IFileAction
    {
        private ILog _logger;

        public string Name
        {
            get { return "Copy"; }
        }

        public void SetLogger(ILog logger)
        {
            _logger = logger;
        }

        public bool MatchFileType(string filename, NameValueCollection settings)
        {
            // Empty entries and surrounding spaces are dropped, so " .txt ; ;.csv" yields ".txt"
            // and ".csv".
            string[] filetypes = settings["FileTypes"].Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

            return Array.Exists(filetypes, t => t.Equals(Path.GetExtension(filename), StringComparison.OrdinalIgnoreCase));
        }

        public void ProcessFile(string filename, List<string> additionalFileBag, NameValueCollection settings)
        {
            string copyto = settings["CopyTo"];

            Directory.CreateDirectory(copyto);
            File.Copy(filename, Path.Combine(copyto, Path.GetFileName(filename)), true);

            _logger.InfoFormat("{0}: File copied to \"{1}\"", Path.GetFileName(filename), copyto);
        }
    }
}
