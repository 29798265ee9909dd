/*
 * Tests zone marks kept in the Zone.Identifier alternate data stream that Windows attaches to
 * downloaded files: ZoneId 3 must read as INTERNET, Remove must delete the stream, and an unmarked
 * file must report (none) and have Remove print that there is nothing to remove.
 */
using System;
using System.IO;
using UnblockFilesLib;
using Xunit;

namespace Tests
{
    public class UnblockFilesTests
    {
        [Fact]
        public void MarkedFileReportsItsZoneAndRemoveClearsIt()
        {
            string path = Path.GetTempFileName();
            // Writing to the path plus :Zone.Identifier creates that named stream on an NTFS
            // volume rather than a separate file.
            File.WriteAllText(path + ":Zone.Identifier", "[ZoneTransfer]\r\nZoneId=3\r\n");
            Assert.Equal("INTERNET", ZoneHelper.GetZone(path));
            ZoneHelper.Remove(path);
            Assert.False(File.Exists(path + ":Zone.Identifier"));
            Assert.Equal("(none)", ZoneHelper.GetZone(path));
            File.Delete(path);
        }

        [Fact]
        public void UnmarkedFileHasNoZoneAndNothingToRemove()
        {
            string path = Path.GetTempFileName();
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                Assert.Equal("(none)", ZoneHelper.GetZone(path));
                ZoneHelper.Remove(path);
            }
            finally
            {
                Console.SetOut(console);
                File.Delete(path);
            }
            Assert.Contains("Nothing to remove on '" + path + "'", output.ToString());
        }
    }
}
