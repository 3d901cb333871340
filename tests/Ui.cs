using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PDFGrab.Tests
{
    /// <summary>
    /// Runs code that opens modal windows and answers them from a timer: the editor (after
    /// onEditor looks at it) and the template choice get the named button, message boxes close.
    /// </summary>
    public static class Ui
    {
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).First();
        }

        public static void Answer(Action action, string editorButton, Action<Form> onEditor = null)
        {
            HashSet<Form> answered = new HashSet<Form>();
            using (Timer timer = new Timer { Interval = 200 })
            {
                // Clicks are posted, so that a window the click opens is answered by later ticks.
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (!f.Visible || f is MessageForm || f is Main || !answered.Add(f))
                            continue;
                        if (f is PDFEdit.PDFEditForm)
                        {
                            onEditor?.Invoke(f);
                            Button b = f.Controls.Find("pnlButtons", true).First().Controls.Cast<Button>().First(c => c.Text == editorButton);
                            f.BeginInvoke((Action)b.PerformClick);
                        }
                        else if (f is TemplSelect)
                            f.BeginInvoke((Action)Find<Button>(f, "btnOK").PerformClick);
                        else
                            f.Close();
                    }
                };
                timer.Start();
                action();
            }
        }
    }
}
