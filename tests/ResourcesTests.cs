/*
 * Checks that every public static string on Resources is non-empty, and pins two exact values.
 */
using System.Reflection;
using RecognizePagesAndFields.Rul.Properties;
using Xunit;

namespace RecognizePagesAndFields.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void EveryResourceStringIsEmbedded()
        {
            foreach (var p in typeof(Resources).GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                if (p.PropertyType == typeof(string))
                {
                    // The property name is the failure message, so a missing string is named.
                    Assert.False(string.IsNullOrEmpty((string)p.GetValue(null)), p.Name);
                }
            }
            Assert.Equal("Recognize Pages And Fields OCR/A", Resources.uiRuleSetName);
            // The list is comma-separated without spaces, so Split gives exactly two entries.
            Assert.Equal(new[] { "NDD", "UVF+NDD" }, Resources.uiOMRBackgroundTypes.Split(','));
        }
    }
}
