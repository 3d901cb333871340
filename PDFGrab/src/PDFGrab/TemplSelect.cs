using System;
using System.Windows.Forms;

using PDFEdit;

namespace PDFGrab
{
    /// <summary>
    /// Choice of the template for manual processing. OK parses the PDF with the chosen template
    /// and opens the editor; Cancel does nothing.
    /// </summary>
    public partial class TemplSelect : Form
    {
        private TemplContentList templs;
        private PDFProcess process;

        public TemplSelect(TemplContentList templs, PDFProcess process)
        {
            InitializeComponent();
            this.templs = templs;
            this.process = process;
            for (int i = 0; templs != null && i < templs.Count; i++)
            {
                TemplContentItem item = templs.GetItem(i);
                lstTempls.Items.Add(item.templ_id + "   (вес " + item.weight + ")");
            }
            if (lstTempls.Items.Count > 0)
                lstTempls.SelectedIndex = 0;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            process.PDFAutoParsing(templs?.GetItem(lstTempls.SelectedIndex));
            process.ShowPDF();
        }
    }
}
