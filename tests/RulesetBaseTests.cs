using System;
using System.IO;
using RecognizePagesAndFields.Rul;
using Xunit;

namespace RecognizePagesAndFields.Tests
{
    /// <summary>Stands where Ruleset would: the abstract members, and nothing the tests don't need.</summary>
    class TestRuleset : RulesetBase
    {
        public override object GetUIResult() { return null; }
        public override void OnNewMapOnOpen(string strRuleID, string strNewMapOnOpen) { }
        public override void OnNewMapOnClose(string strRuleID, string strNewMapOnClose) { }
        public override string GetRuleMapOnOpen(string strRuleID) { return null; }
        public override string GetRuleMapOnClose(string strRuleID) { return null; }
        public override string GetRuleset() { return null; }
        public override int ShowRuleset() { return 0; }
        public override object GetRulesetControl() { return null; }
        public override bool CanCloseRS() { return true; }
    }

    public class RulesetBaseTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public RulesetBaseTests() { Directory.CreateDirectory(folder); }

        public void Dispose() { Directory.Delete(folder, true); }

        TestRuleset NewRuleset()
        {
            var rs = new TestRuleset();
            rs.Set("ConfigBase", folder);
            return rs;
        }

        [Fact]
        public void Dispatch()
        {
            var rs = NewRuleset();
            Assert.Equal("P,F", rs.Get("ObjectTypes"));
        }

        [Fact]
        public void NullIsStoredAsEmpty()
        {
            var rs = NewRuleset();
            rs.AppData("RuleOpen", "B");
            rs.AppData<string>("RuleOpen", null);
            Assert.Equal("", rs.AppString("RuleOpen"));
            Assert.Equal("", NewRuleset().AppString("RuleOpen"));
        }
    }
}
