/*
 * Checks that ShowLog.WriteLogE writes to Log.txt and WriteLogP to Printed.txt, and that each
 * appends rather than overwrites.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace PrinterSupport.Tests
{
    public class ShowLogTests
    {
        /// <summary>
        /// Runs write twice on a fresh file and checks that both entries stand in it, in order.
        /// </summary>
        private static void AssertAppends(string file, Action<string, string> write)
        {
            File.Delete(file);

            write("Print order 1", "sent");
            write("Print order 2", "failed");

            // Entries are split at a blank line, accepting LF or CRLF. Each must start with "=>"
            // and end with " - title - Message: text".
            string[] entries = Regex.Split(File.ReadAllText(file).TrimEnd(), @"\r?\n\r?\n");
            Assert.Equal(2, entries.Length);
            Assert.Matches(@"^=>.+ - Print order 1 - Message: sent$", entries[0]);
            Assert.Matches(@"^=>.+ - Print order 2 - Message: failed$", entries[1]);
        }

        [Fact]
        public void WriteLogE_AppendsToLogTxt()
        {
            AssertAppends("Log.txt", ShowLog.WriteLogE);
        }

        [Fact]
        public void WriteLogP_AppendsToPrintedTxt()
        {
            AssertAppends("Printed.txt", ShowLog.WriteLogP);
        }
    }
}
