/*
 * Checks that the header offsets from ClipboardHtml are UTF-8 byte positions: cutting the stated
 * byte ranges out of the encoded data must give back the fragment and the whole html element.
 */
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace NXViewDetails.Tests
{
    public class ClipboardHtmlTests
    {
        [Fact]
        public void OffsetsCutOutTheFragmentAndTheHtmlInUtf8Bytes()
        {
            // The accented letters take two UTF-8 bytes each, so offsets counted in characters
            // would cut both ranges in the wrong place.
            string fragment = "C:\\Résumé.docx<br>\r\n<table><tr><td>Images</td></tr></table>\r\n";

            string data = ClipboardHtml.ConvertHtmlToClipboardData(fragment);

            byte[] bytes = Encoding.UTF8.GetBytes(data);
            string Cut(string start, string end)
            {
                // Each offset is the ten-digit number after its key, and the range runs from the
                // start key's offset up to the end key's.
                int from = int.Parse(Regex.Match(data, start + @":(\d{10})\r\n").Groups[1].Value);
                int to = int.Parse(Regex.Match(data, end + @":(\d{10})\r\n").Groups[1].Value);
                return Encoding.UTF8.GetString(bytes, from, to - from);
            }
            Assert.StartsWith("Version:0.9\r\n", data);
            Assert.Equal(fragment, Cut("StartFragment", "EndFragment"));
            Assert.Equal("<html><body><!--StartFragment-->" + fragment + "<!--EndFragment--></body></html>", Cut("StartHTML", "EndHTML"));
        }
    }
}
