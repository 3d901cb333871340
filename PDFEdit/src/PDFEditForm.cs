/*
 * Lets the user edit a list of Wise.out_elt rows in a grid next to a rendered page of either the
 * PDF or its origin file. The caller fills the public fields and then shows the form. Load fills
 * the template list and the grid from retWiseContents and draws page 1. Parsing with the chosen
 * template replaces retWiseContents and refills the grid; OK or Retry rebuild retWiseContents from
 * the grid. bSync keeps the current row's author cell and the author panel in step, so a change on
 * one side does not echo back from the other.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using PDFLib;
using WiseSpace;

namespace PDFEdit
{
    /// <summary>
    /// Editor of the parsed contents: the rows beside the page image. OK and Retry hand the
    /// edited rows back in retWiseContents; the caller acts on the dialog result.
    /// </summary>
    public partial class PDFEditForm : Form
    {
        /// <summary>
        /// These public fields are read by Load, FillGrid and the handlers, so the caller must set
        /// them before the form is shown.
        /// </summary>
        public bool bAutoCorrector = false;
        public bool bAutoRus = false;
        public string STD_AUTHOR_SEP = "";
        public string LANG_DEFAULT = "";
        public List<string> langs = new List<string>();
        /// <summary>
        /// On entry, these are the rows shown on Load. OK and Retry rebuild the list from the grid.
        /// Cancel and Ignore leave whatever list was last set by the caller or by parsing.
        /// </summary>
        public List<Wise.out_elt> retWiseContents = new List<Wise.out_elt>();
        public string TEMPL_INFO = "";
        public string TEMPL_VALID = "";
        public TemplContentList templs = null;

        private string pdfFile;
        private string originFile;
        /// <summary>
        /// True while one side of the author sync is writing to the other. The event raised by that
        /// write then returns at once instead of writing back.
        /// </summary>
        private bool bSync = false;

        public PDFEditForm(string pdfFile, string originFile)
        {
            InitializeComponent();
            this.pdfFile = pdfFile;
            this.originFile = originFile;
            Text += ": " + Path.GetFileName(pdfFile);
        }

        private void PDFEditForm_Load(object sender, EventArgs e)
        {
            // Items are added in templs order, so a combo index is also a templs index;
            // btnParse_Click relies on this.
            for (int i = 0; templs != null && i < templs.Count; i++)
                cmbTempl.Items.Add(templs.GetItem(i).templ_id);
            if (cmbTempl.Items.Count > 0)
                cmbTempl.SelectedIndex = 0;
            FillGrid();
            ShowPage(null, null);
        }

        /// <summary>
        /// Shows retWiseContents in the grid, the authors split at STD_AUTHOR_SEP and joined
        /// with '\'; with bAutoCorrector authors and titles go through Correct.
        /// </summary>
        private void FillGrid()
        {
            // Languages are listed before any row is added, because a combo cell value must be one
            // of the column's items. AddLang skips null and duplicates.
            colLang.Items.Clear();
            foreach (string lang in langs ?? new List<string>())
                AddLang(lang);
            AddLang(LANG_DEFAULT);
            grid.Rows.Clear();
            foreach (Wise.out_elt el in retWiseContents)
            {
                // With STD_AUTHOR_SEP set to "; ", the text "A; B" becomes "A\B". An empty
                // separator leaves the text unchanged.
                string author = String.IsNullOrEmpty(STD_AUTHOR_SEP) ? el.Author.Text :
                    String.Join("\\", el.Author.Text.Split(new string[] { STD_AUTHOR_SEP }, StringSplitOptions.None).Select(a => a.Trim()));
                string header = el.Header.Text;
                if (bAutoCorrector)
                {
                    author = Correct.Author(author);
                    header = Correct.TextData(header);
                }
                string lang = String.IsNullOrEmpty(el.Lang) ? LANG_DEFAULT : el.Lang;
                // The row's own language is added before the row, so its combo cell holds a listed
                // value.
                AddLang(lang);
                grid.Rows.Add(author, header, el.Page.Text, lang, el.SuperHeader.Text);
            }
            lblStatus.Text = TEMPL_INFO + TEMPL_VALID;
        }

        private void AddLang(string lang)
        {
            if (lang != null && !colLang.Items.Contains(lang))
                colLang.Items.Add(lang);
        }

        private void ShowPage(object sender, EventArgs e)
        {
            Image old = picPage.Image;
            // The page number comes from numPage, which ranges from 1 to 999. The old image is
            // disposed only after the new one is in place.
            picPage.Image = PDFUtil.PDFtoImage(chkOrigin.Checked ? originFile : pdfFile, (int)numPage.Value);
            if (old != null)
                old.Dispose();
        }

        private void grid_CurrentCellChanged(object sender, EventArgs e)
        {
            if (bSync || grid.CurrentRow == null)
                return;
            bSync = true;
            // Setting the panel text raises its TextChanged event; bSync makes that handler
            // return.
            authorControl.Text = Convert.ToString(grid.CurrentRow.Cells[colAuthor.Index].Value);
            bSync = false;
        }

        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only an edit to the current row's author cell refreshes the panel.
            if (grid.CurrentRow != null && e.RowIndex == grid.CurrentRow.Index && e.ColumnIndex == colAuthor.Index)
                grid_CurrentCellChanged(sender, e);
        }

        private void authorControl_TextChanged(object sender, EventArgs e)
        {
            // The new-row placeholder is never written, so typing in the panel while it is
            // selected changes nothing.
            if (bSync || grid.CurrentRow == null || grid.CurrentRow.IsNewRow)
                return;
            bSync = true;
            grid.CurrentRow.Cells[colAuthor.Index].Value = authorControl.Text;
            bSync = false;
        }

        private void grid_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            // New rows get the default language, which FillGrid has already put among the column's
            // items.
            e.Row.Cells[colLang.Index].Value = LANG_DEFAULT;
        }

        private void grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // With bAutoRus on, editing an author or title switches the keyboard to the first
            // installed input language whose culture is "ru". If there is none, the keyboard stays
            // as it is.
            if (!bAutoRus || (e.ColumnIndex != colAuthor.Index && e.ColumnIndex != colHeader.Index))
                return;
            foreach (InputLanguage lang in InputLanguage.InstalledInputLanguages)
            {
                if (lang.Culture.TwoLetterISOLanguageName == "ru")
                {
                    InputLanguage.CurrentInputLanguage = lang;
                    break;
                }
            }
        }

        private void btnPaste_Click(object sender, EventArgs e)
        {
            authorControl.Paste();
        }

        private void btnParse_Click(object sender, EventArgs e)
        {
            TemplContentItem templ = (templs == null) ? null : templs.GetItem(cmbTempl.SelectedIndex);
            if (templ == null)
                return;
            // Parsing replaces the list, and FillGrid then refills the grid, so any edits not yet
            // saved are dropped.
            templ.PreparePDF(PDFUtil.PDFtoDoc(pdfFile, true));
            retWiseContents = templ.ws.m_ArrMain;
            TEMPL_INFO = "Шаблон разбора: " + templ.templ_id;
            TEMPL_VALID = "   |   Точность разбора: " + templ.ws.GetPercent();
            FillGrid();
        }

        /// <summary>
        /// OK and Retry: ends the edit and rebuilds retWiseContents from the grid, the authors
        /// joined with STD_AUTHOR_SEP.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Commits a cell that is still being edited, so its value is read below.
            grid.EndEdit();
            retWiseContents = new List<Wise.out_elt>();
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (row.IsNewRow)
                    continue;
                Wise.out_elt el = new Wise.out_elt();
                string author = Convert.ToString(row.Cells[colAuthor.Index].Value);
                // This reverses FillGrid. With "; " as the separator, "A \ B" is split at '\',
                // each part is trimmed, and the result is "A; B".
                el.Author.Text = String.IsNullOrEmpty(STD_AUTHOR_SEP) ? author :
                    String.Join(STD_AUTHOR_SEP, author.Split('\\').Select(a => a.Trim()));
                el.Header.Text = Convert.ToString(row.Cells[colHeader.Index].Value);
                el.Page.Text = Convert.ToString(row.Cells[colPage.Index].Value);
                el.Lang = Convert.ToString(row.Cells[colLang.Index].Value);
                el.SuperHeader.Text = Convert.ToString(row.Cells[colSuper.Index].Value);
                retWiseContents.Add(el);
            }
        }
    }
}
