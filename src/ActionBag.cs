/*
 * Passes a file to the first registered IFileAction whose MatchFileType accepts it. Each action
 * gets the bag's logger when it is added. The order of AddAction calls decides which action wins.
 * A file that no action accepts raises an exception, which Mover catches and answers by moving the
 * file to the Error folder.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace FileMover
{
    public class ActionBag
    {
        private List<IFileAction> _fileActions;

        private ILog _logger;

        public ActionBag(ILog logger)
        {
            _fileActions = new List<IFileAction>();
            _logger = logger;
        }

        public void AddAction(IFileAction action)
        {
            _fileActions.Add(action);
            action.SetLogger(_logger);
        }

        public void ProcessFile(string filename, List<string> additionalFileBag, NameValueCollection settings)
        {
            // Only the first matching action runs, and the loop returns right after it, so later
            // actions are never asked.
            foreach (IFileAction action in _fileActions)
            {
                if (action.MatchFileType(filename, settings))
                {
                    _logger.InfoFormat("{0}: Trying to execute action \"{1}\"", System.IO.Path.GetFileName(filename), action.Name );

                    action.ProcessFile(filename, additionalFileBag, settings);
                    return;
                }

            }

            throw new Exception("Filen kunde inte bearbetas eftersom den har en okänd filtyp.");
        }

    }
}
