using System.Text;

namespace NXViewDetails
{
    /// <summary>
    /// Wraps an HTML fragment in the clipboard's HTML format, whose header gives the byte offsets
    /// of the html element and of the fragment. The offsets count UTF-8 bytes, the encoding in
    /// which WPF puts this format on the clipboard.
    /// </summary>
    internal static class ClipboardHtml
    {
        private const string Header = "Version:0.9\r\nStartHTML:{0:D10}\r\nEndHTML:{1:D10}\r\nStartFragment:{2:D10}\r\nEndFragment:{3:D10}\r\n";
        private const string HtmlStart = "<html><body><!--StartFragment-->";
        private const string HtmlEnd = "<!--EndFragment--></body></html>";

        public static string ConvertHtmlToClipboardData(string html)
        {
            int startHtml = string.Format(Header, 0, 0, 0, 0).Length;
            int startFragment = startHtml + Encoding.UTF8.GetByteCount(HtmlStart);
            int endFragment = startFragment + Encoding.UTF8.GetByteCount(html);
            int endHtml = endFragment + Encoding.UTF8.GetByteCount(HtmlEnd);
            return string.Format(Header, startHtml, endHtml, startFragment, endFragment) + HtmlStart + html + HtmlEnd;
        }
    }
}
