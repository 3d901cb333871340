/*
 * Entry points that turn a PDF file into PDFDoc objects and render pages to images. PDFtoDocArray
 * opens the file to count pages, then calls the page overload of PDFtoDoc for each page. That
 * overload extracts positioned fragments with TextStrategyEx and files them with AddNew. The
 * whole-file overloads join the pages, optionally running OptimizationData on each one. PDFtoImage
 * runs an external Ghostscript process through LaunchCommandLineApp and loads the image it writes.
 * All of them swallow exceptions and return an empty document, an empty array or null.
 */
using System;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.parser;
using System.Diagnostics;
using System.Drawing;

namespace PDFLib
{
    public static class PDFUtil
    {
        /// <summary>
        /// 将PDF文件指定页面转换为 PDFDoc 类型对象
        /// </summary>
        /// <param name="pdfFile"></param>
        /// <param name="nPage"></param>
        /// <returns></returns>
        public static PDFDoc PDFtoDoc(string pdfFile, int nPage)
        {
            PDFDoc pdfDoc = new PDFDoc();
            try
            {
                // Each call opens the file again, so converting n pages opens it n + 1 times,
                // counting the open in PDFtoDocArray.
                RandomAccessFileOrArray rfaf = new RandomAccessFileOrArray(pdfFile);
                using (PdfReader reader = new PdfReader(rfaf, null))
                {
                    iTextSharp.text.Rectangle rectangle = reader.GetPageSize(nPage);
                    // Passing the page height lets the strategy turn PDF y values, which grow
                    // upward, into distances from the top of the page.
                    TextStrategyEx strategy = new TextStrategyEx(rectangle.Height);
                    PdfTextExtractor.GetTextFromPage(reader, nPage, strategy);
                    foreach (PdfTextInfo iter in strategy.dataList)
                        pdfDoc.AddNew(iter);
                }
                return pdfDoc;
            }
            catch { }
            // Any failure, such as a bad path or a page number out of range, gives an empty
            // document and not an exception.
            return new PDFDoc();
        }

        /// <summary>
        /// 将PDF文件所有页面文本转换为 PDFDoc 类型对象
        /// </summary>
        /// <param name="pdfFile"></param>
        /// <returns></returns>
        public static PDFDoc PDFtoDoc(string pdfFile)
        {
            return PDFtoDoc(pdfFile, false);
        }

        /// <summary>
        /// 将PDF文件所有页面文本转换为 PDFDoc 类型对象
        /// </summary>
        /// <param name="pdfFile"></param>
        /// <param name="bOptimization">优化数据选项</param>
        /// <returns></returns>
        public static PDFDoc PDFtoDoc(string pdfFile, bool bOptimization)
        {
            try
            {
                PDFDoc Obj = new PDFDoc();
                PDFDoc[] tmpObj = PDFtoDocArray(pdfFile);
                for (int i = 0; i < tmpObj.Length; i++)
                {
                    PDFDoc tmpItem = tmpObj[i];
                    if (Obj.GetRowCount() > 0)
                    {
                        using (PDFDoc tmpDoc = new PDFDoc())
                        {
                            // Before each page after the first, a row holding one empty fragment
                            // is added as a page separator. ToString skips it because its text is
                            // empty. Disposing tmpDoc afterwards clears only tmpDoc's own list, so
                            // the row stays in Obj.
                            tmpDoc.AddNew(new PdfTextInfo("", 0, 0, 0, 0,"",0));
                            Obj += tmpDoc;
                        }
                    }
                    // Each page is optimized on its own, so column splitting is decided per page.
                    Obj += bOptimization ? tmpItem.OptimizationData() : tmpItem;
                }
                return Obj;
            }
            catch
            { }
            return new PDFDoc();
        }

        /// <summary>
        /// 将PDF文件所有页面文本转换为 PDFDoc 类型对象数组
        /// </summary>
        /// <param name="pdfFile"></param>
        /// <returns></returns>
        public static PDFDoc[] PDFtoDocArray(string pdfFile)
        {
            try
            {
                RandomAccessFileOrArray rfaf = new RandomAccessFileOrArray(pdfFile);
                using (PdfReader reader = new PdfReader(rfaf, null))
                {
                    // iTextSharp numbers pages from 1, so page i is stored at index i - 1.
                    int nPageCount = reader.NumberOfPages;
                    PDFDoc[] pPages = new PDFDoc[nPageCount];
                    for (int i = 1; i <= nPageCount; i++)
                        pPages[i - 1] = PDFtoDoc(pdfFile, i);
                    return pPages;
                }
            }
            catch
            {
            }
            return new PDFDoc[0];
        }

        /// <summary>
        /// 将PDF文件指定页面转换为图片
        /// </summary>
        /// <param name="pdfFile"></param>
        /// <param name="nPage"></param>
        public static System.Drawing.Image PDFtoImage(string pdfFile, int nPage)
        {
            System.Drawing.Image image;
            string fileName = null;

            try
            {
                fileName = System.IO.Path.GetTempFileName();
                LaunchCommandLineApp(pdfFile, nPage, fileName);

                byte[] bytes = File.ReadAllBytes(fileName);
                // The stream is not disposed here, because System.Drawing needs the source stream
                // to remain open for as long as the Image is used.
                MemoryStream memStream = new MemoryStream(bytes);
                image = System.Drawing.Image.FromStream(memStream);

                // The image has already been built from the bytes in memory, so the temporary file
                // can be deleted.
                File.Delete(fileName);

                return image;
            }
            catch
            {
                // A page that did not load leaves no temporary file behind.
                if (fileName != null) File.Delete(fileName);
            }
            return null;
        }

        /// <summary>
        /// 启动命令行实用程序
        /// </summary>
        /// <param name="pdfFile"></param>
        /// <param name="nPage"></param>
        /// <param name="outFile"></param>
        /// <returns></returns>
        static bool LaunchCommandLineApp(string pdfFile, int nPage, string outFile)
        {
            string page = Convert.ToString(nPage);
            ProcessStartInfo startInfo = new ProcessStartInfo();
            {
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardError = false;
                startInfo.RedirectStandardOutput = false;
                startInfo.CreateNoWindow = true;
                startInfo.FileName = "gswin32c.exe";
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // Ghostscript renders only page nPage (first and last page set to the same value)
                // to a TIFF file at 200 dpi, and -dBATCH with -dNOPAUSE keep it from waiting for
                // input.
                startInfo.Arguments = "-sDEVICE=tiff12nc -dBATCH -r200 -dNOPAUSE " + " -dFirstPage=" + page + " -dLastPage=" + page + " -sOutputFile=\"" + outFile + "\" \"" + pdfFile + "\"";
            }
            try
            {
                using (Process p = Process.Start(startInfo))
                {
                    // Blocks until Ghostscript exits. If it produced no usable file,
                    // Image.FromStream in PDFtoImage throws and that method returns null.
                    p.WaitForExit();
                }
            }
            catch
            {
                // A false result means only that the process could not be started; Ghostscript's
                // own exit code is not checked.
                return false;
            }

            return true;
        }
    }
}
