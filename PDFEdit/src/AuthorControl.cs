/*
 * Shows a backslash-separated author list as a row of rich-text boxes with "\" labels between
 * them, and lets the user edit it through a context menu. The Text setter rebuilds every child
 * control from a string and stores a cleaned-up copy in base.Text. The menu handlers call
 * EditAuthors, which works out which box the menu was opened over, edits the list of names and
 * writes the result back through the same setter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PDFEdit
{
    public partial class AuthorControl : UserControl
    {
        public AuthorControl()
        {
            InitializeComponent();
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Each assignment rebuilds the whole row, so old boxes and labels go away. Trimmed
                // empty entries are dropped, so " A \\ \\B" ends up as "A\B".
                flowData.Controls.Clear();
                string strAuthor = "";
                foreach(string strAuthorItem in value.Split('\\'))
                {
                    string strItem = strAuthorItem.Trim();
                    if (string.IsNullOrEmpty(strItem))
                        continue;
                    // A separator goes in before every author except the first, so boxes and
                    // labels alternate.
                    if (!string.IsNullOrEmpty(strAuthor))
                    {
                        Label lbl = new Label();
                        lbl.AutoSize = true;
                        lbl.Text = "\\";
                        flowData.Controls.Add(lbl);
                        strAuthor += @"\";
                    }

                    FRTControl.FRTControl ctrl = new FRTControl.FRTControl();
                    ctrl.Font = this.Font;
                    ctrl.Text = strItem;
                    // The box is sized to its content's preferred size, limited by the inner
                    // control's MaximumSize.
                    ctrl.Size = ctrl.GetRTFControl().GetPreferredSize(ctrl.GetRTFControl().MaximumSize);                 
                    ctrl.Height += 10;
                    // The menu is attached to the inner control, not the box itself, so
                    // EditAuthors has to walk up from the menu's SourceControl to find the box.
                    ctrl.GetRTFControl().ContextMenuStrip = contextMenuStrip1;
                    flowData.Controls.Add(ctrl);
                    strAuthor += strItem;
                }
                base.Text = strAuthor;
            }
        }


        public void Paste()
        {
            // This replaces the whole list, not just one author.
            this.Text = System.Windows.Forms.Clipboard.GetText();
        }

        /// <summary>
        /// Changes the authors around the one the menu was opened over: inserts the clipboard's
        /// text at offset from it, or deletes the author there; the result goes through the Text
        /// setter.
        /// </summary>
        private void EditAuthors(int offset, bool insert)
        {
            Control src = contextMenuStrip1.SourceControl;
            while (src != null && !(src is FRTControl.FRTControl))
                src = src.Parent;
            // Only the boxes are counted, so index n matches the author's position in base.Text
            // and the labels are skipped.
            List<Control> ctrls = new List<Control>();
            foreach (Control ctrl in flowData.Controls)
            {
                if (ctrl is FRTControl.FRTControl)
                    ctrls.Add(ctrl);
            }
            int n = ctrls.IndexOf(src);
            if (n < 0)
                return;
            List<string> authors = new List<string>(base.Text.Split('\\'));
            // Offset 0 inserts before the clicked author and 1 inserts after it. Clipboard text
            // containing "\" becomes several authors once it goes through the setter. For example,
            // with "A\B\C" and the menu opened over B (n=1), delete-left removes A and gives
            // "B\C".
            if (insert)
                authors.Insert(n + offset, System.Windows.Forms.Clipboard.GetText());
            else if (n + offset >= 0 && n + offset < authors.Count)
                authors.RemoveAt(n + offset);
            this.Text = string.Join("\\", authors);
        }

        private void mnuDelAuthorLeft_Click(object sender, EventArgs e)
        {
            EditAuthors(-1, false);
        }

        private void mnuDelAuthorRight_Click(object sender, EventArgs e)
        {
            EditAuthors(1, false);
        }

        private void mnuInsAuthorLeft_Click(object sender, EventArgs e)
        {
            EditAuthors(0, true);
        }

        private void mnuInsAuthorRight_Click(object sender, EventArgs e)
        {
            EditAuthors(1, true);
        }
    }
}
