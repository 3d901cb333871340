namespace PDFEdit
{
    partial class PDFEditForm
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
            this.pnlTop = new System.Windows.Forms.FlowLayoutPanel();
            this.lblTempl = new System.Windows.Forms.Label();
            this.cmbTempl = new System.Windows.Forms.ComboBox();
            this.btnParse = new System.Windows.Forms.Button();
            this.lblPage = new System.Windows.Forms.Label();
            this.numPage = new System.Windows.Forms.NumericUpDown();
            this.chkOrigin = new System.Windows.Forms.CheckBox();
            this.btnPaste = new System.Windows.Forms.Button();
            this.pnlButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnIgnore = new System.Windows.Forms.Button();
            this.btnRetry = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.grid = new System.Windows.Forms.DataGridView();
            this.colAuthor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLang = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colSuper = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.authorControl = new PDFEdit.AuthorControl();
            this.picPage = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.numPage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).BeginInit();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPage)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.AutoSize = true;
            this.pnlTop.Controls.Add(this.lblTempl);
            this.pnlTop.Controls.Add(this.cmbTempl);
            this.pnlTop.Controls.Add(this.btnParse);
            this.pnlTop.Controls.Add(this.lblPage);
            this.pnlTop.Controls.Add(this.numPage);
            this.pnlTop.Controls.Add(this.chkOrigin);
            this.pnlTop.Controls.Add(this.btnPaste);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Name = "pnlTop";
            // 
            // lblTempl
            // 
            this.lblTempl.AutoSize = true;
            this.lblTempl.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.lblTempl.Name = "lblTempl";
            this.lblTempl.Text = "Шаблон:";
            // 
            // cmbTempl
            // 
            this.cmbTempl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTempl.Name = "cmbTempl";
            this.cmbTempl.Size = new System.Drawing.Size(180, 21);
            // 
            // btnParse
            // 
            this.btnParse.AutoSize = true;
            this.btnParse.Name = "btnParse";
            this.btnParse.Text = "Разобрать";
            this.btnParse.Click += new System.EventHandler(this.btnParse_Click);
            // 
            // lblPage
            // 
            this.lblPage.AutoSize = true;
            this.lblPage.Margin = new System.Windows.Forms.Padding(20, 8, 3, 0);
            this.lblPage.Name = "lblPage";
            this.lblPage.Text = "Страница:";
            // 
            // numPage
            // 
            this.numPage.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.numPage.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numPage.Name = "numPage";
            this.numPage.Size = new System.Drawing.Size(60, 20);
            this.numPage.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numPage.ValueChanged += new System.EventHandler(this.ShowPage);
            // 
            // chkOrigin
            // 
            this.chkOrigin.AutoSize = true;
            this.chkOrigin.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.chkOrigin.Name = "chkOrigin";
            this.chkOrigin.Text = "Оригинал";
            this.chkOrigin.CheckedChanged += new System.EventHandler(this.ShowPage);
            // 
            // btnPaste
            // 
            this.btnPaste.AutoSize = true;
            this.btnPaste.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
            this.btnPaste.Name = "btnPaste";
            this.btnPaste.Text = "Вставить авторов";
            this.btnPaste.Click += new System.EventHandler(this.btnPaste_Click);
            // 
            // pnlButtons
            // 
            this.pnlButtons.AutoSize = true;
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnIgnore);
            this.pnlButtons.Controls.Add(this.btnRetry);
            this.pnlButtons.Controls.Add(this.btnOK);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.pnlButtons.Name = "pnlButtons";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(110, 28);
            this.btnCancel.Text = "Отмена";
            // 
            // btnIgnore
            // 
            this.btnIgnore.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            this.btnIgnore.Name = "btnIgnore";
            this.btnIgnore.Size = new System.Drawing.Size(110, 28);
            this.btnIgnore.Text = "Брак";
            // 
            // btnRetry
            // 
            this.btnRetry.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.Size = new System.Drawing.Size(110, 28);
            this.btnRetry.Text = "Только файлы";
            this.btnRetry.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(110, 28);
            this.btnOK.Text = "Сохранить";
            this.btnOK.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.lblStatus });
            this.statusStrip.Name = "statusStrip";
            // 
            // lblStatus
            // 
            this.lblStatus.Name = "lblStatus";
            // 
            // splitMain
            // 
            this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitMain.Name = "splitMain";
            this.splitMain.Panel1.Controls.Add(this.grid);
            this.splitMain.Panel1.Controls.Add(this.authorControl);
            this.splitMain.Panel2.Controls.Add(this.picPage);
            this.splitMain.Size = new System.Drawing.Size(1180, 640);
            this.splitMain.SplitterDistance = 700;
            // 
            // grid
            // 
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colAuthor,
            this.colHeader,
            this.colPage,
            this.colLang,
            this.colSuper});
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.Name = "grid";
            this.grid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.grid_CellBeginEdit);
            this.grid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellValueChanged);
            this.grid.CurrentCellChanged += new System.EventHandler(this.grid_CurrentCellChanged);
            this.grid.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.grid_DefaultValuesNeeded);
            // 
            // colAuthor
            // 
            this.colAuthor.HeaderText = "Автор";
            this.colAuthor.Name = "colAuthor";
            this.colAuthor.Width = 200;
            // 
            // colHeader
            // 
            this.colHeader.HeaderText = "Заглавие";
            this.colHeader.Name = "colHeader";
            this.colHeader.Width = 260;
            // 
            // colPage
            // 
            this.colPage.HeaderText = "Стр.";
            this.colPage.Name = "colPage";
            this.colPage.Width = 50;
            // 
            // colLang
            // 
            this.colLang.HeaderText = "Язык";
            this.colLang.Name = "colLang";
            this.colLang.Width = 70;
            // 
            // colSuper
            // 
            this.colSuper.HeaderText = "Рубрика";
            this.colSuper.Name = "colSuper";
            this.colSuper.Width = 120;
            // 
            // authorControl
            // 
            this.authorControl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.authorControl.Name = "authorControl";
            this.authorControl.Size = new System.Drawing.Size(700, 110);
            this.authorControl.TextChanged += new System.EventHandler(this.authorControl_TextChanged);
            // 
            // picPage
            // 
            this.picPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picPage.Name = "picPage";
            this.picPage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // PDFEditForm
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(1180, 760);
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.statusStrip);
            this.Name = "PDFEditForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PDFEdit";
            this.Load += new System.EventHandler(this.PDFEditForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numPage)).EndInit();
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).EndInit();
            this.splitMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.FlowLayoutPanel pnlTop;
        private System.Windows.Forms.Label lblTempl;
        private System.Windows.Forms.ComboBox cmbTempl;
        private System.Windows.Forms.Button btnParse;
        private System.Windows.Forms.Label lblPage;
        private System.Windows.Forms.NumericUpDown numPage;
        private System.Windows.Forms.CheckBox chkOrigin;
        private System.Windows.Forms.Button btnPaste;
        private System.Windows.Forms.FlowLayoutPanel pnlButtons;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnIgnore;
        private System.Windows.Forms.Button btnRetry;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.SplitContainer splitMain;
        private System.Windows.Forms.DataGridView grid;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAuthor;
        private System.Windows.Forms.DataGridViewTextBoxColumn colHeader;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPage;
        private System.Windows.Forms.DataGridViewComboBoxColumn colLang;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSuper;
        private PDFEdit.AuthorControl authorControl;
        private System.Windows.Forms.PictureBox picPage;
    }
}
