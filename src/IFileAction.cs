/*
 * Contract for one file action: ActionBag calls MatchFileType and then ProcessFile, which may add
 * extra paths for Mover to move.
 */
using log4net;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace FileMover
{
    public interface IFileAction
    {
        bool MatchFileType(string filename, NameValueCollection settings);

        void ProcessFile(string filename, List<string> additionalFileBag, NameValueCollection settings);

        void SetLogger(ILog logger);

        string Name { get; }
    }
}
