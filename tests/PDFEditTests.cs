/*
 * Tests the PDFEdit pieces: the author control's context menu, the text corrector, and the editor
 * form's path from correcting on open to saving.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows.Forms;
using PDFEdit;
using WiseSpace;
using Xunit;

namespace PDFGrab.Tests
{
    public class PDFEditTests
    {
        [Theory]
        [InlineData(0, @"Бб\Вв")]
        [InlineData(1, @"Аа\Бб")]
        [InlineData(2, @"Аа\Новый\Бб\Вв")]
        [InlineData(3, @"Аа\Бб\Новый\Вв")]
        public void AuthorMenuActsAroundTheAuthorItWasOpenedOver(int item, string expected)
        {
            // The text holds three authors separated by backslashes, and the menu is raised over
            // the second author's box. Going by the expected values, items 0 and 1 drop the author
            // before or after it, and items 2 and 3 insert the clipboard text before or after it.
            AuthorControl ac = new AuthorControl();
            ac.Text = @"Аа\Бб\Вв";
            string changed = null;
            // Keeps the text seen by TextChanged, to check that the event fires with the final
            // value.
            ac.TextChanged += (s, e) => changed = ac.Text;
            Clipboard.SetText("Новый");
            RichTextBox rtf = ac.Controls[0].Controls.OfType<FRTControl.FRTControl>().ElementAt(1).GetRTFControl();
            Message rightClick = Message.Create(rtf.Handle, 0x007B, rtf.Handle, IntPtr.Zero); // WM_CONTEXTMENU
            rtf.WindowTarget.OnMessage(ref rightClick);
            rtf.ContextMenuStrip.Items[item].PerformClick();
            Assert.Equal(expected, ac.Text);
            Assert.Equal(expected, changed);
        }

        [Fact]
        public void TextDataCollapsesSpaceRunsAndTrailingMarks()
        {
            // Runs of spaces become one space, and the trailing "." and ":" are removed.
            Assert.Equal("Свойства сплавов железа", Correct.TextData("Свойства   сплавов    железа.:"));
        }

        [Fact]
        public void EditorCorrectsOnOpeningAndJoinsAuthorsWithSeparator()
        {
            Wise.out_elt el = new Wise.out_elt();
            el.Author.Text = "Иванов И.И.; Петрое П.П.";
            el.Header.Text = "Свойства   сплавов.";
            el.Page.Text = "5";
            PDFEditForm form = new PDFEditForm("none.pdf", "none.pdf");
            form.bAutoCorrector = true;
            form.STD_AUTHOR_SEP = "; ";
            form.LANG_DEFAULT = "рус.";
            form.retWiseContents = new List<Wise.out_elt> { el };
            string shown = null;
            Ui.Answer(() => Assert.Equal(DialogResult.OK, form.ShowDialog()), "Сохранить",
                f => shown = Ui.Find<DataGridView>(f, "grid").Rows[0].Cells[0].Value + "|" + Ui.Find<AuthorControl>(f, "authorControl").Text);

            // The grid joins the authors with " \ " and the author control with "\", both with a
            // space added after each initial.
            Assert.Equal(@"Иванов И. И. \ Петров П. П.|Иванов И. И.\Петров П. П.", shown);
            Wise.out_elt row = form.retWiseContents.Single();
            // On save the authors are joined again with STD_AUTHOR_SEP. The header loses its
            // trailing period, the unset language takes LANG_DEFAULT, and the super header stays
            // empty.
            Assert.Equal(new[] { "Иванов И. И.; Петров П. П.", "Свойства сплавов", "5", "рус.", "" },
                new[] { row.Author.Text, row.Header.Text, row.Page.Text, row.Lang, row.SuperHeader.Text });
        }
    }
}
