/*
 * Checks that ToolsLib.LogStr appends to protocol.log in the install folder only while TapiRex's
 * Log registry value is on.
 */
using System.IO;
using mceTapiRexv2.Utils;
using Xunit;

namespace mceTapiRexv2.Tests
{
    /// <summary>The protocol log in TapiRex's install folder.</summary>
    public class LogTests
    {
        [Fact]
        public void LogStrAppendsOnlyWhileLogIsOn()
        {
            Install.Launched();
            string log = Install.Dir + "protocol.log";
            try
            {
                ToolsLib.LogStr("first entry");
                ToolsLib.LogStr("second entry");
                // Both "false" and "0" turn logging off; finally puts back "1" so later tests
                // still log.
                Install.SetTapiRex("Log", "false");
                ToolsLib.LogStr("not written");
                Install.SetTapiRex("Log", "0");
                ToolsLib.LogStr("not written either");
            }
            finally { Install.SetTapiRex("Log", "1"); }
            string text = File.ReadAllText(log);
            // The launch entry is already there; each entry ends with a space, its text and a
            // newline, in call order.
            Assert.Contains("mceTapiRex.Plugin.Launch", text);
            Assert.True(text.IndexOf(" first entry\n") < text.IndexOf(" second entry\n"));
            Assert.DoesNotContain("not written", text);
        }
    }
}
