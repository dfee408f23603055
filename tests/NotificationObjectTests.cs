/*
 * Checks the names RaisePropertyChanged reports: a member read in a lambda, a plain string, and
 * none when the lambda isn't a bare member read.
 */
using System.Collections.Generic;
using Portable;
using Xunit;

namespace RecognizePagesAndFields.Tests
{
    public class NotificationObjectTests
    {
        class Notifier : NotificationObject
        {
            public int Prop { get; set; }
            public void RaiseProp() { RaisePropertyChanged(() => Prop); }
            public void RaiseName(string name) { RaisePropertyChanged(name); }
            public void RaiseNotAMember() { RaisePropertyChanged(() => Prop + 1); }
        }

        [Fact]
        public void RaisesTheNameOfTheMemberRead()
        {
            var notifier = new Notifier();
            // Raised with no handler attached: it must not throw, and it is not recorded.
            notifier.RaiseProp();
            var names = new List<string>();
            notifier.PropertyChanged += (sender, e) => names.Add(e.PropertyName);
            notifier.RaiseProp();
            notifier.RaiseName("X");
            // Prop + 1 names no member, so nothing is expected.
            notifier.RaiseNotAMember();
            Assert.Equal(new[] { "Prop", "X" }, names);
        }
    }
}
