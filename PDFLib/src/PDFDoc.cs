/*
 * Builds a grid of text fragments from one PDF page and rebuilds readable lines from it. AddNew
 * files each fragment into a row chosen by comparing its vertical position with the first fragment
 * of each row, and keeps rows ordered by that first fragment's y. OptimizationData runs three
 * passes, each returning a new or the same PDFDoc: UnionColumns, then Merge, then Correct.
 * UnionColumns uses GetInfo to find a vertical gap in the page, and moves text right of that gap
 * after the left column. Merge joins neighbouring fragments of a row into longer strings,
 * inserting spaces for wide gaps. ToString prints the rows as lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PDFLib
{
    public enum PDFErrors
    {
        errEmpty = 0,
        errAddNew = 1
    }

    /// <summary>
    /// Holds rows of PdfTextInfo; row order and the row each fragment lands in are decided by
    /// AddNew.
    /// </summary>
    public class PDFDoc : IDisposable
    {
        /// <summary>
        /// Only AddNew changes this value: it clears it on entry and sets errAddNew if an exception
        /// is caught.
        /// </summary>
        private PDFErrors m_errorCode;
        private bool disposed = false;
        /// <summary>
        /// Each inner list is one row, and its item 0 is the row's reference for vertical matching
        /// in AddNew.
        /// </summary>
        List<List<PdfTextInfo>> dataGrid = new List<List<PdfTextInfo>>();
        /// <summary>
        /// AddNew appends one line per fragment with its text, rounded position, size, font name
        /// and font size, and operator + joins the two operands' texts.
        /// </summary>
        public string strDebug = "";
        private float nRowDivergence = 1.0f;
        /// <summary>
        /// Font sizes whose rounded difference is at most this value are treated as equal in Merge;
        /// for example, 10.4 and 11.2 differ by 0.8, so they count as the same size.
        /// </summary>
        private float nFontDivergence = 1.0f;
        /// <summary>
        /// While this is true, Merge skips its subscript and superscript branches, and nothing
        /// shown sets it to false.
        /// </summary>
        private Boolean bIgnoreIndex = true;

        public PDFDoc()
        {

        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the grid's outer list is cleared; row lists that another PDFDoc received through
        /// operator + are untouched and stay in that document.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.dataGrid.Clear();
                    //释放托管资源
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Calls Dispose(false), which only sets the flag and leaves the grid alone.
        /// </summary>
        ~PDFDoc()
        {
            Dispose(false);
        }

        /// <summary>
        /// 相加运算符
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static PDFDoc operator +(PDFDoc a, PDFDoc b)
        {
            // Builds a new document holding a's rows and then b's rows. The row lists are added as
            // references, so the result and both operands share the same row objects.
            PDFDoc pdfDoc = new PDFDoc();
            pdfDoc.strDebug = a.strDebug + b.strDebug;
            foreach (List<PdfTextInfo> li in a.dataGrid)
            {
                pdfDoc.dataGrid.Add(li);
            }
            foreach (List<PdfTextInfo> li in b.dataGrid)
            {
                pdfDoc.dataGrid.Add(li);
            }
            return pdfDoc;
        }

        /// <summary>
        /// 重写 ToString方法
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Each row's texts are concatenated with no separator, rows that give an empty string
            // are skipped, and the remaining rows are joined with "\n". For example, rows
            // ["ab","c"], [""] and ["d"] give "abc\nd".
            string result = "";
            for (int i = 0; i < GetRowCount(); i++)
            {
                string str = "";
                for (int j = 0; j < GetColCountInRow(i); j++)
                {
                    str += GetItem(i, j).Text;
                }
                if (!string.IsNullOrEmpty(str))
                {
                    if (!string.IsNullOrEmpty(result))
                        result += "\n";
                    result += str;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取行数
        /// </summary>
        /// <returns></returns>
        public int GetRowCount()
        {
            return dataGrid.Count;
        }

        /// <summary>
        /// 获取一行中的列树
        /// </summary>
        /// <param name="nRow"></param>
        /// <returns></returns>
        public int GetColCountInRow(int nRow)
        {
            // Returns -1 for a row index out of range, so a loop written as j <
            // GetColCountInRow(i) does not run at all for that row.
            if (nRow < 0 || nRow >= dataGrid.Count) return -1;
            List<PdfTextInfo> tmpList = dataGrid[nRow];
            if (tmpList == null) return -1;
            return tmpList.Count;
        }

        /// <summary>
        /// 获取一个元素的内容
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        public PdfTextInfo GetItem(int row, int col)
        {
            // Returns null instead of throwing when either index is out of range.
            if (row < 0 || row >= dataGrid.Count) return null;
            List<PdfTextInfo> tmpList = dataGrid[row];
            if (col < 0 || col >= tmpList.Count) return null;
            return tmpList[col];
        }

        /// <summary>
        /// 当前错误码
        /// </summary>
        public PDFErrors errorCode
        {
            get
            {
                return m_errorCode;
            }
        }

        private void SetError(PDFErrors err)
        {
            m_errorCode = err;
        }

        private void ClearError()
        {
            m_errorCode = PDFErrors.errEmpty;
        }

        /// <summary>
        /// 添加新的元素
        /// </summary>
        /// <param name="insItem"></param>
        public void AddNew(PdfTextInfo insItem)
        {
            // Looks for the first row that vertically matches the new fragment. If it first
            // reaches a row whose reference y is below the fragment, it inserts a new row there,
            // and if no row matches it adds one at the end. In this way rows stay sorted by
            // ascending y. Inside a row, fragments keep their arrival order and are not sorted by
            // x.
            try
            {
                ClearError();
                List<PdfTextInfo> tmpList = null;
                PdfTextInfo firstItem = null;
                int i = 0;
                // The long run of spaces pads the text before the bracketed position data in each
                // debug line.
                strDebug = strDebug + insItem.Text + "                                     [ x=" + Math.Round(insItem.x, 2) + "; y=" + Math.Round(insItem.y, 2) + "] [ h=" + Math.Round(insItem.height, 2) + "; w=" + Math.Round(insItem.width, 2) + "] " + insItem.fontName + " " + Math.Round(insItem.fontSize, 1) + "\r\n";
                for (i = 0; i < dataGrid.Count; i++)
                {
                    tmpList = dataGrid[i];
                    if (tmpList.Count < 0) break;
                    firstItem = tmpList[0];
                    // y is the fragment's bottom measured down from the page top, and y - height
                    // is its top. Take a row whose first fragment has y=100 and h=10. A fragment
                    // with y=103 and h=12 matches the first test, because 91 <= 96 and 103 >= 100.
                    // A fragment with y=95 matches the second test, because it lies inside the
                    // span 90 to 100.
                    if ((insItem.y - insItem.height <= firstItem.y - insItem.height / 3f && insItem.y >= firstItem.y) || (insItem.y >= firstItem.y - firstItem.height && insItem.y <= firstItem.y))
                    {
                        break;
                    }
                    // The rows are sorted, so once a row's reference lies lower than the fragment,
                    // no later row can match. The loop stops here with i at the insert position.
                    if (firstItem.y > insItem.y)
                    {
                        tmpList = null;
                        break;
                    }
                    tmpList = null;
                }
                // A null tmpList at this point covers two cases: no row matched and i equals
                // Count, or a row lower on the page was found at i.
                if (tmpList == null)
                {
                    tmpList = new List<PdfTextInfo>();
                    dataGrid.Insert(i, tmpList);
                }
                tmpList.Add(insItem);
                dataGrid[i] = tmpList;
            }
            catch
            {
                SetError(PDFErrors.errAddNew);
            }
        }

        /// <summary>
        /// 优化数据接口
        /// </summary>
        /// <returns></returns>
        public PDFDoc OptimizationData()
        {
            // The order matters: columns are joined first, so that Merge sees the final rows.
            var tmpData = UnionColumns();
            tmpData = tmpData.Merge();
            tmpData = tmpData.Correct();
            return tmpData;
        }

        /// <summary>
        /// 合并可以合并的元素
        /// </summary>
        /// <returns></returns>
        public PDFDoc Merge()
        {
            // Works on a copy of each row and returns a new document. It walks each row from left
            // to right, and FormerInfo is the last fragment kept. A fragment that is merged into
            // FormerInfo is removed from the row, and the same index is examined again. Fragments
            // that never take part in a merge stay in the new rows as the same objects as in the
            // source rows.
            PDFDoc pdfDoc = new PDFDoc();
            PdfTextInfo FormerInfo = null;
            bool bMustNewLine = false;

            try
            {
                // Each row list is copied, so removing entries in the loop below does not change
                // this document's rows.
                foreach (List<PdfTextInfo> li in dataGrid.Select(row => new List<PdfTextInfo>(row)))
                {
                    for (int i = 0; i < li.Count; i++)
                    {
                        PdfTextInfo infoItem = li[i].Clone();
                        if (i > 0)
                        {
                            bMustNewLine = false;
                            double infoItemFontSize = Math.Round(infoItem.fontSize, 0);
                            double FormerInfoItemFontSize = Math.Round(FormerInfo.fontSize, 0);
                            double FontDivergence = Math.Abs(Math.Round(FormerInfo.fontSize - infoItem.fontSize, 1));
                            // A positive value means the current fragment sits lower than the
                            // previous one, and a negative value means it sits higher, since y
                            // grows downward.
                            double rowDivergence = Math.Round(infoItem.y - FormerInfo.y, 0);
                            //列距离
                            double GridDivergence = Math.Round(infoItem.x - (FormerInfo.x + FormerInfo.width), 0);
                            // 计算 1/2 英文字符的宽度，近似值在该值范围内就认为是合并
                            double width = string.IsNullOrEmpty(infoItem.Text) ? 0 : Math.Round(infoItem.width / infoItem.Text.Length, 0); 
                            // This is the average character width of the current fragment, with 1
                            // as a floor to avoid division by zero. For example, width 30 for
                            // "abc" gives 10, and an empty text gives 1.
                            if (width <= 0.0) width = 1.0;
                            //视为未改变字体大小
                            if (FontDivergence <= nFontDivergence)
                                infoItemFontSize = FormerInfoItemFontSize;

                            //添加 下标数据
                            if (!bIgnoreIndex && GridDivergence < width && ((rowDivergence > 0.0 && infoItemFontSize <= FormerInfoItemFontSize) || (rowDivergence == 0.0 && infoItemFontSize < FormerInfoItemFontSize)))
                            {
                                // If the previous text already ends with a closing tag, the tag is
                                // removed before appending, so that consecutive lowered fragments
                                // share one pair of tags. For example, "x" followed by "2" becomes
                                // "x<SUB>2</SUB>".
                                if (FormerInfo.Text.Length >= 6 && FormerInfo.Text.Substring(FormerInfo.Text.Length - 6) == "</SUB>")
                                    FormerInfo.Text = FormerInfo.Text.Substring(0, FormerInfo.Text.Length - 6);
                                else FormerInfo.Text += "<SUB>";
                                FormerInfo.Text = FormerInfo.Text + infoItem.Text + "</SUB>";

                                bMustNewLine = true;
                            }
                            else
                            //添加上标数据
                            if (!bIgnoreIndex && (GridDivergence < width && rowDivergence < 0.0 && infoItemFontSize <= FormerInfoItemFontSize))
                            {
                                // Works the same way as the subscript branch, for fragments that
                                // are raised rather than lowered.
                                if (FormerInfo.Text.Length >= 6 && FormerInfo.Text.Substring(FormerInfo.Text.Length - 6) == "</SUP>")
                                    FormerInfo.Text = FormerInfo.Text.Substring(0, FormerInfo.Text.Length - 6);
                                else FormerInfo.Text += "<SUP>";
                                FormerInfo.Text = FormerInfo.Text + infoItem.Text + "</SUP>";

                                bMustNewLine = true;
                            }
                            else
                            //添加同行数据
                            if (GridDivergence < width && infoItem.fontName == FormerInfo.fontName)
                            {
                                // The gap is smaller than one character and the font is the same,
                                // so the text is joined directly.
                                FormerInfo.Text += infoItem.Text;

                                bMustNewLine = true;
                            }
                            else
                            //根据间距追加空格
                            if (GridDivergence >= width && infoItem.fontName == FormerInfo.fontName)
                            {
                                // One space is inserted for each character width of the gap. For
                                // example, gap 25 and width 10 give Convert.ToInt32(2.5), which is
                                // 2 under banker's rounding.
                                FormerInfo.Text = FormerInfo.Text + new string(' ', Convert.ToInt32(GridDivergence / width)) + infoItem.Text;

                                bMustNewLine = true;
                            }
                            else
                            //根据间距追加空格
                            if (GridDivergence >= width)
                            {
                                // When the font differs, the spaces are added to the previous
                                // fragment and its width is stretched over the gap. The current
                                // fragment is kept as a separate item and becomes FormerInfo.
                                FormerInfo.Text += new string(' ', Convert.ToInt32(GridDivergence / width));
                                FormerInfo.width += (float)GridDivergence;
                                li[i - 1] = FormerInfo;
                            }
                            // After a merge, the previous fragment's width grows to cover the gap
                            // and the joined text. The current entry is then removed, and i--
                            // together with continue makes the next fragment compare against the
                            // same FormerInfo.
                            if (bMustNewLine == true)
                            {
                                FormerInfo.width += infoItem.width + (float)GridDivergence;
                                li[i - 1] = FormerInfo;
                                li.RemoveAt(i);
                                i--;
                                continue;
                            }
                        }
                        // Only fragments that were not merged become the reference for the next
                        // comparison.
                        FormerInfo = infoItem;
                    }

                    pdfDoc.dataGrid.Add(li);
                }
            }
            catch
            {
            }
            // Any exception ends the pass, and the rows built up to that point are returned.
            return pdfDoc;
        }

        /// <summary>
        /// 修整文档数据
        /// </summary>
        /// <returns></returns>
        public PDFDoc Correct()
        {
            // Returns the same instance unchanged.
            return this;
        }

        /// <summary>
        /// 合并列数据
        /// </summary>
        /// <returns></returns>
        public PDFDoc UnionColumns()
        {
            // GetInfo reports gapStart and gapWidth as 0 when it finds no gap, and in that case
            // the document is returned unchanged.
            var docInfo = GetInfo();
            if (docInfo.gapStart > 0 && docInfo.gapWidth > 0)
            {
                PDFDoc leftDoc = new PDFDoc();
                PDFDoc rightDoc = new PDFDoc();
                for (int i = 0; i < GetRowCount(); i++)
                {
                    for (int j = 0; j < GetColCountInRow(i); j++)
                    {
                        PdfTextInfo Item = GetItem(i, j).Clone();
                        // Fragments that start right of the gap's left edge belong to the right
                        // column, and everything else goes to the left document.
                        if (Item.x > docInfo.gapStart)
                        {
                            Item.x -= docInfo.gapStart;
                            // The x shift puts the right column at the left edge. The y shift
                            // moves every right-column fragment by the same amount, so their
                            // relative order in rightDoc stays the same.
                            Item.y += docInfo.calcPageHeight;
                            rightDoc.AddNew(Item);
                        }
                        else
                        {
                            leftDoc.AddNew(Item);
                        }
                    }
                }
                // The result lists all rows of the left column and then all rows of the right
                // column.
                return leftDoc + rightDoc;
            }
            return this;
        }

        /// <summary>
        /// 获取文档的信息，像尺寸等。
        /// </summary>
        /// <returns></returns>
        public PDFDocInfo GetInfo()
        {
            //页面信息
            PDFDocInfo docInfo = new PDFDocInfo();
            //间距范围
            List<PointF> GapRanges = new List<PointF>();

            // The computed page size is the furthest right edge and the lowest y of any fragment,
            // and not the real page size.
            for (int i = 0; i < GetRowCount(); i++)
            {
                for (int j = 0; j < GetColCountInRow(i); j++)
                {
                    PdfTextInfo Item = GetItem(i, j);
                    if (Item.x + Item.width > docInfo.calcPageWidth)
                        docInfo.calcPageWidth = Item.x + Item.width;
                    if (Item.y > docInfo.calcPageHeight)
                        docInfo.calcPageHeight = Item.y;
                }
            }

            // 只能计算页面的实际宽度，其它不可行
            // 将页面宽度划分为值域，但各值域不连接
            GapRanges.Add(new PointF(0, docInfo.calcPageWidth));

            // Begins with one free range covering the whole used width, then removes from the free
            // ranges the horizontal span of each fragment. What is left are x ranges that no
            // fragment touches.
            for (int i = 0; i < GetRowCount(); i++)
            {
                for (int j = 0; j < GetColCountInRow(i); j++)
                {
                    PdfTextInfo Item = GetItem(i, j);
                    //划分值域
                    for (int k = 0; k < GapRanges.Count; k++)
                    {
                        PointF GapRange = GapRanges[k];
                        // A fragment starting inside the range splits it into the parts left and
                        // right of the fragment. Each part is kept only if longer than 5. The parts
                        // take the range's place, and k steps back so the loop goes on with the next.
                        if (Item.x >= GapRange.X && Item.x <= GapRange.Y)
                        {
                            GapRanges.RemoveAt(k);
                            if (Item.x - GapRange.X > 5.0)
                                GapRanges.Insert(k++, new PointF(GapRange.X, Item.x));
                            if (Item.x + Item.width + 5.0 < GapRange.Y)
                                GapRanges.Insert(k++, new PointF(Item.x + Item.width, GapRange.Y));
                            // Each Insert at k++ moves k past the inserted part. After this k--
                            // and the loop's k++, the next index checked is the first range after
                            // the inserted ones.
                            k--;
                        }
                        else
                        if(Item.x + Item.width >= GapRange.X && Item.x < GapRange.Y)
                        {
                            // This handles a fragment that starts left of the range but reaches
                            // into it: only the part right of the fragment can remain, and only if
                            // it is more than 5 wide.
                            GapRanges.RemoveAt(k);
                            if (Item.x + Item.width + 5.0 < GapRange.Y)
                                GapRanges.Insert(k++, new PointF(Item.x + Item.width, GapRange.Y));
                            k--;
                        }
                    }
                }
            }

            // Scans whole-number x positions from the middle of the used width down to one sixth
            // of it, and takes the first free range that contains one of them. For example, width
            // 600 checks 300, 299 and so on down to 101.
            float index = docInfo.calcPageWidth / 2;
            float tmpGap = index / 3;
            for (; index > tmpGap; index--)
            {
                for (int k = 0; k < GapRanges.Count; k++)
                {
                    PointF GapRange = GapRanges[k];
                    if (index >= GapRange.X && index <= GapRange.Y)
                    {
                        docInfo.gapStart = GapRange.X;
                        docInfo.gapWidth = GapRange.Y - GapRange.X;
                        return docInfo;
                    }
                }
            }

            // This is reached when no free range lies in the scanned band, including an empty
            // document, and gapStart and gapWidth then remain 0.
            return docInfo;
        }
    }

    /// <summary>
    /// Results of GetInfo: the computed page extent and the free vertical band used to split
    /// columns.
    /// </summary>
    public class PDFDocInfo
    {
        public float realPageHeight, realPageWidth;
        public float calcPageHeight, calcPageWidth;
        public float gapStart, gapWidth;
        /// <summary>
        /// 初始化
        /// </summary>
        public PDFDocInfo()
        {
            realPageWidth = calcPageWidth = gapWidth = gapStart = 0.0f;
            realPageHeight = calcPageHeight = 0.0f;
        }
    }
    /// <summary>
    /// PDF文本信息
    /// </summary>
    public class PdfTextInfo
    {  

        public string Text;
        /// <summary>
        /// 字体
        /// </summary>
        public string fontName;
        /// <summary>
        /// 字体大小
        /// </summary>
        public float fontSize;

        /// <summary>
        /// In fragments built by TextStrategyEx, x is the left edge and y is the bottom edge
        /// measured downward from the top of the page.
        /// </summary>
        public float x;
        public float y;
        public float height;
        public float width;

        public PdfTextInfo(string text, float x, float y, float height, float width, string fontName, float fontSize)
        {
            Text = text;
            this.x = x;
            this.y = y;
            this.height = height;
            this.width = width;
            this.fontName = fontName;
            this.fontSize = fontSize;
        }

        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns></returns>
        public PdfTextInfo Clone()
        {
            // Makes a new instance with the same field values, so later edits to x, y, width or
            // Text on the clone do not affect the source.
            return new PdfTextInfo(Text, x, y, height, width, fontName, fontSize);
        }
    }
}
