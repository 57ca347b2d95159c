/*
 * Sets up basic console logging and runs a polling loop. A Watcher feeds entries for files in
 * DropFolder matching Filter into a shared Queue, and the loop hands each entry Ripoff returns to
 * a Mover whose only action is the copy action. When nothing is returned, the loop pauses up to a
 * second. Main passes a token that is never cancelled, so it loops until the process ends.
 */
using log4net;
using log4net.Config;
using System.Collections.Specialized;
using System.Configuration;
using System.Reflection;
using System.Threading;

namespace FileMover
{
    public class Program
    {
        public static void Main(string[] args)
        {
            BasicConfigurator.Configure(LogManager.GetRepository(Assembly.GetEntryAssembly()));

            Run(ConfigurationManager.AppSettings, CancellationToken.None);
        }

        /// <summary>
        /// Watches the drop folder named by the settings and hands each due file to the mover
        /// until the token is cancelled.
        /// </summary>
        public static void Run(NameValueCollection settings, CancellationToken token)
        {
            ILog logger = LogManager.GetLogger(typeof(Program));

            var queue = new Queue(logger);
            var watcher = new Watcher(queue, logger, settings);
            var mover = new Mover(logger);
            mover.ActionBag.AddAction(new CopyFileAction());

            watcher.Watch(settings["DropFolder"], settings["Filter"]);

            while (!token.IsCancellationRequested)
            {
                QueueEntry entry = queue.Ripoff();

                if (entry == null)
                {
                    // WaitOne on the token's handle returns as soon as cancellation is requested,
                    // so the loop ends without sitting out the full second.
                    token.WaitHandle.WaitOne(1000);
                    continue;
                }

                mover.ApplyActionsAndArchive(entry.Filename, entry.Settings, entry.BasePath);
            }
        }
    }
}
