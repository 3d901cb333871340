namespace FRTControl
{
    partial class FRTControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.rtfText = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // rtfText
            // 
            this.rtfText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtfText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtfText.Multiline = false;
            this.rtfText.Name = "rtfText";
            this.rtfText.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.rtfText.TabIndex = 0;
            // 
            // FRTControl
            // 
            this.Controls.Add(this.rtfText);
            this.Name = "FRTControl";
            this.Size = new System.Drawing.Size(120, 24);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.RichTextBox rtfText;
    }
}
