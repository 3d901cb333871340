/*
 * A text extraction strategy that records each text chunk from iTextSharp as a PdfTextInfo with
 * position, size, font name and effective font size. RenderText is called for each chunk during
 * extraction and appends to dataList. A chunk starting at exactly the same point as an earlier one
 * is added to that entry's text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.parser;
using System.Reflection;


namespace PDFLib
{
    public class TextStrategyEx : LocationTextExtractionStrategy
    {
        public List<PdfTextInfo> dataList = new List<PdfTextInfo>();
        /// <summary>
        /// These private TextRenderInfo fields are read by reflection because the graphics state
        /// and the text-to-user-space matrix are not exposed publicly.
        /// </summary>
        private FieldInfo GsField = typeof(TextRenderInfo).GetField("gs", BindingFlags.NonPublic | BindingFlags.Instance);
        private FieldInfo TextToUserSpaceTransformMatrixField = typeof(TextRenderInfo).GetField("textToUserSpaceTransformMatrix", BindingFlags.NonPublic | BindingFlags.Instance);
        /// <summary>
        /// This is the page height given by the caller, and it is used to flip y so that it is
        /// measured from the top of the page.
        /// </summary>
        private float deltaY = 0f;

        public TextStrategyEx(float deltaY)
            : base()
        {
            this.deltaY = deltaY;
        }

        /// <summary>
        /// 生成PDF数据集合
        /// </summary>
        /// <param name="renderInfo"></param>
        public override void RenderText(TextRenderInfo renderInfo)
        {
            // The base class still collects its own located text, in addition to dataList.
            base.RenderText(renderInfo);
            int nIndex;
            string str = renderInfo.GetText();     // 获取打印文本
            LineSegment ascentLine = renderInfo.GetAscentLine();  // Returns the line describing the ascent (i.e.: the highest point a rendered character might occupy)
            LineSegment descentLine = renderInfo.GetDescentLine();     // Get the descent line for the text

            Vector descentStart = descentLine.GetStartPoint();
            Vector ascentEnd = ascentLine.GetEndPoint();
            DocumentFont documentFont = renderInfo.GetFont();

            string postscriptfontName = documentFont.PostscriptFontName;
            float italicAngle = documentFont.GetFontDescriptor(BaseFont.ITALICANGLE, 1000);
            // The name is cut to the part between the first "+" and the next "-", so for example
            // "XYZ+Name-Suffix" becomes "Name". The style suffixes are then added from the
            // descriptor values.
            float fontWeight = documentFont.GetFontDescriptor(23, 1000);

            //去掉前缀
            if ((!string.IsNullOrEmpty(postscriptfontName)) && (nIndex = postscriptfontName.IndexOf("+")) >= 0)
                postscriptfontName = postscriptfontName.Substring(nIndex + 1);

            //去掉后缀
            if ((!string.IsNullOrEmpty(postscriptfontName)) && (nIndex = postscriptfontName.IndexOf("-")) >= 0)
                postscriptfontName = postscriptfontName.Substring(0, nIndex);

            if (fontWeight > 400)
                postscriptfontName += "-Bold";

            if (italicAngle != 0)
                postscriptfontName += "-Italic";

            // The font size from the graphics state is turned into a vector and crossed with the
            // text matrix, and the length of that vector is the size after scaling.
            GraphicsState gs = (GraphicsState)GsField.GetValue(renderInfo);
            Matrix matrix = (Matrix)TextToUserSpaceTransformMatrixField.GetValue(renderInfo);
            Vector deviceSpaceFontSize = new Vector(0, gs.FontSize, 0).Cross(matrix);
            float fontSize = deviceSpaceFontSize.Length;

            // This is the box from the start of the descent line to the end of the ascent line;
            // its height and width become the fragment's size.
            Rectangle rectangle = new Rectangle(descentStart[Vector.I1], descentStart[Vector.I2], ascentEnd[Vector.I1], ascentEnd[Vector.I2]);
            // The lookup uses exact float equality of the start point. For example, with a page
            // height of 842, a descent y of 800 is stored as y 42.
            int nIndexRect = SearchUseRect(descentStart[Vector.I1], deltaY - descentStart[Vector.I2]);
            // When an entry with the same start point exists, only the text is appended, and its
            // size and font stay as first recorded.
            if (nIndexRect < 0)
                dataList.Add(new PdfTextInfo(str, descentStart[Vector.I1], deltaY - descentStart[Vector.I2], rectangle.Height, rectangle.Width, postscriptfontName, fontSize));
            else
                dataList[nIndexRect].Text += str;
        }

        /// <summary>
        /// 检索区块
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private int SearchUseRect(float x, float y)
        {
            for (int i = 0; i < dataList.Count; i++)
            {
                PdfTextInfo pTxtInfo = dataList[i];
                if (pTxtInfo.x == x && pTxtInfo.y == y)
                    return i;
            }
            return -1;
        }
    }
}
