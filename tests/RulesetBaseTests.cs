/*
 * Tests RulesetBase through TestRuleset, whose overrides return tagged values or log calls. Each
 * test writes settings into its own empty temp folder, then often opens a fresh ruleset on that
 * folder to see what was persisted. The tests cover how ConfigBase finds the file, typed reads and
 * their fallbacks, restore points, Get/Set dispatch and event payloads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RecognizePagesAndFields.Rul;
using Xunit;

namespace RecognizePagesAndFields.Tests
{
    /// <summary>Stands where Ruleset would: it records what reaches the members the base hands on to.</summary>
    class TestRuleset : RulesetBase
    {
        /// <summary>
        /// Logs, in order, each call that reaches an override, with its ID and value.
        /// </summary>
        public readonly List<string> Calls = new List<string>();

        public override object GetUIResult() { return null; }
        public override void OnNewMapOnOpen(string strRuleID, string strNewMapOnOpen) { Calls.Add("open " + strRuleID + "=" + strNewMapOnOpen); }
        public override void OnNewMapOnClose(string strRuleID, string strNewMapOnClose) { Calls.Add("close " + strRuleID + "=" + strNewMapOnClose); }
        public override string GetRuleMapOnOpen(string strRuleID) { return "open " + strRuleID; }
        public override string GetRuleMapOnClose(string strRuleID) { return "close " + strRuleID; }
        public override string GetRuleset() { return null; }
        public override int ShowRuleset() { return 0; }
        public override object GetRulesetControl() { return null; }
        public override bool CanCloseRS() { return true; }
        public override object OnGet(string strName) { return "get " + strName; }
        public override void OnSet(string strName, object oValue) { Calls.Add("set " + strName + "=" + oValue); }
    }

    public class RulesetBaseTests : IDisposable
    {
        /// <summary>
        /// xUnit builds one instance per test, so each test gets its own folder and shares no file.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public RulesetBaseTests() { Directory.CreateDirectory(folder); }

        public void Dispose() { Directory.Delete(folder, true); }

        TestRuleset NewRuleset(object configBase = null)
        {
            var rs = new TestRuleset();
            // ConfigBase is set first so every later read and write goes to the test folder.
            rs.Set("ConfigBase", configBase ?? folder);
            return rs;
        }

        [Fact]
        public void ConfigBaseNamesOneFileInTheFolder()
        {
            // The expected file is the assembly's file name plus .config, directly in the folder.
            string assemblyName = Path.GetFileName(typeof(RulesetBase).Assembly.Location);
            var withSeparator = NewRuleset(folder + Path.DirectorySeparatorChar);
            withSeparator.AppData("k", "1");
            Assert.Equal(new[] { Path.Combine(folder, assemblyName + ".config") }, Directory.GetFiles(folder));

            // Without the trailing separator the same file is found.
            var withoutSeparator = NewRuleset(folder);
            Assert.Equal("1", withoutSeparator.AppString("k"));
            withoutSeparator.AppData("k", "2");

            // A path naming the assembly file itself, even upper-cased, resolves to the same
            // .config.
            var assemblyPath = NewRuleset(Path.Combine(folder, assemblyName.ToUpperInvariant()));
            Assert.Equal("2", assemblyPath.AppString("k"));
            // After a non-string ConfigBase, values still read from the same file.
            assemblyPath.Set("ConfigBase", 42);
            Assert.Equal("2", assemblyPath.AppString("k"));
            Assert.Single(Directory.GetFiles(folder));
        }

        [Fact]
        public void Reading()
        {
            var rs = NewRuleset();
            rs.AppData("s", "text");
            rs.AppData("b", true);
            rs.AppData("i", 42);
            Assert.Equal("text", rs.AppString("s"));
            Assert.True(rs.AppBool("b"));
            Assert.Equal(42, rs.AppInt("i"));

            // Missing keys fall back to an empty string, false and -1.
            Assert.Equal("", rs.AppString("unknown"));
            Assert.False(rs.AppBool("unknown"));
            Assert.Equal(-1, rs.AppInt("unknown"));

            // A value that doesn't parse gets the same fallbacks.
            Assert.False(rs.AppBool("s"));
            Assert.Equal(-1, rs.AppInt("s"));
        }

        [Fact]
        public void NullIsStoredAsEmpty()
        {
            var rs = NewRuleset();
            rs.AppData("RuleOpen", "B");
            // Null is stored as an empty string, in memory and on disk.
            rs.AppData<string>("RuleOpen", null);
            Assert.Equal("", rs.AppString("RuleOpen"));
            Assert.Equal("", NewRuleset().AppString("RuleOpen"));
        }

        [Fact]
        public void ChangeTracking()
        {
            var rs = NewRuleset();
            rs.AppData("k", "old");
            Assert.True(rs.SettingsHaveChanged());
            // A restore point makes the current values the baseline for SettingsHaveChanged.
            rs.CreateRestorePoint();
            Assert.False(rs.SettingsHaveChanged());
            rs.AppData("k", "new");
            Assert.True(rs.SettingsHaveChanged());
            // Restoring also rewrites the file, as the fresh ruleset below shows.
            rs.RestorePreviousConfig();
            Assert.False(rs.SettingsHaveChanged());
            Assert.Equal("old", NewRuleset().AppString("k"));
        }

        [Fact]
        public void Dispatch()
        {
            var rs = NewRuleset();
            Assert.Equal("P,F", rs.Get("ObjectTypes"));
            // The rule ID passed on is the text after the colon.
            Assert.Equal("open R7", rs.Get("DCOMapOpenRule:R7"));
            Assert.Equal("close R7", rs.Get("DCOMapCloseRule:R7"));
            Assert.Equal("get Other", rs.Get("Other"));

            // Map names are forwarded only with a string or null, null arriving as empty; the int
            // 5 is dropped for both, while Other takes any value.
            rs.Set("DCOMapOpenRule:R7", "P");
            rs.Set("DCOMapCloseRule:R7", null);
            rs.Set("DCOMapOpenRule:R8", 5);
            rs.Set("DCOMapCloseRule:R8", 5);
            rs.Set("Other", 5);
            Assert.Equal(new[] { "open R7=P", "close R7=", "set Other=5" }, rs.Calls);
        }

        [Fact]
        public void EventPayloadIsReadInTheHandler()
        {
            var rs = NewRuleset();
            var seen = new List<object>();
            rs.CallBackEvent += (sender, e) => seen.Add(rs.Get("Event"));
            rs.FireEvent("Updated", null);
            rs.FireEvent("Save", 1);
            // With no argument the payload is the event name alone; with one, an array of name and
            // argument.
            Assert.Equal("Updated", seen[0]);
            Assert.Equal(new object[] { "Save", 1 }, (object[])seen[1]);
        }
    }
}
