// Replacement of iTextSharp 5's members that PDFLib calls (PDFUtil, TextStrategyEx), over PdfPig.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.PdfFonts;

namespace iTextSharp.text
{
    public class Rectangle
    {
        public Rectangle(float llx, float lly, float urx, float ury)
        {
            Width = urx - llx;
            Height = ury - lly;
        }

        public float Width { get; }
        public float Height { get; }
    }
}

namespace iTextSharp.text.pdf
{
    public class RandomAccessFileOrArray
    {
        public RandomAccessFileOrArray(string path)
        {
            Path = path;
        }

        internal string Path { get; }
    }

    public class PdfReader : IDisposable
    {
        private readonly PdfDocument document;
        private Page page;

        public PdfReader(RandomAccessFileOrArray file, byte[] password)
        {
            var options = new ParsingOptions();
            if (password != null)
                options.Password = Encoding.UTF8.GetString(password);
            document = PdfDocument.Open(file.Path, options);
        }

        public int NumberOfPages => document.NumberOfPages;

        public Rectangle GetPageSize(int n)
        {
            var box = GetPage(n).MediaBox.Bounds;
            return new Rectangle((float)box.Left, (float)box.Bottom, (float)box.Right, (float)box.Top);
        }

        /// <summary>
        /// Keeps the last page read, as PDFUtil asks for the same page twice.
        /// </summary>
        internal Page GetPage(int n)
        {
            return page != null && page.Number == n ? page : (page = document.GetPage(n));
        }

        public void Dispose()
        {
            document.Dispose();
        }
    }

    public class BaseFont
    {
        public const int ITALICANGLE = 4;
    }

    /// <summary>
    /// The font PdfPig reports for a chunk's letters. Weight is 700 for bold, else 400; the italic
    /// angle is -12 for italic, else 0 (PdfPig gives flags, not the descriptor's numbers).
    /// </summary>
    public class DocumentFont
    {
        private readonly FontDetails details;

        internal DocumentFont(FontDetails details)
        {
            this.details = details;
        }

        public string PostscriptFontName => details?.Name;

        public float GetFontDescriptor(int key, float fontSize)
        {
            if (details == null)
                return 0;
            if (key == BaseFont.ITALICANGLE)
                return details.IsItalic ? -12 : 0;
            if (key == 23)
                return details.IsBold || details.Weight > FontDetails.DefaultWeight ? 700 : 400;
            return 0;
        }
    }
}

namespace iTextSharp.text.pdf.parser
{
    public class Vector
    {
        public const int I1 = 0, I2 = 1, I3 = 2;
        private readonly float[] v;

        public Vector(float x, float y, float z)
        {
            v = new[] { x, y, z };
        }

        public float this[int index] => v[index];

        public float Length => (float)Math.Sqrt(v[0] * v[0] + v[1] * v[1] + v[2] * v[2]);

        public Vector Cross(Matrix m)
        {
            return new Vector(v[0] * m[0] + v[1] * m[3] + v[2] * m[6], v[0] * m[1] + v[1] * m[4] + v[2] * m[7],
                v[0] * m[2] + v[1] * m[5] + v[2] * m[8]);
        }
    }

    /// <summary>
    /// 3x3 matrix [a b 0; c d 0; e f 1], row by row.
    /// </summary>
    public class Matrix
    {
        private readonly float[] m;

        public Matrix(float a = 1, float b = 0, float c = 0, float d = 1, float e = 0, float f = 0)
        {
            m = new[] { a, b, 0, c, d, 0, e, f, 1 };
        }

        public float this[int index] => m[index];
    }

    public class GraphicsState
    {
        public float FontSize { get; set; }
    }

    public class LineSegment
    {
        private readonly Vector start, end;

        public LineSegment(Vector start, Vector end)
        {
            this.start = start;
            this.end = end;
        }

        public Vector GetStartPoint() => start;
        public Vector GetEndPoint() => end;
    }

    /// <summary>
    /// One chunk: letters on one baseline in one font and size, in PDF user space (y up).
    /// </summary>
    public class TextRenderInfo
    {
        private readonly IList<Letter> letters;
        private readonly GraphicsState gs;
        private readonly Matrix textToUserSpaceTransformMatrix = new Matrix();
        private readonly float x0, x1, y;

        internal TextRenderInfo(IList<Letter> letters)
        {
            this.letters = letters;
            gs = new GraphicsState { FontSize = (float)letters[0].PointSize };
            x0 = (float)letters[0].StartBaseLine.X;
            x1 = (float)letters[letters.Count - 1].EndBaseLine.X;
            y = (float)letters[0].StartBaseLine.Y;
        }

        /// <summary>
        /// A gap wider than a sixth of the size between two letters that are not spaces reads as
        /// a space, as some PDFs place words apart without drawing one.
        /// </summary>
        public string GetText()
        {
            var text = new StringBuilder(letters[0].Value);
            for (int i = 1; i < letters.Count; i++)
            {
                Letter p = letters[i - 1], l = letters[i];
                if (l.StartBaseLine.X - p.EndBaseLine.X > l.PointSize / 6 && p.Value != " " && l.Value != " ")
                    text.Append(' ');
                text.Append(l.Value);
            }
            return text.ToString();
        }

        public LineSegment GetBaseline() => Line(y);
        public LineSegment GetAscentLine() => Line((float)letters.Max(l => l.BoundingBox.Top));
        public LineSegment GetDescentLine() => Line((float)letters.Min(l => l.BoundingBox.Bottom));
        public DocumentFont GetFont() => new DocumentFont(letters[0].FontDetails);

        private LineSegment Line(float lineY)
        {
            return new LineSegment(new Vector(x0, lineY, 1), new Vector(x1, lineY, 1));
        }
    }

    public class LocationTextExtractionStrategy
    {
        private readonly StringBuilder text = new StringBuilder();
        private LineSegment last;

        public virtual void RenderText(TextRenderInfo renderInfo)
        {
            LineSegment line = renderInfo.GetBaseline();
            if (last != null)
                text.Append(last.GetEndPoint()[Vector.I2] != line.GetStartPoint()[Vector.I2] ? "\n" : " ");
            text.Append(renderInfo.GetText());
            last = line;
        }

        public virtual string GetResultantText() => text.ToString();
    }

    public static class PdfTextExtractor
    {
        /// <summary>
        /// Splits the page's letters into chunks: a new one starts at another baseline, font or
        /// size, or where the gap from the previous letter is wider than a space, stretched as in
        /// justified lines (0.8 of the size).
        /// </summary>
        public static string GetTextFromPage(PdfReader reader, int page, LocationTextExtractionStrategy strategy)
        {
            var chunk = new List<Letter>();
            foreach (Letter l in reader.GetPage(page).Letters)
            {
                Letter p = chunk.LastOrDefault();
                if (p != null && (p.FontName != l.FontName || Math.Abs(p.PointSize - l.PointSize) > 0.1
                    || Math.Abs(p.StartBaseLine.Y - l.StartBaseLine.Y) > 0.1
                    || Math.Abs(l.StartBaseLine.X - p.EndBaseLine.X) > 0.8 * l.PointSize))
                {
                    strategy.RenderText(new TextRenderInfo(chunk));
                    chunk = new List<Letter>();
                }
                chunk.Add(l);
            }
            if (chunk.Count > 0)
                strategy.RenderText(new TextRenderInfo(chunk));
            return strategy.GetResultantText();
        }
    }
}
