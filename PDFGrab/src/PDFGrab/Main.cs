/*
 * Lists every .pdf file under the input folder, at any depth, and runs automatic or manual
 * processing of the selected one through PDFProcess. Load takes its settings from
 * Program.programConfig. It then sets up one TBDContents with the server and login and checks the
 * connection; that object is shared by every later run. Before a run, the object is given the
 * file's sid and folder name, and both prepSID and getTempls must succeed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using PDFEdit;

namespace PDFGrab
{
    /// <summary>
    /// Main window: checks the database login, lists the PDFs under the input folder and runs the
    /// automatic or manual processing of the selected one.
    /// </summary>
    public partial class Main : Form
    {
        private Settings sets;
        private TBDContents tbd;
        private List<string> files = new List<string>();

        public Main()
        {
            InitializeComponent();
        }

        private void Main_Load(object sender, EventArgs e)
        {
            sets = Program.programConfig.sets;
            tbd = new TBDContents();
            // An empty server setting keeps the TBDContents default.
            if (!String.IsNullOrEmpty(Program.programConfig.server))
                tbd.SERVER = Program.programConfig.server;
            tbd.userName = sets.userName;
            tbd.userPass = sets.userPass;
            // A failed check only shows its message; the file list is still loaded.
            if (tbd.checkConnection() != 0)
            {
                MessageBox.Show(tbd.errmsg, "PDFGrab", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            RefreshList();
        }

        private void RefreshList()
        {
            files.Clear();
            lstFiles.Items.Clear();
            if (Directory.Exists(sets.fldInput))
            {
                foreach (string f in Directory.GetFiles(sets.fldInput, "*", SearchOption.AllDirectories))
                {
                    // The extension is upper-cased, so ".pdf" and ".PDF" both match.
                    if (Path.GetExtension(f).ToUpper() == ".PDF")
                        files.Add(f);
                }
            }
            // files is sorted before the list box is filled, so a list index is also an index into
            // files.
            files.Sort();
            foreach (string f in files)
                lstFiles.Items.Add(f.Replace(sets.fldInput, ""));
            lblInput.Text = "Входная папка: " + sets.fldInput + "   (" + files.Count + ")";
        }

        private void ProcessSelected(bool bAuto)
        {
            if (lstFiles.SelectedIndex < 0)
            {
                MessageBox.Show("Выберите PDF-файл в списке.", "PDFGrab", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string fullpath = files[lstFiles.SelectedIndex];
            string fname = Path.GetFileName(fullpath);
            // For example, "...\J\123.pdf" gives sid "123" and jname "J".
            tbd.sid = Path.GetFileNameWithoutExtension(fullpath);
            tbd.jname = Path.GetFileName(Path.GetDirectoryName(fullpath));

            tbd.prepSID("Count");
            // getTempls runs only if prepSID left rc at 0.
            if (tbd.rc != 0 || tbd.getTempls() == -1)
            {
                MessageBox.Show(tbd.errmsg, "PDFGrab", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            PDFProcess proc = new PDFProcess(fname, fullpath, sets, ref tbd);
            if (bAuto)
            {
                // The automatic path loads saved data from isoPath plus txtName before running.
                proc.getSavedData(proc.isoPath + proc.txtName);
                proc.Run();
            }
            else
            {
                proc.RunManual();
            }
            // The list is rebuilt after each run so that it matches the input folder again.
            RefreshList();
        }

        private void btnAuto_Click(object sender, EventArgs e)
        {
            ProcessSelected(true);
        }

        private void btnManual_Click(object sender, EventArgs e)
        {
            ProcessSelected(false);
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            RefreshList();
        }
    }
}
