using System.Windows.Forms;

namespace FRTControl
{
    /// <summary>
    /// One author of the authors panel: a RichTextBox whose text is the control's text.
    /// </summary>
    public partial class FRTControl : UserControl
    {
        public FRTControl()
        {
            InitializeComponent();
        }

        public override string Text
        {
            get
            {
                return rtfText.Text;
            }
            set
            {
                rtfText.Text = value;
            }
        }

        public RichTextBox GetRTFControl()
        {
            return rtfText;
        }
    }
}
