// Stand-in for the HTML to XAML converter library: converts the small HTML subset that the
// wizard's own texts and messages use (plain text, p, br, b/strong, i, ul/li, a) into a
// FlowDocument (or Section) XAML string that XamlReader.Load accepts.
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace MarkupConverter
{
    public static class HtmlToXamlConverter
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private static readonly Regex Token = new Regex(@"<(/?)([a-zA-Z0-9]+)([^>]*?)(/?)>|([^<]+)|(<)", RegexOptions.Compiled);
        private static readonly Regex Href = new Regex("href\\s*=\\s*(?:\"([^\"]*)\"|'([^']*)'|([^\\s>]+))", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Converts the HTML text into XAML. Text outside any block becomes a paragraph; unknown
        /// tags are dropped and their text kept.
        /// </summary>
        public static string ConvertHtmlToXaml(string htmlString, bool asFlowDocument)
        {
            string root = asFlowDocument ? "FlowDocument" : "Section";
            var xaml = new StringBuilder();
            xaml.Append("<").Append(root).Append(" xmlns=\"").Append(XamlNamespace).Append("\">");

            bool inParagraph = false;
            int listDepth = 0;
            var inlines = new System.Collections.Generic.Stack<string>();

            foreach (Match m in Token.Matches(htmlString ?? ""))
            {
                if (m.Groups[5].Success || m.Groups[6].Success)
                {
                    string text = WebUtility.HtmlDecode(m.Value);
                    if (!inParagraph && text.Trim().Length == 0)
                        continue;
                    OpenParagraph(xaml, ref inParagraph, inlines);
                    xaml.Append(Escape(text));
                    continue;
                }

                bool closing = m.Groups[1].Value == "/";
                string tag = m.Groups[2].Value.ToLowerInvariant();
                switch (tag)
                {
                    case "p":
                        CloseParagraph(xaml, ref inParagraph, inlines);
                        break;
                    case "br":
                        OpenParagraph(xaml, ref inParagraph, inlines);
                        xaml.Append("<LineBreak/>");
                        break;
                    case "b":
                    case "strong":
                        Inline(xaml, ref inParagraph, inlines, closing, "Bold", "<Bold>");
                        break;
                    case "i":
                        Inline(xaml, ref inParagraph, inlines, closing, "Italic", "<Italic>");
                        break;
                    case "a":
                        Match href = Href.Match(m.Groups[3].Value);
                        string uri = href.Success ? WebUtility.HtmlDecode(href.Groups[1].Value + href.Groups[2].Value + href.Groups[3].Value) : "";
                        Inline(xaml, ref inParagraph, inlines, closing, "Hyperlink",
                            uri.Length > 0 ? "<Hyperlink NavigateUri=\"" + Escape(uri) + "\">" : "<Hyperlink>");
                        break;
                    case "ul":
                        CloseParagraph(xaml, ref inParagraph, inlines);
                        if (closing)
                        {
                            if (listDepth > 0)
                            {
                                xaml.Append("</ListItem></List>");
                                listDepth--;
                            }
                        }
                        else
                        {
                            // Each list holds an open ListItem until the next li or the list end.
                            xaml.Append("<List MarkerStyle=\"Disc\"><ListItem>");
                            listDepth++;
                        }
                        break;
                    case "li":
                        CloseParagraph(xaml, ref inParagraph, inlines);
                        if (!closing && listDepth > 0 && !EndsWith(xaml, "<ListItem>"))
                            xaml.Append("</ListItem><ListItem>");
                        break;
                }
            }

            CloseParagraph(xaml, ref inParagraph, inlines);
            while (listDepth-- > 0)
                xaml.Append("</ListItem></List>");
            xaml.Append("</").Append(root).Append(">");
            // A ListItem needs a block: an empty one (e.g. "<ul></ul>") gets an empty paragraph.
            return xaml.ToString().Replace("<ListItem></ListItem>", "<ListItem><Paragraph/></ListItem>");
        }

        private static void Inline(StringBuilder xaml, ref bool inParagraph, System.Collections.Generic.Stack<string> inlines,
            bool closing, string element, string openTag)
        {
            if (closing)
            {
                if (inlines.Contains(element))
                {
                    // Closes the inner elements first, so an unclosed inner tag cannot break nesting.
                    string top;
                    do
                    {
                        top = inlines.Pop();
                        xaml.Append("</").Append(top).Append(">");
                    } while (top != element);
                }
                return;
            }
            OpenParagraph(xaml, ref inParagraph, inlines);
            xaml.Append(openTag);
            inlines.Push(element);
        }

        private static void OpenParagraph(StringBuilder xaml, ref bool inParagraph, System.Collections.Generic.Stack<string> inlines)
        {
            if (!inParagraph)
            {
                xaml.Append("<Paragraph>");
                inParagraph = true;
            }
        }

        private static void CloseParagraph(StringBuilder xaml, ref bool inParagraph, System.Collections.Generic.Stack<string> inlines)
        {
            if (!inParagraph)
                return;
            while (inlines.Count > 0)
                xaml.Append("</").Append(inlines.Pop()).Append(">");
            xaml.Append("</Paragraph>");
            inParagraph = false;
        }

        private static bool EndsWith(StringBuilder text, string value)
        {
            return text.Length >= value.Length && text.ToString(text.Length - value.Length, value.Length) == value;
        }

        private static string Escape(string text)
        {
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }
    }
}
