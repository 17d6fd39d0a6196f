// Stand-in for the HTML to XAML converter library: converts the small HTML subset that the
// wizard's own texts use (plain text, p, b) into a FlowDocument XAML string that
// XamlReader.Load accepts.
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace MarkupConverter
{
    public static class HtmlToXamlConverter
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private static readonly Regex Token = new Regex(@"<(/?)([a-zA-Z0-9]+)([^>]*?)(/?)>|([^<]+)|(<)", RegexOptions.Compiled);

        /// <summary>
        /// Converts the HTML text into XAML. Text outside any block becomes a paragraph; unknown
        /// tags are dropped and their text kept.
        /// </summary>
        public static string ConvertHtmlToXaml(string htmlString, bool asFlowDocument)
        {
            // asFlowDocument is ignored here and the root is always FlowDocument, whereas the
            // library's converter gives a Section root when it is false.
            const string root = "FlowDocument";
            var xaml = new StringBuilder();
            xaml.Append("<").Append(root).Append(" xmlns=\"").Append(XamlNamespace).Append("\">");

            bool inParagraph = false;
            var inlines = new Stack<string>();

            foreach (Match m in Token.Matches(htmlString ?? ""))
            {
                if (m.Groups[5].Success || m.Groups[6].Success)
                {
                    string text = WebUtility.HtmlDecode(m.Value);
                    if (!inParagraph && text.Trim().Length == 0)
                        continue;
                    OpenParagraph(xaml, ref inParagraph);
                    xaml.Append(Escape(text));
                    continue;
                }

                bool closing = m.Groups[1].Value == "/";
                switch (m.Groups[2].Value.ToLowerInvariant())
                {
                    case "p":
                        CloseParagraph(xaml, ref inParagraph, inlines);
                        break;
                    case "b":
                        if (closing)
                        {
                            if (inlines.Count > 0)
                                xaml.Append("</").Append(inlines.Pop()).Append(">");
                            break;
                        }
                        OpenParagraph(xaml, ref inParagraph);
                        xaml.Append("<Bold>");
                        inlines.Push("Bold");
                        break;
                }
            }

            CloseParagraph(xaml, ref inParagraph, inlines);
            xaml.Append("</").Append(root).Append(">");
            return xaml.ToString();
        }

        private static void OpenParagraph(StringBuilder xaml, ref bool inParagraph)
        {
            if (!inParagraph)
            {
                xaml.Append("<Paragraph>");
                inParagraph = true;
            }
        }

        private static void CloseParagraph(StringBuilder xaml, ref bool inParagraph, Stack<string> inlines)
        {
            if (!inParagraph)
                return;
            while (inlines.Count > 0)
                xaml.Append("</").Append(inlines.Pop()).Append(">");
            xaml.Append("</Paragraph>");
            inParagraph = false;
        }

        private static string Escape(string text)
        {
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }
    }
}
