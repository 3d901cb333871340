namespace PDFEdit
{
    /// <summary>
    /// This is a struct, so assigning or passing it copies every field; edits to a copy do not
    /// reach the original.
    /// </summary>
    public struct Settings
    {
        public string fldOriginal;  // Original PDF dir
        public string fldInput;     // PDFEdit input dir
        public string fldDone;      // Archive dir
        public string fldResult;    // PDFEdit output dir
        public string fldDefect;    // Defect dir
        public string separator;    // Delimiter for ISO-file
        public bool exp;            // Do EXP and ALT subfileds from MRF enabled?
        public string tmode;        // C - conservatory | D - destructive
        public int mainWnd;         // Occupied by main form
        public bool autoRus;        // Automatic Russian language switching
        public string userName;     // User name 
        public string userPass;     // User password
    }
}
