using System;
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
                // Rebuilds the panel from scratch, so every assignment replaces all authors rather
                // than appending to them.
                flowData.Controls.Clear();
                string strAuthor = "";
                foreach(string strAuthorItem in value.Split('\\'))
                {
                    string strItem = strAuthorItem.Trim();
                    // Blank and whitespace-only segments are dropped, so the stored text is
                    // normalized: " A \ \B " becomes "A\B".
                    if (string.IsNullOrEmpty(strItem))
                        continue;
                    // A separator label goes only between two authors, never before the first or
                    // after the last.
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
                    ctrl.Size = ctrl.GetRTFControl().GetPreferredSize(ctrl.GetRTFControl().MaximumSize);                 
                    ctrl.Height += 10;
                    flowData.Controls.Add(ctrl);
                    strAuthor += strItem;
                }
                base.Text = strAuthor;
            }
        }


        /// <summary>
        /// Replaces the whole author list with the clipboard text; with no text on the clipboard
        /// the list ends up empty.
        /// </summary>
        public void Paste()
        {
            this.Text = System.Windows.Forms.Clipboard.GetText();
        }

        private void mnuDelAuthorLeft_Click(object sender, EventArgs e)
        {

        }

        private void mnuDelAuthorRight_Click(object sender, EventArgs e)
        {
        }
    }
}
