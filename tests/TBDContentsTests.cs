// Tests of TBDContents against TbdServer, the in-process stand-in for the SQL Server that holds tbd
// (TbdFixture).
using System.Data;
using PDFEdit;
using WiseSpace;
using Xunit;

namespace PDFGrab.Tests
{
    /// <summary>
    /// The class fixture shares one server among all tests of this class, so database changes
    /// persist from one test to the next.
    /// </summary>
    public class TBDContentsTests : IClassFixture<TbdFixture>
    {
        readonly TbdFixture db;

        public TBDContentsTests(TbdFixture db)
        {
            this.db = db;
        }

        TBDContents Open(string sid, string user = "operator", string pass = "secret")
        {
            TBDContents t = db.Connect(user, pass);
            t.sid = sid;
            return t;
        }

        static Wise.out_elt Item(string author)
        {
            Wise.out_elt w = new Wise.out_elt();
            w.Author.Text = author;
            // The header mixes Cyrillic, guillemets, ё and Ё, so the stored values show whether
            // text survives the round trip unchanged.
            w.Header.Text = "О кириллице «ёЁ»";
            w.Page.Text = "12";
            w.Lang = "рус.";
            w.SuperHeader.Text = "Раздел 1";
            return w;
        }

        [Fact]
        public void CheckConnection_AcceptsLoginAndRejectsWrongPassword()
        {
            // checkConnection returns 0 on success and -1 on failure, and on failure it leaves the
            // server's login error in errmsg.
            Assert.Equal(0, db.Connect().checkConnection());
            TBDContents bad = db.Connect("operator", "wrong");
            Assert.Equal(-1, bad.checkConnection());
            Assert.Contains("Login failed for user 'operator'", bad.errmsg);
        }

        [Fact]
        public void GetLanguages_ReturnsActualOnesHeaviestFirst()
        {
            TBDContents t = db.Connect();
            Assert.Equal(0, t.getLanguages());
            Assert.Equal(new[] { "рус.", "англ.", "нем." }, t.langs);
        }

        [Fact]
        public void PrepSID_CountsAndLocksAgainstOtherLogins()
        {
            TBDContents op = Open("JP2026002"), ed = Open("JP2026002", "editor", "editor");
            Assert.Equal(0, op.prepSID("Count"));
            // Count returns the issue's unm and default language, and puts a record-count message
            // into errmsg.
            Assert.Equal((0, 1002, "рус.", "Записей: 0"), (op.rc, op.unm, op.langBO, op.errmsg));
            op.prepSID("LOCK");
            Assert.Equal(0, op.rc);
            ed.prepSID("LOCK");
            // rc 1 means another login holds the lock, and errmsg names that login.
            Assert.Equal(1, ed.rc);
            Assert.Contains("operator", ed.errmsg);
            op.prepSID("UNLOCK");
            ed.prepSID("LOCK");
            Assert.Equal(0, ed.rc);
            // Unlocked at the end so the shared server keeps no lock for later tests.
            ed.prepSID("UNLOCK");

            TBDContents unknown = Open("JP1999999");
            // For an unknown sid the call still returns 0. Only rc 1, unm 0 and an empty langBO
            // show the failure, so callers must check rc.
            Assert.Equal(0, unknown.prepSID("LOCK"));
            Assert.Equal((1, 0, ""), (unknown.rc, unknown.unm, unknown.langBO));
            Assert.NotEmpty(unknown.errmsg);
        }

        [Fact]
        public void GetTempls_LoadsTheIssueTemplatesOrReportsNone()
        {
            TBDContents t = db.Connect();
            // getTempls looks up templates by unm, which is set directly here instead of through
            // prepSID.
            t.unm = 1001;
            Assert.Equal(0, t.getTempls());
            Assert.Equal(2, t.templs.Count);
            TemplContentItem first = t.templs.GetItem(0);
            Assert.Equal((10, "JP-authors", "AHP", @"^\D+", "Bold"), (first.weight, first.templ_id, first.sequence, first.header_templ, first.ignor_param));
            Assert.Equal("", t.templs.GetItem(1).author_templ);
            t.unm = 7;
            // An issue without templates returns -2 with rc 1 and empties templs, even though it
            // held two entries from the previous call.
            Assert.Equal(-2, t.getTempls());
            Assert.Equal(1, t.rc);
            Assert.Equal(0, t.templs.Count);
        }

        [Fact]
        public void GetFNameByUNM_ReturnsTheFileNameOrEmpty()
        {
            TBDContents t = db.Connect();
            Assert.Equal("JP2026002.pdf", t.GetFNameByUNM(1002));
            Assert.Equal("", t.GetFNameByUNM(9999));
            // An unknown unm gives an empty name with rc 1.
            Assert.Equal(1, t.rc);
        }

        [Fact]
        public void InsertRecord_StoresCyrillicRowsAndMarksDefect()
        {
            TBDContents t = Open("JP2026001");
            Assert.Equal(0, t.insertRecord(1, Item("Иванов И.И.")));
            Assert.Equal(0, t.insertRecord(2, Item("Петров П.П.")));
            Assert.Equal(0, t.rc);
            t.prepSID("Count");
            Assert.Equal("Записей: 2", t.errmsg);
            DataRow row = db.Rows("CONTENTS", "sid = 'JP2026001' and num = 2")[0];
            // The columns map as f001 author, f021 header, f043 page, f141 language and fchp super
            // header.
            Assert.Equal(new object[] { "Петров П.П.", "О кириллице «ёЁ»", "12", "рус.", "Раздел 1" },
                new[] { row["f001"], row["f021"], row["f043"], row["f141"], row["fchp"] });

            // Number 0 with a null item marks the issue as defective.
            Assert.Equal(0, t.insertRecord(0, null));
            Assert.Equal(0, t.rc);
            Assert.True((bool)db.Rows("ISSUE", "sid = 'JP2026001'")[0]["defect"]);
        }

        [Fact]
        public void InsertRecLoad_MarksRowsLoadedOrReportsNone()
        {
            TBDContents t = Open("JP2026001");
            t.insertRecord(1, Item("Сидоров С.С."));
            Assert.Equal(0, t.insertRecLoad(1, null));
            Assert.Equal(0, t.rc);
            Assert.True((bool)db.Rows("CONTENTS", "sid = 'JP2026001'")[0]["loaded"]);
            t.sid = "JP1999999";
            t.insertRecLoad(1, null);
            // For the unknown sid JP1999999 rc becomes 1.
            Assert.Equal(1, t.rc);
        }

        [Fact]
        public void LOG_StoresProtocolRows()
        {
            TBDContents t = Open("JP2026002");
            t.LOG(105, "JP-authors", "87", "комментарий");
            t.LOG(120, null, null, null);
            DataRow[] rows = db.Rows("CONTENTS_GRAB_PROTOCOL", "f050 = 'JP2026002'");
            Assert.Equal(2, rows.Length);
            // Every row gets method id 67, and the sid goes into f050.
            Assert.Equal(new object[] { 67, 105, "JP-authors", "87", "комментарий" },
                new[] { rows[0]["id_method"], rows[0]["id_error"], rows[0]["p1"], rows[0]["p2"], rows[0]["p_text"] });
            // A null comment is stored as an empty string.
            Assert.Equal("", rows[1]["p_text"]);
        }
    }
}
