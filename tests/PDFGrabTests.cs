/*
 * End-to-end tests of the grabbing workflow. Each instance starts its own database fixture and a
 * unique temp folder tree, writes one contents PDF into the input folder's JPHYS journal folder,
 * and removes both in Dispose. Process builds a PDFProcess over that file after counting the issue
 * and loading its templates, optionally prefilled with rows, and Grid flattens the editor's table
 * for comparison. The tests drive the main window, the editor's buttons, the registry-backed
 * config and the file log, then check the database rows and where the PDF and its exports end up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using PDFEdit;
using WiseSpace;
using Xunit;

namespace PDFGrab.Tests
{
    public class PDFGrabTests : IDisposable
    {
        readonly TbdFixture db = new TbdFixture();
        /// <summary>
        /// Ends in "/" because the folder settings below are built by plain string concatenation.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "pdfgrab-" + Guid.NewGuid().ToString("N")) + "/";
        readonly string pdf;
        Settings sets;

        public PDFGrabTests()
        {
            sets.fldInput = root + "in/";
            sets.fldOriginal = root + "orig/";
            sets.fldResult = root + "res/";
            sets.fldDone = root + "done/";
            sets.fldDefect = root + "def/";
            sets.separator = "; ";
            sets.tmode = "1";
            sets.userName = "operator";
            sets.userPass = "secret";
            // The journal folder and file name match the jname and sid that Process gives the
            // database.
            pdf = sets.fldInput + "JPHYS/JP2026001.pdf";
            Directory.CreateDirectory(Path.GetDirectoryName(pdf));
            // Each tuple is font style, x, y and text. The page has a section heading, italic
            // author lines, and titles with their page numbers at x 500, one of them wrapped over
            // two lines.
            TestPdf.Write(pdf, new[] {
                ("B", 250.0, 60.0, "CONTENTS"), ("R", 250, 90, "ФИЗИКА"),
                ("I", 50, 120, "Иванов И.И., Петров П.П."),
                ("R", 50, 140, "Свойства сплавов железа при высоких температурах"), ("R", 500, 140, "5"),
                ("I", 50, 170, "Сидоров С.С."),
                ("R", 50, 190, "Длинное название статьи о металлах и сплавах"), ("R", 50, 210, "и их свойствах"), ("R", 500, 210, "17") });
        }

        public void Dispose()
        {
            db.Dispose();
            Directory.Delete(root, true);
        }

        PDFProcess Process(string tmode, params string[] authors)
        {
            TBDContents tbd = db.Connect();
            tbd.sid = "JP2026001";
            tbd.jname = "JPHYS";
            // Count fills the issue's unm, which getTempls uses to pick the templates, so these
            // two calls must come in this order before PDFProcess is built.
            tbd.prepSID("Count");
            tbd.getTempls();
            Settings s = sets;
            s.tmode = tmode;
            PDFProcess p = new PDFProcess("JP2026001.pdf", pdf, s, ref tbd);
            // Row i gets page i + 5, so three authors give pages 5, 6 and 7.
            p.contents = authors.Select((a, i) => Row(a, "Заглавие " + i, (i + 5).ToString())).ToList();
            return p;
        }

        static Wise.out_elt Row(string author, string header, string page)
        {
            Wise.out_elt el = new Wise.out_elt();
            el.Author.Text = author;
            el.Header.Text = header;
            el.Page.Text = page;
            return el;
        }

        static List<string> Grid(Form f)
        {
            // Skips the placeholder new row of the editable grid; a null cell joins as empty text.
            return Ui.Find<DataGridView>(f, "grid").Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
                .Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))).ToList();
        }

        [Fact]
        public void ConfigReadsEachSettingFromTheRegistry()
        {
            string key = Program.hRoot;
            // Points the config at a throwaway key. The finally block deletes that key and
            // restores the real root even if an assertion fails.
            Program.hRoot = @"HKEY_CURRENT_USER\CYVAVIA\PDFGrabTest";
            try
            {
                Registry.SetValue(Program.hRoot, "fldInput", "/in/");
                Registry.SetValue(Program.hRoot, "exp", 1);
                Registry.SetValue(Program.hRoot, "mainWnd", 3);
                Registry.SetValue(Program.hRoot, "server", "127.0.0.1,1");
                config c = new config();
                // Values left unset fall back to defaults: autoRus false, tmode "1" and an empty
                // user name. The DWORD 1 stored for exp reads as true.
                Assert.Equal(new object[] { "/in/", true, 3, false, "1", "", "127.0.0.1,1" },
                    new object[] { c.sets.fldInput, c.sets.exp, c.sets.mainWnd, c.sets.autoRus, c.sets.tmode, c.sets.userName, c.server });
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"CYVAVIA\PDFGrabTest", false);
                Program.hRoot = key;
            }
        }

        [Fact]
        public void MainWindowRunsTheSelectedPdfAutomaticallyAndManually()
        {
            Program.programConfig.sets = sets;
            Program.programConfig.server = "127.0.0.1," + db.Port;
            using (Main main = new Main())
            {
                main.Show();
                ListBox files = Ui.Find<ListBox>(main, "lstFiles");
                // Only the one PDF under the journal folder is listed, by its path relative to the
                // input folder.
                Assert.Equal(new object[] { "JPHYS/JP2026001.pdf" }, files.Items.Cast<object>());
                files.SelectedIndex = 0;
                List<string> auto = null, manual = null;
                Ui.Answer(() => Ui.Find<Button>(main, "btnAuto").PerformClick(), "Отмена", f => auto = Grid(f));
                files.SelectedIndex = 0;
                // Both runs end with Cancel, and the manual run must reach the same grid as the
                // automatic one.
                Ui.Answer(() => Ui.Find<Button>(main, "btnManual").PerformClick(), "Отмена", f => manual = Grid(f));

                // The wrapped title is rejoined with a space, the page number and the ФИЗИКА
                // heading get columns of their own, and the language defaults to рус.
                Assert.Equal(new[] {
                    @"Иванов И. И. \ Петров П. П.|Свойства сплавов железа при высоких температурах|5|рус.|ФИЗИКА",
                    "Сидоров С. С.|Длинное название статьи о металлах и сплавах и их свойствах|17|рус.|ФИЗИКА" }, auto);
                Assert.Equal(auto, manual);
            }
            // Two protocol rows with error 105 for template JP-authors and p2 '100' are expected
            // after the two runs.
            Assert.Equal(2, db.Rows("CONTENTS_GRAB_PROTOCOL", "id_error = 105 and p1 = 'JP-authors' and p2 = '100'").Length);
            // Cancel must leave no issue locked.
            Assert.Empty(db.Rows("ISSUE", "lock_login is not null and lock_login <> ''"));
            Assert.True(File.Exists(pdf));
        }

        [Fact]
        public void RunInOtherModesTakesTheLastTemplateAndCancelChangesNothing()
        {
            PDFProcess p = Process("0");
            List<string> rows = null;
            Ui.Answer(p.Run, "Отмена", f => rows = Grid(f));
            // In mode "0" the run settles on the JP-titles template at validity 0, yet it still
            // fills the editor.
            Assert.Equal("JP-titles", p.jtempl);
            Assert.Equal(0, p.validity);
            Assert.NotEmpty(rows);
            Assert.True(File.Exists(pdf));
            // Cancel neither moves the PDF nor creates the export folder.
            Assert.False(Directory.Exists(p.isoPath));
        }

        [Fact]
        public void RunOnAnIssueLockedByAnotherLoginOpensNoEditor()
        {
            // The editor login locks the issue first. The operator's run must then stop before the
            // editor window opens and leave that lock in place.
            TBDContents other = db.Connect("editor", "editor");
            other.sid = "JP2026001";
            other.prepSID("LOCK");
            PDFProcess p = Process("1");
            bool editor = false;
            Ui.Answer(p.Run, "Отмена", f => editor = true);
            Assert.False(editor);
            Assert.Single(db.Rows("ISSUE", "sid = 'JP2026001' and lock_login = 'editor'"));
        }

        [Fact]
        public void OkSavesTheKeptRowsExportsAndMovesThePdf()
        {
            // The "###" row is expected to be left out: the two kept rows are stored as num 1 and
            // 2, with pages 5 and 7.
            PDFProcess p = Process("1", "Иванов И.И.", "###", "Петров П.П.");
            string load = p.tbd.COMMAND_CNTLOAD;
            // With the load command replaced, the first save must leave the PDF in the input
            // folder. Restoring the command lets the second save finish.
            p.tbd.COMMAND_CNTLOAD = "tbd.asktex.CONTENTS_MISSING";
            Ui.Answer(() => p.ShowPDF(false), "Сохранить");
            Assert.True(File.Exists(pdf));
            p.tbd.COMMAND_CNTLOAD = load;
            Ui.Answer(() => p.ShowPDF(false), "Сохранить");
            Assert.Equal(new[] { "1 Иванов И.И. 5 True", "2 Петров П.П. 7 True" },
                db.Rows("CONTENTS", "sid = 'JP2026001'").Select(r => r["num"] + " " + r["f001"] + " " + r["f043"] + " " + r["loaded"]));
            Assert.Equal(2, db.Rows("CONTENTS_GRAB_PROTOCOL", "id_error = 120 and p1 = '2'").Length);
            // The text export holds one line per kept row.
            Assert.Equal(2, File.ReadAllLines(p.isoPath + p.txtName).Length);
            Assert.True(File.Exists(p.isoPath + p.isoName));
            Assert.False(File.Exists(pdf));
            Assert.True(File.Exists(p.outPath + p.fname));
        }

        [Fact]
        public void RetryWritesExportsThatReopenWithTheirAuthors()
        {
            PDFProcess p = Process("1", "Иванов И.И.; Петров П.П.");
            // "Только файлы" writes the exports but no CONTENTS rows, and leaves the PDF in the
            // input folder.
            Ui.Answer(() => p.ShowPDF(false), "Только файлы");
            Assert.Empty(db.Rows("CONTENTS", "sid = 'JP2026001'"));
            Assert.True(File.Exists(p.isoPath + p.isoName));
            Assert.True(File.Exists(pdf));

            PDFProcess again = Process("1");
            // A new process reads the saved text export back before running. The author comes back
            // as saved, joined by "\" and without added spaces after the initials.
            again.getSavedData(again.isoPath + again.txtName);
            List<string> rows = null;
            Ui.Answer(again.Run, "Отмена", f => rows = Grid(f));
            Assert.Equal(new[] { @"Иванов И.И.\Петров П.П.|Заглавие 0|5|рус.|" }, rows);
        }

        [Fact]
        public void IgnoreMarksTheDefectAndMovesThePdfAndExports()
        {
            PDFProcess p = Process("1", "Иванов И.И.");
            Ui.Answer(() => p.ShowPDF(false), "Только файлы");
            // The files-only pass has already made the exports. "Брак" then marks the issue
            // defective and moves the PDF and the exports, three files in all, to the defect
            // folder.
            Ui.Answer(() => p.ShowPDF(false), "Брак");
            Assert.Single(db.Rows("ISSUE", "sid = 'JP2026001' and defect = true"));
            Assert.False(File.Exists(pdf));
            Assert.Equal(3, Directory.GetFiles(p.defPath).Length);
        }

        [Fact]
        public void LogRotatesPastAMillionBytes()
        {
            string dir = Program.GetCurrentExecutingDirectory();
            // This first line alone exceeds 1,000,000 bytes, so the next call rotates it into
            // PDFGrab_log.bak and starts a fresh log holding only "after".
            Program.LOG(new string('x', 1000001));
            Program.LOG("after");
            Assert.True(new FileInfo(Path.Combine(dir, "PDFGrab_log.bak")).Length > 1000000);
            Assert.InRange(new FileInfo(Path.Combine(dir, "PDFGrab.log")).Length, 1, 100);

            string bak = Path.Combine(dir, "PDFGrab_log.bak");
            File.Delete(bak);
            // A directory at the .bak path blocks the rotation. Logging must still go on,
            // appending the new tab-prefixed line to the current log.
            Directory.CreateDirectory(bak);
            Program.LOG(new string('x', 1000001));
            Program.LOG("kept");
            Directory.Delete(bak);
            Assert.EndsWith("\tkept", File.ReadAllLines(Path.Combine(dir, "PDFGrab.log")).Last());
        }
    }
}
