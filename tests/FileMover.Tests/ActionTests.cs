using log4net;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Xunit;

namespace FileMover.Tests
{
    public class ActionTests
    {
        [Fact]
        public void OnlyTheFirstMatchingActionRuns()
        {
            var ran = new List<string>();
            var bag = new ActionBag(LogManager.GetLogger(typeof(ActionTests)));
            bag.AddAction(new TestAction("skip", false, f => ran.Add("skip")));
            bag.AddAction(new TestAction("first", true, f => ran.Add("first")));
            bag.AddAction(new TestAction("second", true, f => ran.Add("second")));

            bag.ProcessFile("a.txt", new List<string>(), new NameValueCollection());

            Assert.Equal(new[] { "first" }, ran);
        }

        private class TestAction : IFileAction
        {
            private readonly bool _matches;

            private readonly Action<string> _process;

            public TestAction(string name, bool matches, Action<string> process)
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
                _process(filename);
            }

            public void SetLogger(ILog logger)
            {
            }
        }
    }
}
