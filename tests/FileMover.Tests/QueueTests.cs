/*
 * Checks that the Queue ignores a second entry for the same path and that Ripoff hands out only
 * entries that are due, holding back later.txt with 60 and returning null when none is due.
 */
using log4net;
using Xunit;

namespace FileMover.Tests
{
    public class QueueTests
    {
        [Fact]
        public void APathIsQueuedOnceAndOnlyHandedOutWhenDue()
        {
            var queue = new Queue(LogManager.GetLogger(typeof(QueueTests)));
            queue.AddIfUnique(new QueueEntry("later.txt", 60, "drop", null));
            queue.AddIfUnique(new QueueEntry("due.txt", 0, "drop", null));
            queue.AddIfUnique(new QueueEntry("due.txt", 0, "drop", null));

            Assert.Equal("due.txt", queue.Ripoff().Filename);
            Assert.Null(queue.Ripoff());
        }
    }
}
