// Test helpers: the add-in loaded into the host stand-in as the host loads it, documents written
// for a test and opened in a window, the message boxes a job shows, recorded and answered, and a French culture.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OblaLio.Api.V241;
using OblaLio.Api.V241.Examples;

namespace OblaLio.Tests
{
    static class TestHost
    {
        static Drawing_v25r1 addIn;

        /// <summary>The add-in connected and initialized once; every window closed.</summary>
        internal static Drawing_v25r1 Start()
        {
            if (addIn == null)
            {
                addIn = new Drawing_v25r1();
                addIn.Connect();
                addIn.Initialize();
            }
            foreach (Window window in Window.AllWindows)
                window.Close();
            return addIn;
        }

        /// <summary>Writes the document files in a new folder, loads the first and opens its main part.</summary>
        internal static Document Open(params string[] files)
        {
            Start();
            string folder = NewFolder();
            for (int i = 0; i < files.Length; i += 2)
                File.WriteAllText(Path.Combine(folder, files[i]), files[i + 1]);
            Document document = Document.Load(Path.Combine(folder, files[0]));
            Window.Create(document.MainPart, true);
            return document;
        }

        internal static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "oblalio-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    /// <summary>
    /// While alive, presses a button of each message box that opens (the next queued answer, else
    /// Yes or OK) and records its caption and text.
    /// </summary>
    sealed class Dialogs : IDisposable
    {
        readonly Timer timer = new Timer { Interval = 50 };
        readonly Queue<DialogResult> answers;
        internal readonly List<string> Shown = new List<string>();

        internal Dialogs(params DialogResult[] answers)
        {
            this.answers = new Queue<DialogResult>(answers);
            timer.Tick += delegate { Answer(); };
            timer.Start();
        }

        internal string All { get { return string.Join("\n---\n", Shown); } }

        void Answer()
        {
            foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
            {
                if (form.GetType().Name != "MessageBoxForm" || !form.Visible)
                    continue;
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Shown.Add(form.Text + "|" + text.GetValue(form));
                List<Button> buttons = form.Controls.OfType<Button>().ToList();
                DialogResult answer = answers.Count > 0 ? answers.Dequeue() : DialogResult.None;
                Button button = buttons.FirstOrDefault(b => b.Text == answer.ToString())
                    ?? buttons.FirstOrDefault(b => b.DialogResult == DialogResult.Yes || b.DialogResult == DialogResult.OK)
                    ?? buttons.First();
                button.PerformClick();
            }
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
        }
    }

    /// <summary>While alive, the installed and current cultures are French.</summary>
    sealed class French : IDisposable
    {
        static readonly FieldInfo installed = typeof(CultureInfo).GetField("default_current_culture", BindingFlags.Static | BindingFlags.NonPublic);
        readonly object oldInstalled = installed.GetValue(null);
        readonly CultureInfo oldCurrent = System.Threading.Thread.CurrentThread.CurrentCulture;

        internal French()
        {
            installed.SetValue(null, new CultureInfo("fr-FR"));
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
        }

        public void Dispose()
        {
            installed.SetValue(null, oldInstalled);
            System.Threading.Thread.CurrentThread.CurrentCulture = oldCurrent;
        }
    }
}
