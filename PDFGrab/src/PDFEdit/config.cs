/*
 * Reads the program settings into sets and server once, when the object is constructed. Each value
 * comes from the registry key at Program.hRoot under its own name. Text settings default to empty,
 * except tmode, which defaults to "1". Integer settings default to 0, and bools are true only when
 * their value is nonzero.
 */
using System;
using Microsoft.Win32;

namespace PDFEdit
{
    /// <summary>
    /// Program settings from the registry key Program.hRoot, one value per Settings field under
    /// the field's own name (bools as 0/1), and the database server.
    /// </summary>
    public class config
    {
        public Settings sets;
        public string server;

        public config()
        {
            sets.fldOriginal = GetString("fldOriginal", "");
            sets.fldInput = GetString("fldInput", "");
            sets.fldDone = GetString("fldDone", "");
            sets.fldResult = GetString("fldResult", "");
            sets.fldDefect = GetString("fldDefect", "");
            sets.separator = GetString("separator", "");
            sets.exp = GetInt("exp") != 0;
            sets.tmode = GetString("tmode", "1");
            sets.mainWnd = GetInt("mainWnd");
            sets.autoRus = GetInt("autoRus") != 0;
            sets.userName = GetString("userName", "");
            sets.userPass = GetString("userPass", "");
            server = GetString("server", "");
        }

        private static string GetString(string name, string def)
        {
            // A missing value or key yields null, so the given default is returned.
            return Convert.ToString(Registry.GetValue(PDFGrab.Program.hRoot, name, null) ?? def);
        }

        private static int GetInt(string name)
        {
            int n;
            // A missing or non-numeric value reads as 0, which makes the bool fields derived from
            // it false.
            return Int32.TryParse(GetString(name, "0"), out n) ? n : 0;
        }
    }
}
