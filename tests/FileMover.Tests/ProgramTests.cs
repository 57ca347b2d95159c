/*
 * Runs Program.Run end to end on a background task against a temporary drop folder, then cancels
 * it and deletes the folder. a.txt and c.pdf exist before the start, and b.txt is dropped only
 * after a.txt is archived. The test expects both .txt files archived and copied, the .pdf moved to
 * Error and nothing left in Process.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace FileMover.Tests
{
    public class ProgramTests
    {
        [Fact]
        public async Task FilesDroppedBeforeAndAfterTheStartAreEachMovedOnceAndKnownTypesCopied()
        {
            string drop = Directory.CreateTempSubdirectory().FullName;
            string copies = Path.Combine(drop, "copies");
            File.WriteAllText(Path.Combine(drop, "a.txt"), "a");
            File.WriteAllText(Path.Combine(drop, "c.pdf"), "c");
            var settings = new NameValueCollection
            {
                { "DropFolder", drop }, { "Filter", "*" }, { "FileTypes", ".txt;.csv" }, { "CopyTo", copies }
            };

            using var cts = new CancellationTokenSource();
            Task run = Task.Run(() => Program.Run(settings, cts.Token));
            try
            {
                string done = Path.Combine(drop, "Archive");
                WaitFor(Path.Combine(done, "a.txt"));
                File.WriteAllText(Path.Combine(drop, "b.txt"), "b");
                WaitFor(Path.Combine(done, "b.txt"));
                // Waiting longer than one poll interval gives any second handling of the same file
                // time to show up before the folders are checked.
                Thread.Sleep(1500);

                Assert.Equal(new[] { "a.txt", "b.txt" }, Names(done));
                Assert.Equal(new[] { "a.txt", "b.txt" }, Names(copies));
                Assert.Equal(new[] { "c.pdf" }, Names(Path.Combine(drop, "Error")));
                Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(drop, "Process")));
            }
            finally
            {
                cts.Cancel();
                await run;
                Directory.Delete(drop, true);
            }
        }

        private static void WaitFor(string path)
        {
            // Checks every 100 ms for up to 300 tries, about 30 seconds, then fails with the path
            // as the message.
            for (int i = 0; i < 300 && !File.Exists(path); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(File.Exists(path), path);
        }

        private static string[] Names(string folder)
        {
            string[] names = Array.ConvertAll(Directory.GetFiles(folder), Path.GetFileName);
            Array.Sort(names);
            return names;
        }
    }
}
