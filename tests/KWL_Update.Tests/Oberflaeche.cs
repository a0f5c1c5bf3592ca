namespace KWL_Update.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;

    // KWL Update's window, driven like a user: the visible panel's buttons are clicked; error
    // messages are read and closed with their OK button. All windows share one UI thread for the
    // whole run (Mono's WinForms posts the background workers' completions to the first UI thread).
    internal sealed class Oberflaeche : IDisposable
    {
        private static readonly Control UiThread = StarteUiThread();

        private readonly Form1 _form;

        public readonly List<string> Meldungen = new List<string>();

        public Oberflaeche()
        {
            _form = (Form1)UiThread.Invoke(new Func<Form1>(() =>
            {
                var form = new Form1();
                form.Show();
                return form;
            }));
        }

        private static Control StarteUiThread()
        {
            Control steuerung = null;
            var bereit = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                steuerung = new Control();
                steuerung.CreateControl();
                bereit.Set();
                Application.Run();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            bereit.WaitOne();
            return steuerung;
        }

        // waits until a panel of type T is shown, closing error messages on the way
        public T Warte<T>(int sekunden = 60, Func<T, bool> passt = null) where T : Control
        {
            DateTime ende = DateTime.Now.AddSeconds(sekunden);
            while (DateTime.Now < ende)
            {
                T panel = (T)_form.Invoke(new Func<T>(() =>
                {
                    SchliesseMeldungen();
                    return Alle(_form).OfType<T>().FirstOrDefault(c => c.Visible && (passt == null || passt(c)));
                }));
                if (panel != null)
                {
                    return panel;
                }
                Thread.Sleep(200);
            }
            throw new TimeoutException(typeof(T).Name + " not shown; messages: " + string.Join(" / ", Meldungen));
        }

        // the panel's texts: its labels and text boxes
        public string Text(Control panel)
        {
            return (string)_form.Invoke(new Func<string>(() =>
                string.Join("\n", Alle(panel).Where(c => c is Label || c is TextBox).Select(c => c.Text))));
        }

        public void Eingabe(Control panel, string text)
        {
            _form.Invoke(new Action(() => Alle(panel).OfType<TextBox>().Single().Text = text));
        }

        // the click runs on the UI thread without waiting: it may open a modal message
        public void Klicke(Control panel, string knopf)
        {
            _form.BeginInvoke(new Action(() => Alle(panel).OfType<Button>().Single(b => b.Text == knopf).PerformClick()));
        }

        private void SchliesseMeldungen()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                var meldung = Alle(f).OfType<KWL_Update.MessageBox.MessageError>().FirstOrDefault();
                if (meldung != null)
                {
                    Meldungen.Add(string.Join(": ", Alle(meldung).OfType<Label>().Select(l => l.Text)));
                    Alle(meldung).OfType<Button>().Single().PerformClick();
                }
            }
        }

        private static IEnumerable<Control> Alle(Control wurzel)
        {
            foreach (Control c in wurzel.Controls)
            {
                yield return c;
                foreach (Control k in Alle(c))
                {
                    yield return k;
                }
            }
        }

        public void Dispose()
        {
            _form.Invoke(new Action(() => _form.Close()));
        }
    }
}
