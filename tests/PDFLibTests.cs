/*
 * Tests how PDFUtil reads a real PDF into a PDFDoc, and how PDFDoc groups rows, merges items and
 * joins columns on hand-made fragments. T builds a fragment with a default width of 10 and font
 * "R", and Row lists a row's texts or font names.
 */
using System.IO;
using System.Linq;
using PDFLib;
using Xunit;

namespace PDFGrab.Tests
{
    public class PDFLibTests
    {
        private static PdfTextInfo T(string text, float x, float y, float w = 10, string font = "R")
        {
            return new PdfTextInfo(text, x, y, 10, w, font, 11);
        }

        private static string[] Row(PDFDoc doc, int row, bool fonts = false)
        {
            return Enumerable.Range(0, doc.GetColCountInRow(row)).Select(j => fonts ? doc.GetItem(row, j).fontName : doc.GetItem(row, j).Text).ToArray();
        }

        [Fact]
        public void PDFtoDoc_ReadsRowsTopToBottomWithFontsAndPageSeparatorAndImagesAPage()
        {
            string file = Path.GetTempFileName();
            TestPdf.Write(file,
                new[] { ("I", 72.0, 160.0, "Slanted line"), ("B", 72.0, 100.0, "Bold title"), ("R", 72.0, 130.0, "Plain text") },
                new[] { ("R", 72.0, 100.0, "Вторая страница") });
            PDFDoc doc = PDFUtil.PDFtoDoc(file, true);
            Assert.Equal(2, PDFUtil.PDFtoDocArray(file).Length);
            Assert.Equal(1653, PDFUtil.PDFtoImage(file, 2).Width);
            File.Delete(file);

            // Rows follow y, not drawing order: 100, 130 and 160, then the second page. The page
            // break is a row with no font name, and ToString adds no line for it.
            Assert.Equal("Bold title\nPlain text\nSlanted line\nВторая страница", doc.ToString());
            Assert.Equal(5, doc.GetRowCount());
            // The Cyrillic page uses DejaVuSans; the Latin lines use the three Helvetica styles
            // that match "B", "R" and "I".
            Assert.Equal(new[] { "Helvetica-Bold", "Helvetica", "Helvetica-Italic", "", "DejaVuSans" },
                Enumerable.Range(0, 5).Select(i => Row(doc, i, true).Single()));
            Assert.Equal(11, doc.GetItem(0, 0).fontSize, 1);
            // The file is already deleted at this point, and reading it yields an empty document
            // rather than an exception.
            Assert.Equal(0, PDFUtil.PDFtoDoc(file, true).GetRowCount());
        }

        [Fact]
        public void AddNew_GroupsFragmentsIntoRowsSortedDownThePage()
        {
            var doc = new PDFDoc();
            doc.AddNew(T("c", 10, 300));
            doc.AddNew(T("a", 10, 100));
            // y 104 is close enough to 100 to join that row, while 200 and 300 each open a row of
            // their own. Rows come out sorted by y even though they were added out of order.
            doc.AddNew(T("b", 50, 104));
            doc.AddNew(T("m", 10, 200));
            Assert.Equal(new[] { "a", "b" }, Row(doc, 0));
            // The items of a row are concatenated without a separator.
            Assert.Equal("ab\nm\nc", doc.ToString());
        }

        [Fact]
        public void Merge_JoinsSameFontPadsGapsAndKeepsOtherFontApart()
        {
            var doc = new PDFDoc();
            foreach (var t in new[] { T("ab", 0, 100), T("cd", 10, 100), T("ef", 30, 100), T("gh", 40, 100, font: "B") })
                doc.AddNew(t);
            PDFDoc merged = doc.Merge();
            // "ab" ends at 10, where "cd" starts, so the two join directly. "ef" starts 10 units
            // after "cd" ends at 20, and that gap becomes two spaces. The bold "gh" stays a
            // separate item.
            Assert.Equal(new[] { "abcd  ef", "gh" }, Row(merged, 0));
            // The merged item spans from x 0 to the end of "ef" at 40.
            Assert.Equal(40, merged.GetItem(0, 0).width);
        }

        [Fact]
        public void UnionColumns_ReadsLeftColumnThenRight()
        {
            var doc = new PDFDoc();
            foreach (var t in new[] { T("L1", 50, 100, 200), T("R1", 350, 100, 200), T("L2", 50, 120, 200), T("R2", 350, 120, 200) })
                doc.AddNew(t);
            // Before the union, L1 and R1 share a row because they have the same y.
            Assert.Equal(new[] { "L1", "R1" }, Row(doc, 0));
            PDFDoc columns = doc.UnionColumns();
            // Each 200-wide column, 50 to 250 and then 350 to 550, is read top to bottom before
            // the next.
            Assert.Equal("L1\nL2\nR1\nR2", columns.ToString());
            Assert.Equal(100, columns.GetItem(2, 0).x);

            var crossed = new PDFDoc();
            foreach (var t in new[] { T("L", 50, 100, 200), T("wide line", 20, 120, 300), T("R", 350, 140, 200) })
                crossed.AddNew(t);
            // "wide line" runs from 20 to 320, past the left column's right edge at 250, so the
            // same document instance comes back unchanged.
            Assert.Same(crossed, crossed.UnionColumns());
        }
    }
}
