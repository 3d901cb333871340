using System.Collections.Generic;
using System.IO;
using System.Linq;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace PDFGrab.Tests
{
    /// <summary>
    /// Writes A4 test PDFs, 11 pt. Each run is (font "R", "B" or "I", x from the left, y of the
    /// baseline from the top, text). ASCII runs use Helvetica: PdfPig reads back the weight of
    /// the Standard 14 fonts but not of DejaVuSans-Bold as its builder embeds it. Other text
    /// (Cyrillic) uses DejaVu Sans, so its bold reads as regular.
    /// </summary>
    public static class TestPdf
    {
        private static readonly Dictionary<string, Standard14Font> Latin = new Dictionary<string, Standard14Font>
        {
            ["R"] = Standard14Font.Helvetica, ["B"] = Standard14Font.HelveticaBold, ["I"] = Standard14Font.HelveticaOblique
        };
        private static readonly Dictionary<string, string> Unicode = new Dictionary<string, string>
        {
            ["R"] = "", ["B"] = "-Bold", ["I"] = "-Oblique"
        };

        public static void Write(string path, params (string font, double x, double y, string text)[][] pages)
        {
            using (var builder = new PdfDocumentBuilder())
            {
                var fonts = new Dictionary<string, PdfDocumentBuilder.AddedFont>();
                foreach (var runs in pages)
                {
                    PdfPageBuilder page = builder.AddPage(PageSize.A4);
                    foreach (var run in runs)
                    {
                        bool ascii = run.text.All(c => c < 128);
                        string key = run.font + ascii;
                        if (!fonts.TryGetValue(key, out var font))
                            fonts[key] = font = ascii ? builder.AddStandard14Font(Latin[run.font])
                                : builder.AddTrueTypeFont(File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans" + Unicode[run.font] + ".ttf"));
                        page.AddText(run.text, 11, new PdfPoint(run.x, page.PageSize.Height - run.y), font);
                    }
                }
                File.WriteAllBytes(path, builder.Build());
            }
        }
    }
}
