/*
 * Checks how contents-page templates score a hand-built page. Each TemplContentItem runs
 * PreparePDF on a PDFDoc of positioned text pieces, which fills its ws with matched rows and a
 * percentage. The first test prepares two templates on one page, sorts them, and expects the one
 * scoring 100 to sort last. Its rows should join a two-line title and carry the section heading.
 * The second test compares a template that leaves an entry without a page against a stricter one.
 */
using PDFEdit;
using PDFLib;
using Xunit;

namespace PDFGrab.Tests
{
    public class WiseTests
    {
        public static TemplContentItem AuthorsTempl()
        {
            return new TemplContentItem(10, "JP-authors", "AHP", ".+", "Italic", @"^\D+", "^[^-]+$", @"\d+$", "^[^-]+$", ".+", "Bold");
        }

        public static TemplContentItem TitlesTempl()
        {
            return new TemplContentItem(5, "JP-titles", "HP", "", "", @"^\D+", "", @"\d+$", "", ".+", "Bold");
        }

        /// <summary>
        /// Section heading ФИЗИКА comes before two entries. The second title spans two pieces, at y
        /// 160 and 175, and each page number shares the y of its entry's last title line.
        /// </summary>
        static PDFDoc ContentsPage()
        {
            PDFDoc doc = new PDFDoc();
            doc.AddNew(new PdfTextInfo("СОДЕРЖАНИЕ", 200, 60, 10, 90, "Times-Bold", 11));
            doc.AddNew(new PdfTextInfo("ФИЗИКА", 200, 90, 10, 60, "Times", 11));
            doc.AddNew(new PdfTextInfo("Иванов И.И., Петров П.П.", 50, 110, 10, 150, "Times-Italic", 11));
            doc.AddNew(new PdfTextInfo("Свойства сплавов", 50, 125, 10, 120, "Times", 11));
            doc.AddNew(new PdfTextInfo("5", 500, 125, 10, 8, "Times", 11));
            doc.AddNew(new PdfTextInfo("Сидоров С.С.", 50, 145, 10, 90, "Times-Italic", 11));
            doc.AddNew(new PdfTextInfo("Длинное название", 50, 160, 10, 120, "Times", 11));
            doc.AddNew(new PdfTextInfo("статьи о металлах", 50, 175, 10, 120, "Times", 11));
            doc.AddNew(new PdfTextInfo("17", 500, 175, 10, 14, "Times", 11));
            return doc;
        }

        [Fact]
        public void BestTemplateSortsLastWithItsEntries()
        {
            TemplContentList list = new TemplContentList();
            list.AddNew(AuthorsTempl());
            list.AddNew(TitlesTempl());
            PDFDoc doc = ContentsPage();
            for (int i = 0; i < list.Count; i++)
                list.GetItem(i).PreparePDF(doc);
            // Sort orders ascending, so the best-scoring template ends at the last index.
            list.Sort();

            Assert.Equal("JP-titles", list.GetItem(0).templ_id);
            Assert.Equal(0, list.GetItem(0).ws.GetPercent());
            TemplContentItem best = list.GetItem(1);
            Assert.Equal(100, best.ws.GetPercent());
            var rows = best.ws.m_ArrMain;
            Assert.Equal(2, rows.Count);
            Assert.Equal(new[] { "Иванов И.И., Петров П.П.", "Свойства сплавов", "5", "ФИЗИКА" },
                new[] { rows[0].Author.Text, rows[0].Header.Text, rows[0].Page.Text, rows[0].SuperHeader.Text });
            Assert.Equal(new[] { "Сидоров С.С.", "Длинное название статьи о металлах", "17", "ФИЗИКА" },
                new[] { rows[1].Author.Text, rows[1].Header.Text, rows[1].Page.Text, rows[1].SuperHeader.Text });
        }

        [Fact]
        public void EqualPercentIsDecidedByOccupancyAndOpenEntryIsKept()
        {
            PDFDoc doc = new PDFDoc();
            doc.AddNew(new PdfTextInfo("Иванов И.И.", 50, 100, 10, 90, "Times-Italic", 11));
            doc.AddNew(new PdfTextInfo("Без страницы", 50, 120, 10, 90, "Times", 11));
            doc.AddNew(new PdfTextInfo("* * *", 50, 140, 10, 90, "Times", 11));
            TemplContentItem loose = AuthorsTempl();
            TemplContentItem strict = new TemplContentItem(1, "strict", "", ".+", "Italic", @"^\w+ \w+$", "^[^-]+$", @"\d+$", "^[^-]+$", "", "");
            loose.PreparePDF(doc);
            strict.PreparePDF(doc);

            Assert.Single(loose.ws.m_ArrMain);
            // The author and the untitled line stay as one row with an empty page rather than
            // being dropped, and that row gives a percent of 0.
            Assert.Equal("", loose.ws.m_ArrMain[0].Page.Text);
            Assert.Equal(0, loose.ws.GetPercent());
            // A CompareTo result above zero sorts loose after strict, which ranks loose as the
            // better template.
            Assert.True(loose.CompareTo(strict) > 0);
        }
    }
}
