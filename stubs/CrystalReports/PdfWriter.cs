// Stand-in for Crystal Reports used for development and tests; a report renderer is not rebuilt.
// Writes a minimal PDF 1.4 (one page, Helvetica) listing the given lines of text.
using System.Collections.Generic;
using System.Text;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// Real Crystal Reports lays out the whole report over as many pages as it needs; this writes
    /// one page of plain text, wraps lines at 95 characters and replaces everything after 64 lines
    /// with a "(...)" marker.
    /// </summary>
    static class PdfWriter
    {
        const int MaxChars = 95, MaxLines = 64;

        internal static byte[] Write(IEnumerable<string> lines)
        {
            var content = new StringBuilder("BT\n/F1 10 Tf\n12 TL\n50 800 Td\n");
            int count = 0;
            foreach (string line in Wrap(lines))
            {
                if (++count > MaxLines) { content.Append("(...) Tj\n"); break; }
                content.Append('(').Append(Escape(line)).Append(") Tj T*\n");
            }
            content.Append("ET\n");
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "endstream",
            };
            // Everything is ASCII (see Escape), so character positions are byte offsets.
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new int[objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                offsets[i] = pdf.Length;
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets) pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n")
               .Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        static IEnumerable<string> Wrap(IEnumerable<string> lines)
        {
            foreach (string line in lines)
            {
                string rest = line ?? "";
                while (rest.Length > MaxChars)
                {
                    yield return rest.Substring(0, MaxChars);
                    rest = "        " + rest.Substring(MaxChars);
                }
                yield return rest;
            }
        }

        // Latin-1 characters become octal escapes (WinAnsi matches Latin-1 there); others become '?'.
        static string Escape(string s)
        {
            var sb = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '(' || c == ')' || c == '\\') sb.Append('\\').Append(c);
                else if (c < 32) sb.Append(' ');
                else if (c < 127) sb.Append(c);
                else if (c >= 160 && c <= 255) sb.Append('\\').Append(System.Convert.ToString(c, 8));
                else sb.Append('?');
            }
            return sb.ToString();
        }
    }
}
