namespace PDFEdit
{
    partial class AuthorControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.flowData = new System.Windows.Forms.FlowLayoutPanel();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuDelAuthorLeft = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDelAuthorRight = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuInsAuthorLeft = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuInsAuthorRight = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowData
            // 
            this.flowData.AutoScroll = true;
            this.flowData.ContextMenuStrip = this.contextMenuStrip1;
            this.flowData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowData.Location = new System.Drawing.Point(0, 0);
            this.flowData.Name = "flowData";
            this.flowData.Size = new System.Drawing.Size(443, 110);
            this.flowData.TabIndex = 0;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDelAuthorLeft,
            this.mnuDelAuthorRight,
            this.mnuInsAuthorLeft,
            this.mnuInsAuthorRight});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(204, 92);
            // 
            // mnuDelAuthorLeft
            // 
            this.mnuDelAuthorLeft.Name = "mnuDelAuthorLeft";
            this.mnuDelAuthorLeft.Size = new System.Drawing.Size(203, 22);
            this.mnuDelAuthorLeft.Text = "Удалить автора слева";
            this.mnuDelAuthorLeft.Click += new System.EventHandler(this.mnuDelAuthorLeft_Click);
            // 
            // mnuDelAuthorRight
            // 
            this.mnuDelAuthorRight.Name = "mnuDelAuthorRight";
            this.mnuDelAuthorRight.Size = new System.Drawing.Size(203, 22);
            this.mnuDelAuthorRight.Text = "Удалить автора справа";
            this.mnuDelAuthorRight.Click += new System.EventHandler(this.mnuDelAuthorRight_Click);
            // 
            // mnuInsAuthorLeft
            // 
            this.mnuInsAuthorLeft.Name = "mnuInsAuthorLeft";
            this.mnuInsAuthorLeft.Size = new System.Drawing.Size(203, 22);
            this.mnuInsAuthorLeft.Text = "Вставить автора слева";
            this.mnuInsAuthorLeft.Click += new System.EventHandler(this.mnuInsAuthorLeft_Click);
            // 
            // mnuInsAuthorRight
            // 
            this.mnuInsAuthorRight.Name = "mnuInsAuthorRight";
            this.mnuInsAuthorRight.Size = new System.Drawing.Size(203, 22);
            this.mnuInsAuthorRight.Text = "Вставить автора справа";
            this.mnuInsAuthorRight.Click += new System.EventHandler(this.mnuInsAuthorRight_Click);
            // 
            // AuthorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowData);
            this.Name = "AuthorControl";
            this.Size = new System.Drawing.Size(443, 110);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowData;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuDelAuthorLeft;
        private System.Windows.Forms.ToolStripMenuItem mnuDelAuthorRight;
        private System.Windows.Forms.ToolStripMenuItem mnuInsAuthorLeft;
        private System.Windows.Forms.ToolStripMenuItem mnuInsAuthorRight;

    }
}
