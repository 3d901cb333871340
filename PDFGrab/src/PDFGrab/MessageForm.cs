using System.Windows.Forms;

namespace PDFGrab
{
    /// <summary>
    /// Wait window: shows itself at once and closes when disposed.
    /// </summary>
    public partial class MessageForm : Form
    {
        public MessageForm(string text)
        {
            InitializeComponent();
            Show();
            Init(text);
        }

        public void Init(string text)
        {
            lblText.Text = text;
            Refresh();
        }
    }
}
