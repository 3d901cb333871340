/*
 * Round-trips records through the ISO wrapper. Each row's six tag and text pairs go into one
 * handle and come out as an ISO 2709 record buffer, which is appended to a code page 1251 file.
 * The file's bytes are then parsed back by Read and checked field by field. Read walks one
 * record's leader, its 12-character directory entries and its field data, then moves pos to the
 * next record. A second test checks that a malformed tag yields a matching error code and text and
 * no buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace PDFGrab.Tests
{
    public class ISOTests
    {
        // Splits the record at pos into tag and text pairs by its leader and directory.
        static List<string[]> Read(string s, ref int pos)
        {
            // Offsets are counted in characters. With code page 1251 each character is one byte,
            // so the leader's byte length and base address index the decoded string directly.
            int len = int.Parse(s.Substring(pos, 5)), bas = int.Parse(s.Substring(pos + 12, 5));
            string r = s.Substring(pos, len);
            Assert.Equal("4500", r.Substring(20, 4));
            Assert.Equal("\x1E", r.Substring(bas - 1, 1));
            Assert.Equal("\x1D", r.Substring(len - 1));
            var fields = new List<string[]>();
            // Each directory entry holds a tag (3), a field length (4) and a start (5) relative to
            // the base address. The loop stops at the 0x1E just before the base address.
            for (int d = 24; d < bas - 1; d += 12)
            {
                // fl counts the field's closing 0x1E, so the field "1" has fl 2 and the empty 777
                // field of the second row has fl 1.
                int fl = int.Parse(r.Substring(d + 3, 4)), st = bas + int.Parse(r.Substring(d + 7, 5));
                Assert.Equal("\x1E", r.Substring(st + fl - 1, 1));
                fields.Add(new[] { r.Substring(d, 3), r.Substring(st, fl - 1) });
            }
            pos += len;
            return fields;
        }

        [Fact]
        public void RecordsAsWriteIsoMakesThem()
        {
            string[] tags = { "608", "001", "021", "043", "141", "777" };
            string[][] rows =
            {
                new[] { "1", "Иванов И.И.", "О структуре данных", "5-12", "rus", "Раздел первый" },
                new[] { "2", "Petrov P.", "Study, ёЁ", "13", "eng", "" },
            };
            string fname = Path.Combine(Path.GetTempPath(), "isotests-" + Guid.NewGuid() + ".iso");
            var cp1251 = Encoding.GetEncoding(1251);
            IntPtr h = ISO.BISO_Create("");
            foreach (string[] row in rows)
            {
                // Clears the handle first, so the second record does not also carry the first
                // row's six fields.
                ISO.BISO_RemoveFieldArray(h);
                for (int i = 0; i < 6; i++)
                    ISO.BISO_AddField(h, tags[i], row[i]);
                Assert.Equal(0, ISO.BISO_GetIsoBuffer(h, out string rec));
                Assert.Equal(0, ISO.BISO_GetErrorCode(h));
                File.AppendAllText(fname, rec, cp1251);
            }
            ISO.BISO_Close(h);

            byte[] bytes = File.ReadAllBytes(fname);
            File.Delete(fname);
            string all = cp1251.GetString(bytes);
            int pos = 0;
            foreach (string[] row in rows)
            {
                List<string[]> f = Read(all, ref pos);
                Assert.Equal(6, f.Count);
                for (int i = 0; i < 6; i++)
                    Assert.Equal(new[] { tags[i], row[i] }, f[i]);
            }
            // Every byte of the file must belong to one of the two records, with nothing between
            // or after them.
            Assert.Equal(bytes.Length, pos);
        }

        [Fact]
        public void BadTagGivesErrorAndEmptyBuffer()
        {
            IntPtr h = ISO.BISO_Create("");
            ISO.BISO_AddField(h, "608", "1");
            ISO.BISO_AddField(h, "60", "Текст");
            // The two-character tag is reported here, when the buffer is built, and the same
            // non-zero code comes back from GetErrorCode and GetErrorText.
            int rc = ISO.BISO_GetIsoBuffer(h, out string rec);
            Assert.NotEqual(0, rc);
            Assert.Equal(rc, ISO.BISO_GetErrorCode(h));
            Assert.Equal(rc, ISO.BISO_GetErrorText(h, out string text));
            Assert.NotEmpty(text);
            Assert.Equal("", rec);
            ISO.BISO_Close(h);
        }
    }
}
