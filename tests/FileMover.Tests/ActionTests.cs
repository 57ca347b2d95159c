/*
 * Tests how ActionBag and Mover handle actions, using a TestAction stub whose match result and
 * processing delegate each test fixes. Apply writes a file containing its own name into a
 * temporary root and runs a one-action Mover on it. It returns the Mover's result, so tests can
 * check where the file lands under the root's Archive or Error folders.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using Xunit;

namespace FileMover.Tests
{
    public class ActionTests
    {
        [Fact]
        public void OnlyTheFirstMatchingActionRuns()
        {
            var ran = new List<string>();
            var actions = new ActionBag(LogManager.GetLogger(typeof(ActionTests)));
            actions.AddAction(new TestAction("skip", false, (f, bag) => ran.Add("skip")));
            actions.AddAction(new TestAction("first", true, (f, bag) => ran.Add("first")));
            actions.AddAction(new TestAction("second", true, (f, bag) => ran.Add("second")));

            actions.ProcessFile("a.txt", new List<string>(), new NameValueCollection());

            // Only "first" runs: "skip" does not match, and "second" is never reached although it
            // also matches.
            Assert.Equal(new[] { "first" }, ran);
        }

        [Fact]
        public void AFailureWhoseMessageHoldsBracesSendsTheFileToError()
        {
            string root = Directory.CreateTempSubdirectory().FullName;

            // Both the file name and the exception message contain "{1}", so a failure text that
            // looks like a format placeholder must still send the file to Error and make Apply
            // return false.
            bool done = Apply(root, "br{1}.bad", new TestAction("fail", true, (f, bag) => throw new IOException("{1} " + f)));

            Assert.False(done);
            Assert.True(File.Exists(Path.Combine(root, "Error", "br{1}.bad")));
        }

        [Theory]
        [InlineData("a.txt", "a.txt;a#2.txt", "a#3.txt")]
        [InlineData("a#x.txt", "a#x.txt", "a#2.txt")]
        public void AClashingNameGetsTheNextFreeNumber(string name, string archived, string expected)
        {
            string root = Directory.CreateTempSubdirectory().FullName;
            string archive = Directory.CreateDirectory(Path.Combine(root, "Archive")).FullName;
            foreach (string old in archived.Split(';'))
            {
                File.WriteAllText(Path.Combine(archive, old), "");
            }

            Apply(root, name, new TestAction("ok", true, (f, bag) => { }));

            // The archived file holds its original name, proving the expected path is the new file
            // and not an empty pre-existing one.
            Assert.Equal(name, File.ReadAllText(Path.Combine(archive, expected)));
        }

        [Theory]
        [InlineData(false, "Archive")]
        [InlineData(true, "Error")]
        public void FilesAddedToTheBagFollowTheFile(bool fail, string folder)
        {
            string root = Directory.CreateTempSubdirectory().FullName;
            string side = Path.Combine(root, "side.log");
            var action = new TestAction("side", true, (f, bag) =>
            {
                File.WriteAllText(side, "");
                bag.Add(side);
                if (fail)
                {
                    throw new Exception("failed");
                }
            });

            Apply(root, "a.txt", action);

            Assert.True(File.Exists(Path.Combine(root, folder, "a.txt")));
            Assert.True(File.Exists(Path.Combine(root, folder, "side.log")));
        }

        private static bool Apply(string root, string name, IFileAction action)
        {
            File.WriteAllText(Path.Combine(root, name), name);
            var mover = new Mover(LogManager.GetLogger(typeof(ActionTests)));
            mover.ActionBag.AddAction(action);
            return mover.ApplyActionsAndArchive(Path.Combine(root, name), new NameValueCollection(), root);
        }

        private class TestAction : IFileAction
        {
            private readonly bool _matches;

            private readonly Action<string, List<string>> _process;

            public TestAction(string name, bool matches, Action<string, List<string>> process)
            {
                Name = name;
                _matches = matches;
                _process = process;
            }

            public string Name { get; }

            public bool MatchFileType(string filename, NameValueCollection settings)
            {
                return _matches;
            }

            public void ProcessFile(string filename, List<string> additionalFileBag, NameValueCollection settings)
            {
                _process(filename, additionalFileBag);
            }

            public void SetLogger(ILog logger)
            {
            }
        }
    }
}
