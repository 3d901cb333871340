/*
 * Processes one input PDF from parsing to filing. The constructor derives every output path from
 * the input path. Run, or RunManual with PDFAutoParsing, fills contents with parsed rows (author,
 * header, page, language, superheader) using the templates held by tbd. ShowPDF then opens the
 * editor and acts on its result. OK stores the rows through tbd, writes ISO and TXT files and
 * moves the source to the done folder. Retry writes the files and the load call only. Ignore
 * records a defect and moves the files to the defect folder. contents, jtempl and validity carry
 * state between these steps, and Run brackets them with LOCK and UNLOCK on tbd.sid.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using System.Windows.Forms;

using WiseSpace;
using PDFEdit;
using PDFLib;

namespace PDFGrab
{
    public class PDFProcess
    {
        /// <summary>
        /// Supplies the input, original, result, done and defect folders, plus the template mode
        /// (tmode), autoRus and the author separator passed to the editor.
        /// </summary>
        public Settings sets;
        /// <summary>
        /// Database session shared with the caller. Its sid, templs, langs, rc and errmsg are read
        /// here after each call.
        /// </summary>
        public TBDContents tbd = null;
        public string fname;
        public string ffullpath;

        public PDFDoc pDoc = null;


        /// <summary>
        /// Same relative file under sets.fldOriginal, handed to the editor alongside ffullpath.
        /// </summary>
        public string forigin;
        public string isoName;
        public string txtName;
        /// <summary>
        /// These folders keep their trailing separator, because moveSrcFile and the writers append
        /// a file name to them directly.
        /// </summary>
        public string isoPath;
        public string outPath;
        public string defPath;

        
        
        /// <summary>
        /// Null until RunManual, getSavedData or a parse sets it. Run reads Count, so it must be
        /// set first. After FillContents it is the template's own list object.
        /// </summary>
        public List<Wise.out_elt> contents = null;
        public string jtempl; // используемый шаблон
        public string tname;
        /// <summary>
        /// Stays -1 when no template has been applied to this document.
        /// </summary>
        public int validity; // точность разбора
        public int templ_id;

       

        public PDFProcess(string fname, string ffullpath, Settings s, ref TBDContents tbd) {
            sets = s;
            this.tbd = tbd;
            this.ffullpath = ffullpath;
            this.fname = fname;

            // Example: fldInput "C:\in\", ffullpath "C:\in\sub\a.pdf" gives fldOriginal +
            // "sub\a.pdf".
            forigin = sets.fldOriginal + ffullpath.Replace(sets.fldInput, "");

            // The whole name is upper-cased before the replace, so "a.pdf" becomes "A.ISO" and
            // "A.TXT".
            isoName = fname.ToUpper().Replace(".PDF", ".ISO");
            txtName = fname.ToUpper().Replace(".PDF", ".TXT");

            // Same example: fldResult + "sub\a.pdf" with "a.pdf" removed leaves fldResult +
            // "sub\".
            isoPath = (sets.fldResult + ffullpath.Replace(sets.fldInput, "")).Replace(fname, "");
            outPath = (sets.fldDone + ffullpath.Replace(sets.fldInput, "")).Replace(fname, "");
            defPath = (sets.fldDefect + ffullpath.Replace(sets.fldInput, "")).Replace(fname, "");

            jtempl = "";
            validity = -1;
            templ_id = -1;

        }

        /// <summary>
        /// Leaves every field at its default, so sets, tbd, paths and contents must be assigned
        /// before Run or ShowPDF is used.
        /// </summary>
        public PDFProcess()
        {
        }

        /// <summary>
        /// Empty contents trigger automatic parsing and then the editor in corrector mode. Rows
        /// already loaded open the editor without the corrector. The SID stays locked for the whole
        /// editing session.
        /// </summary>
        public void Run()
        {
            jtempl = "";
            validity = -1;
            templ_id = -1;


            // templs can be null here after any failed tbd call, because ClearAll drops it.
            if (tbd.templs != null)
            {
                tbd.templs.ClearAllResult();
            }

            // prepSID returns -1 on an exception, and rc is non-zero when the procedure refuses
            // the lock. Either way the method leaves before the try, so no UNLOCK is sent.
            if (tbd.prepSID("LOCK") != 0 || tbd.rc != 0)
            {
                MessageBox.Show("Ошибка при блокировке '" + tbd.sid + "'", "");
                return;
            }
            try
            {

                if (contents.Count == 0)
                {

                    // The wait form is disposed when this block ends, before the editor opens.
                    using (MessageForm f = new MessageForm("\r\n\r\nОбработка документа\r\nЖДИТЕ ..."))
                    {

                        pDoc = PDFUtil.PDFtoDoc(ffullpath, true);

                        // The condition groups as (tmode == "1" && Count > 0) || Count == 1. With
                        // tmode "0" and three templates nothing is scored here. With one template
                        // it is scored in any mode.
                        if (sets.tmode == "1" && tbd.templs.Count > 0 || tbd.templs.Count == 1)
                        {
                            for (int i = 0; i < tbd.templs.Count; i++)
                            {

                                f.Init(string.Format("\r\n\r\nВыбор лучшего шаблона {0} из {1}\r\nЖДИТЕ ...",
                                                        (i + 1),
                                                        tbd.templs.Count));

                                TemplContentItem item = tbd.templs.GetItem(i);

                                item.PreparePDF(pDoc);

                            }

                            // Runs only after every template has prepared this document; the last
                            // item after sorting is taken below.
                            tbd.templs.Sort();
                        }
                        // This empties the current list before FillContents swaps the reference.
                        // With no templates, contents stays empty and the editor opens with no
                        // rows.
                        contents.Clear();

                        if (tbd.templs.Count > 0)
                        {
                            // Takes the last template even when no scoring ran, so in other modes
                            // with several templates this is the last one loaded, prepared here if unscored.
                            TemplContentItem templ = tbd.templs.GetItem(tbd.templs.Count - 1);
                            if (templ.ws == null) templ.PreparePDF(pDoc);
                            validity = templ.ws.GetPercent();
                            Program.LOG("   templ=\"" + templ.templ_id + "\" validity=" + validity);

                            // Protocol code 105 records the chosen template id and its validity.
                            tbd.LOG(105, templ.templ_id, Convert.ToString(validity), "");

                            FillContents(templ.ws.m_ArrMain);
                            jtempl = templ.templ_id;
                        }
                    }



                    // The no-argument overload turns the editor's corrector on.
                    ShowPDF();


                }
                else
                {
                    ShowPDF(false);
                }
            }
            finally
            {
                // The unlock result is not checked, and it runs even when parsing or the dialog
                // throws.
                tbd.prepSID("UNLOCK");
            }
        }

        /// <summary>
        /// Starts from an empty list and hands this instance to the template selection dialog.
        /// Every dialog result only disposes the dialog.
        /// </summary>
        public void RunManual()
        {
            contents = new List<Wise.out_elt>();

            TemplSelect ts = new TemplSelect(tbd.templs, this);
            DialogResult r = ts.ShowDialog();
            switch (r)
            {
                case DialogResult.Cancel:
                default:
                    ts.Dispose();
                    break;
            }

        }

       

        /// <summary>
        /// A null template leaves all state unchanged. Otherwise it does the same steps as Run's
        /// final template branch, without the lock, the wait form or the editor.
        /// </summary>
        public void PDFAutoParsing(TemplContentItem templ)
        {
            if (templ == null)
            {
                return;
            }


            Program.LOG("OpenPDF(\"" + ffullpath + "\") {");
            pDoc = PDFUtil.PDFtoDoc(ffullpath, true);

            templ.PreparePDF(pDoc);
            validity = templ.ws.GetPercent();
            Program.LOG("   templ=\"" + templ.templ_id + "\" validity=" + validity);
            tbd.LOG(105, templ.templ_id, Convert.ToString(validity), "");

            FillContents(templ.ws.m_ArrMain);
            jtempl = templ.templ_id;
            Program.LOG("}");


        }

        /// <summary>
        /// Assigns the reference, so later edits to contents also change the template's list.
        /// </summary>
        private void FillContents(List<Wise.out_elt> conts)
        {
            contents = conts;
        }

        public void ShowPDF()
        {
            ShowPDF(true);
        }

        /// <summary>
        /// OK inserts rows (mode 0), writes the ISO and TXT files, loads them (mode 1) and moves
        /// the PDF to outPath. Retry writes the files and loads them but keeps the PDF in place.
        /// Ignore files a defect. Any other result changes nothing. The editor is closed and
        /// disposed in every case.
        /// </summary>
        public void ShowPDF(bool bCorrector)
        {
            PDFEditForm pdfEd = new PDFEditForm(ffullpath, forigin);
            pdfEd.bAutoCorrector = bCorrector;
            pdfEd.bAutoRus = sets.autoRus;
            pdfEd.STD_AUTHOR_SEP = sets.separator;
            pdfEd.LANG_DEFAULT = (String.IsNullOrEmpty(tbd.langBO)) ? "рус." : tbd.langBO;
            // A failed query or an empty list keeps the editor's own language list. A failure also
            // runs ClearAll, which nulls tbd.templs before it is passed below.
            int ret = tbd.getLanguages();
            if (ret >= 0)
            {
                if (tbd.langs.Count > 0)
                {
                    pdfEd.langs = tbd.langs;
                }
            }
            
            pdfEd.Text += (tbd.jname.Length > 0) ? " => " + tbd.jname : "";
            // An empty list is not passed, so the editor keeps its own default.
            if (contents.Count > 0)
            {
                pdfEd.retWiseContents = contents;
            }

            pdfEd.TEMPL_INFO = "Шаблон разбора: " + ((jtempl.Length > 0) ? jtempl : "не определен.");

            
            pdfEd.TEMPL_VALID = "   |   Точность разбора: " + validity;


            pdfEd.templs = tbd.templs;

            try
            {
                DialogResult result = pdfEd.ShowDialog();

                if (result == DialogResult.OK)
                {
                    contents = pdfEd.retWiseContents;
                    // Mode 0 inserts each row. A failure returns before any file is written or
                    // moved.
                    if (!writeTBD(contents, tbd.sid, 0))
                    {
                        return;
                    }
                }

                // Retry joins here, so it gets the files and the mode 1 load but neither the mode
                // 0 insert nor the move.
                if (result == DialogResult.OK || result == DialogResult.Retry)
                {
                    contents = pdfEd.retWiseContents;
                    Directory.CreateDirectory(isoPath);
                    bool saved = writeISO(contents, isoPath + isoName);
                    // &= does not short-circuit, so the TXT is written even when the ISO failed.
                    saved &= writeTXT(contents, isoPath + txtName);
                    if (!saved || !writeTBD(contents, tbd.sid, 1))
                    {
                        return;
                    }

                    if (result == DialogResult.OK)
                    {

                      
                        moveSrcFile(ffullpath, fname, outPath);

                    }
                }
                else if (result == DialogResult.Ignore)
                {
                    // The defect record must succeed before anything is moved.
                    if (!writeDefect(tbd.sid)) {
                        return;
                    }
                    try
                    {
                        Directory.CreateDirectory(defPath);
                        moveSrcFile(ffullpath, fname, defPath);
                        // The ISO and TXT may not exist yet; moveSrcFile skips a missing source.
                        moveSrcFile(isoPath + isoName, isoName, defPath);
                        moveSrcFile(isoPath + txtName, txtName, defPath);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Ошибки при перемещении журнала в брак: " + ex.Message,
                            "PDFGrab",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation);
                    }
                }

            }
            finally
            {
                pdfEd.Close();
                pdfEd.Dispose();
            }

        }

        /// <summary>
        /// insertRecord with a null row sends mode "BRAK" without row fields. A non-zero rc is
        /// shown and stops the caller.
        /// </summary>
        private bool writeDefect(string fsid)
        {
            tbd.insertRecord(0, null);
            if (tbd.rc != 0)
            {
                MessageBox.Show("@RC = " +
                    tbd.rc + "\n" +
                    "@errmsg =\n" +
                    tbd.errmsg + "\n",
                                "PDFGrab",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rows whose author is "###", or whose author, header and page are all empty, are skipped.
        /// num counts only kept rows, so for [A, ###, empty, B] A gets 1 and B gets 2. This is the
        /// same numbering as writeTXT and writeISO.
        /// </summary>
        private bool writeTBD(List<Wise.out_elt> contents, string fsid, int nMode)
        {
            Wise.out_elt wItem;
            int i;

            int num = 0;
            for (i = 0; i < contents.Count; i++)
            {
                wItem = contents[i];

                if (wItem.Author.Text == "###")
                {
                    continue;
                }

                if (wItem.Author.Text == "" &&
                    wItem.Header.Text == "" &&
                    wItem.Page.Text == "")
                {
                    continue;
                }
                num++;
                if (nMode == 0)
                {
                    tbd.insertRecord(num, wItem);
                }
                else if (nMode == 1)
                {
                    tbd.insertRecLoad(num, wItem);
                }

                if (tbd.rc != 0)
                {
                    MessageBox.Show("@RC = " +
                        tbd.rc + "\n" +
                        "@errmsg =\n" +
                        tbd.errmsg + "\n",
                        "PDFGrab",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning);
                    return false;
                }
                // Mode 1 ends after the first kept row. insertRecLoad sends only the SID and a
                // null mode, not the row.
                if (nMode == 1)
                {
                    break;
                }
            }
            // After all inserts, the "Count" prep call fills errmsg. That text is shown with the
            // SID, and the row count is logged under code 120.
            if (nMode == 0)
            {
                tbd.prepSID("Count");

                tbd.LOG(120, Convert.ToString(num),"","");


                MessageBox.Show("СИД = " + fsid + "\n\n" +
                    tbd.errmsg,
                    "PDFGrab",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);

            }
            return true;
        }

        /// <summary>
        /// Writes one line per kept row in code page 1251: sequence number, author, header, page,
        /// language and superheader, separated by tabs. getSavedData reads this format back. A
        /// failure is shown and returns false.
        /// </summary>
        private bool writeTXT(List<Wise.out_elt> contents, string fname)
        {
            try
            {
                Wise.out_elt wItem;

                // false means overwrite, so each save replaces the previous TXT.
                StreamWriter sw = new StreamWriter(fname, false, Encoding.GetEncoding(1251));
                int k = 0;
                for (int i = 0; i < contents.Count; i++)
                {
                    wItem = contents[i];

                    if (wItem.Author.Text == "###")
                    {
                        continue;
                    }

                    if (wItem.Author.Text == "" &&
                        wItem.Header.Text == "" &&
                        wItem.Page.Text == "")
                    {
                        continue;
                    }
                    k++;
                    sw.WriteLine(k + "\t" +
                        wItem.Author.Text + "\t" +
                        wItem.Header.Text + "\t" +
                        wItem.Page.Text + "\t" +
                        wItem.Lang + "\t" +
                        wItem.SuperHeader.Text);
                }
                sw.Close();

                MessageBox.Show("Успешно создан TXT:\n"+isoPath + txtName,
                    "PDFGrab",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "PDFGrab", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

        }


        /// <summary>
        /// Rebuilds the ISO file from nothing. Each kept row becomes one record with its sequence
        /// number in field 608, and a record is appended only when the buffer is non-empty and the
        /// library reports no error. A failure is shown and returns false.
        /// </summary>
        private bool writeISO(List<Wise.out_elt> contents, string fname)
        {
            try
            {
                // Records are appended below, so old content must go first. Delete does not fail
                // when the file is absent.
                File.Delete(fname);

                Wise.out_elt wItem;

                IntPtr h = ISO.BISO_Create("");


                int k = 0;
                for (int i = 0; i < contents.Count; i++)
                {
                    string rec;
                    wItem = contents[i];

                    if (wItem.Author.Text == "###")
                    {
                        continue;
                    }

                    if (wItem.Author.Text == "" && 
                        wItem.Header.Text == "" && 
                        wItem.Page.Text == "")
                    {
                        continue;
                    }
                    k++;
                    // Called before each row's fields are added, so one handle serves every row.
                    ISO.BISO_RemoveFieldArray(h);
                    ISO.BISO_AddField(h, "608", k.ToString());

                    ISO.BISO_AddField(h, "001", wItem.Author.Text);
                    ISO.BISO_AddField(h, "021", wItem.Header.Text);
                    ISO.BISO_AddField(h, "043", wItem.Page.Text);
                    ISO.BISO_AddField(h, "141", wItem.Lang);
                    ISO.BISO_AddField(h, "777", wItem.SuperHeader.Text);

                    ISO.BISO_GetIsoBuffer(h, out rec);

                    // A row whose buffer is empty or flagged keeps its number k but writes
                    // nothing, which leaves a gap in the 608 sequence.
                    if (!String.IsNullOrEmpty(rec) && ISO.BISO_GetErrorCode(h) == 0)
                    {
                        File.AppendAllText(fname, rec, Encoding.GetEncoding(1251));
                    }

                }
                ISO.BISO_Close(h);

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "PDFGrab", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }



        }

        /// <summary>
        /// Replaces contents with the rows of a TXT written by writeTXT. A missing file leaves an
        /// empty list. Example: "1\tA\tB\t12\tL" gives Author A, Header B, Page 12, Lang L and no
        /// superheader.
        /// </summary>
        public void getSavedData(string fname)
        {
            contents = new List<Wise.out_elt>();

            try
            {
                if (File.Exists(fname))
                {
                    StreamReader sr = new StreamReader(fname, Encoding.GetEncoding(1251));
                    while (sr.Peek() >= 0)
                    {
                        String str = sr.ReadLine();
                        String[] l = str.Split('\t');
                        // Lines with fewer than five columns are dropped. Column 0, the sequence
                        // number, is ignored.
                        if (l.Length >= 5)
                        {
                            Wise.out_elt wItem = new Wise.out_elt();
                            wItem.Author.Text = l[1];
                            wItem.Header.Text = l[2];
                            wItem.Page.Text = l[3];
                            wItem.Lang = l[4];
                            if (l.Length >= 6)
                            {
                                wItem.SuperHeader.Text = l[5];
                            }
                            contents.Add(wItem);
                        }
                    }
                    // On an exception the message is shown and contents keeps the rows read up to
                    // that point.
                    sr.Close();

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "PDFGrab",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Any existing destination file is deleted first, because File.Move fails when the target
        /// exists. A missing source is skipped silently. dstDir must end with a separator, since
        /// the name is appended directly.
        /// </summary>
        public void moveSrcFile(string src, string dstFName, string dstDir)
        {
            Directory.CreateDirectory(dstDir);
            if (File.Exists(dstDir + dstFName))
            {
                File.Delete(dstDir + dstFName);
            }
            if (File.Exists(src))
            {
                File.Move(src, dstDir + dstFName);
            }

        }

    }
}
