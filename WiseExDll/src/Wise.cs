/*
 * Builds contents entries from the rows of a PDFDoc using one regular-expression template and one
 * font-name filter for each of author, header, page and ignored rows. Run walks the rows in order
 * and calls GetElt for each element. It merges rows into an open entry until a row yields a page,
 * and only then adds the entry to m_ArrMain. GetPercent and CalculateOccupancy read m_ArrMain and
 * the counters that Run last left, so call Run first.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using PDFLib;
using WiseExDll;

namespace WiseSpace
{
    /// <summary>
    /// Template parser: finds the author, header and page of each row of a PDFDoc with the
    /// template's regular expressions and builds the contents entries from them.
    /// </summary>
    public class Wise
    {
        public class elt
        {
            public string Text = "";
        }

        public class out_elt
        {
            public elt Author = new elt();
            public elt Header = new elt();
            public elt Page = new elt();
            public elt SuperHeader = new elt();
            public string Lang = "";
        }

        public List<out_elt> m_ArrMain = new List<out_elt>();

        private PDFDoc doc;
        private string author_templ, header_templ, page_templ, ignor_templ;
        private string author_param, header_param, page_param, ignor_param;
        /// <summary>
        /// nRows counts rows not matched by the ignore template, and nRecognized counts those of
        /// them where any element was found; Run resets both.
        /// </summary>
        private int nRows = 0;
        private int nRecognized = 0;

        public Wise(PDFDoc doc, string author_templ, string header_templ, string page_templ, string ignor_templ,
                    string author_param, string header_param, string page_param, string ignor_param)
        {
            this.doc = doc;
            this.author_templ = author_templ;
            this.header_templ = header_templ;
            this.page_templ = page_templ;
            this.ignor_templ = ignor_templ;
            this.author_param = author_param;
            this.header_param = header_param;
            this.page_param = page_param;
            this.ignor_param = ignor_param;
        }

        /// <summary>
        /// The element's text in a row: the template applied to the row's fragments whose font
        /// name matches param (all fragments when param is empty).
        /// </summary>
        private string GetElt(int row, string templ, string param)
        {
            if (String.IsNullOrEmpty(templ))
                return "";
            List<string> texts = new List<string>();
            for (int j = 0; j < doc.GetColCountInRow(row); j++)
            {
                PdfTextInfo item = doc.GetItem(row, j);
                // Regex.IsMatch searches anywhere in the font name, so an unanchored param matches
                // any name that contains it; a null font name is tested as "".
                if (String.IsNullOrEmpty(param) || Regex.IsMatch(item.fontName ?? "", param))
                    texts.Add(item.Text);
            }
            // Selected fragments are joined with single spaces before the template is applied;
            // e.g. fragments "Smith," and "J." give "Smith, J.".
            return WiseEx.GetSubeltByTemplate(String.Join(" ", texts), templ, 0).Trim();
        }

        private static string Join(string a, string b)
        {
            // Example: Join("A", "B") gives "A B", while Join("", "B") gives "B", so empty parts
            // add no stray spaces.
            return (a.Length > 0 && b.Length > 0) ? a + " " + b : a + b;
        }

        public void Run()
        {
            m_ArrMain.Clear();
            nRows = nRecognized = 0;
            string rubric = "";
            out_elt entry = null;
            for (int i = 0; i < doc.GetRowCount(); i++)
            {
                if (GetElt(i, ignor_templ, ignor_param).Length > 0)
                    continue;
                nRows++;
                string author = GetElt(i, author_templ, author_param);
                string header = GetElt(i, header_templ, header_param);
                string page = GetElt(i, page_templ, page_param);
                // A row where no element is found counts in nRows but not in nRecognized, and
                // leaves any open entry as it was.
                if (author == "" && header == "" && page == "")
                    continue;
                nRecognized++;
                // An upper-case header line between entries is a rubric for the entries below.
                if (entry == null && author == "" && page == "" && !Regex.IsMatch(header, @"\p{Ll}"))
                {
                    // The rubric stays for all later entries until another such row replaces it;
                    // inside an open entry the same row is appended to the header instead.
                    rubric = header;
                    continue;
                }
                if (entry == null)
                {
                    entry = new out_elt();
                    entry.SuperHeader.Text = rubric;
                }
                entry.Author.Text = Join(entry.Author.Text, author);
                entry.Header.Text = Join(entry.Header.Text, header);
                // Rows are merged until one yields a page; e.g. a row with only an author followed
                // by a row with header and page make one entry.
                if (page != "")
                {
                    entry.Page.Text = page;
                    m_ArrMain.Add(entry);
                    entry = null;
                }
            }
            // An entry still open at the end has no page but is kept, which lowers GetPercent.
            if (entry != null)
                m_ArrMain.Add(entry);
        }

        /// <summary>
        /// Percentage of entries that have author, header and page.
        /// </summary>
        public int GetPercent()
        {
            if (m_ArrMain.Count == 0)
                return 0;
            int n = 0;
            foreach (out_elt e in m_ArrMain)
            {
                if (e.Author.Text != "" && e.Header.Text != "" && e.Page.Text != "")
                    n++;
            }
            // Integer division truncates: 2 complete entries out of 3 give 66.
            return n * 100 / m_ArrMain.Count;
        }

        /// <summary>
        /// Share of the counted rows that were recognised.
        /// </summary>
        public double CalculateOccupancy()
        {
            // Example: 10 counted rows of which 7 were recognised give 0.7, a fraction from 0 to 1
            // rather than a percentage like GetPercent.
            return (nRows == 0) ? 0 : (double)nRecognized / nRows;
        }
    }
}
