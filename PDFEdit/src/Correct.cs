/*
 * Cleans up text taken from PDFs and ranks the results of template-based recognition. Each public
 * method of Correct first applies a shared character substitution and space collapse, then passes
 * the text to a WiseEx routine, keeping its own text when that routine returns null or empty.
 * Author also swaps separators around that call and afterwards replaces some digits with
 * look-alike Cyrillic letters. TemplContentItem holds one template's pattern and parameter
 * strings: PreparePDF runs a Wise over a document and rewrites author and header text in its
 * results. CompareTo ranks items by that stored Wise.
 */
using System;
using System.Text;
using PDFEdit;
using System.Windows.Forms;

using PDFLib;


using WiseExDll;
using WiseSpace;

namespace PDFEdit
{
    //*********************************************************************
    public static class Correct
    {
        /// <summary>
        /// Expands Ё and ё to the base letter plus the "~J:" marker and the em dash to "_-", then
        /// collapses spaces. For example, "Ёлка  —" becomes "Е~J:лка  _-", which collapses to
        /// "Е~J:лка _-".
        /// </summary>
        static string AllData(string str)
        {
            try
            {
                // Null or empty input gives "", so callers never receive null.
                if (String.IsNullOrEmpty(str))
                    return "";

                // The capacity is only a starting size, because Ё and ё each grow to four
                // characters.
                StringBuilder sb = new StringBuilder(str.Length);
                foreach (char c in str)
                {
                    switch (c)
                    {
                        case 'Ё':
                            sb.Append("Е~J:");
                            break;
                        case 'ё':
                            sb.Append("е~J:");
                            break;
                        case '—':
                            sb.Append("_-");
                            break;
                        default:
                            sb.Append(c);
                            break;
                    }
                }

                str = sb.ToString();

                // Repeats until a run of spaces of any length is one space.
                while (str.Contains("  ")) str = str.Replace("  ", " ");

                return str;
            }
            catch { }

            // This is reached only after an exception, and str may already hold the substituted
            // text from the assignment above.
            return str;
        }

        //*********************************************************************
        public static string Author(string str)
        {
            try
            {
                if (String.IsNullOrEmpty(str))
                    return "";

                str = AllData(str);

                str = DelAuthorSeparator(str);
                string corrected = WiseEx.RAutors(str);
                // A null or empty result from RAutors keeps the text that was passed in.
                if (!String.IsNullOrEmpty(corrected))
                    str = corrected;

                str = SetAuthorSeparator(str);

                StringBuilder sb = new StringBuilder(str.Length);
                foreach (char c in str)
                {
                    switch (c)
                    {
                        case 'ъ':
                            sb.Append('ь');
                            break;
                        case '3':
                            // A digit becomes a look-alike letter only when something precedes it
                            // and that character is not '~'. "П3" becomes "ПЗ", while "~3", or a
                            // "3" at the very start, stays as it is.
                            if (sb.Length > 0 && sb[sb.Length - 1] != '~')
                                sb.Append('З');
                            else
                                sb.Append(c);
                            break;
                        case '8':
                            if (sb.Length > 0 && sb[sb.Length - 1] != '~')
                                sb.Append('В');
                            else
                                sb.Append(c);
                            break;
                        case '0':
                            if (sb.Length > 0 && sb[sb.Length - 1] != '~')
                                sb.Append('О');
                            else
                                sb.Append(c);
                            break;
                        case '£':
                            sb.Append('Е');
                            break;
                        // A straight double quote is replaced by the two characters ".,".
                        case '"':
                            sb.Append(".,");
                            break;
                        default:
                            sb.Append(c);
                            break;
                    }
                }

                str = sb.ToString();
                return str;
            }
            catch { }
            return str;
        }

        /// <summary>
        /// Turns ", " into " \ ", then merges a doubled separator. For example, "А,  Б" becomes "А
        /// \  Б" and then "А \ Б".
        /// </summary>
        static string SetAuthorSeparator(string str)
        {
            string result = str.Replace(", ", " \\ ");
            // This is a single pass, not a loop, so three spaces shrink only to two.
            result = result.Replace("  ", " ");
            return result.Replace("\\ \\ ", "\\ ");
        }
        /// <summary>
        /// Each backslash becomes ", ". For example, "А \ Б" gives "А ,  Б", and the double-space
        /// pass turns that into "А , Б".
        /// </summary>
        static string DelAuthorSeparator(string str)
        {
            string result = str.Replace("\\", ", ");
            return result.Replace("  ", " ");
        }

        //*********************************************************************
        public static string TextData(string str)
        {
            try
            {
                if (String.IsNullOrEmpty(str))
                    return "";

                str = AllData(str);

                string corrected = WiseEx.RZag(str);
                if (!String.IsNullOrEmpty(corrected))
                    str = corrected;
                return str;
            }
            catch { }
            return str;
        }
    }
    //************************************************************************
    public class TemplContentItem : IComparable<TemplContentItem>
    {
        public int weight = 0;
        public string templ_id;
        public string sequence;

        public string author_templ;
        public string author_param;
        public string header_templ;
        public string header_param;
        public string page_templ;
        public string page_param;

        public string ignor_templ;
        public string ignor_param;

        /// <summary>
        /// This stays null until PreparePDF runs, and CompareTo and ConvertToFRText both depend on
        /// it.
        /// </summary>
        public Wise ws = null;

        public TemplContentItem(int w,
                                string id,                                
                                string s,
                                string at,
                                string ap,
                                string ht,
                                string hp,
                                string pt,
                                string pp,
                                string ignor,
                                string ignor_param)
        {
            weight = w;
            templ_id = id;            
            sequence = s;      
            
            author_templ = at;
            author_param = ap;
            
            header_templ = ht;
            header_param = hp;
            
            page_templ = pt;
            page_param = pp;


            this.ignor_templ = ignor;
            this.ignor_param = ignor_param;
        }

        /// <summary>
        /// Orders items by ws.GetPercent and breaks ties with ws.CalculateOccupancy. An ascending
        /// sort therefore puts the best match last. It returns 0 when this item has no Wise yet.
        /// </summary>
        public int CompareTo(TemplContentItem tItem)
        {
            if (ws == null) return 0;
            if (ws.GetPercent() > tItem.ws.GetPercent()) return 1;

            if (ws.GetPercent() == tItem.ws.GetPercent())
            {
                if (ws.CalculateOccupancy() > tItem.ws.CalculateOccupancy()) return 1;
                if (ws.CalculateOccupancy() < tItem.ws.CalculateOccupancy()) return -1;

                return 0;
            }

            if (ws.GetPercent() < tItem.ws.GetPercent()) return -1;

            return 0;
        }

        /// <summary>
        /// Builds a new Wise, replacing any earlier one. Note that all four templates are passed
        /// first and the four parameters after them, which is a different order from the
        /// constructor.
        /// </summary>
        public void PreparePDF(PDFDoc pDoc)
        {
            ws = new Wise(pDoc,
                        author_templ,
                        header_templ,
                        page_templ,
                        ignor_templ,
                        author_param,
                        header_param,
                        page_param,
                        ignor_param);

            ws.Run();

            // Runs after ws.Run, because the conversion reads ws.m_ArrMain.
            ConvertToFRText();
        }

        //********************************
        void ConvertToFRText()
        {
            if (ws == null)
                return;

            for (int i = 0; i < ws.m_ArrMain.Count; ++i)
            { 
                Wise.out_elt oe = ws.m_ArrMain[i];

                // автор
                if (oe.Author != null && !string.IsNullOrEmpty(oe.Author.Text))
                {
                    oe.Author.Text = oe.Author.Text.Replace("“", "\"");
                    oe.Author.Text = oe.Author.Text.Replace("”", "\"");
                    oe.Author.Text = oe.Author.Text.Replace("«", "\"");
                    oe.Author.Text = oe.Author.Text.Replace("»", "\"");
                    oe.Author.Text = oe.Author.Text.Replace("ё", "е~J:");
                }
                // заголовок
                if (oe.Header != null && !string.IsNullOrEmpty(oe.Header.Text))
                {
                    oe.Header.Text = oe.Header.Text.Replace("“", "\"");
                    oe.Header.Text = oe.Header.Text.Replace("”", "\"");
                    oe.Header.Text = oe.Header.Text.Replace("«", "\"");
                    oe.Header.Text = oe.Header.Text.Replace("»", "\"");
                    oe.Header.Text = oe.Header.Text.Replace("ё", "е~J:");
                }

                // Assigning the element back to the list keeps the edits even if out_elt is a
                // value type.
                ws.m_ArrMain[i] = oe;
            }
        }
    }
}
