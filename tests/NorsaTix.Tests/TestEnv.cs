using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using NorsaTix.Modell;
using NorsaTix.Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorsaTix.Tests
{
    /// <summary>
    /// The generator's sample files, a configuration that uses them, and the message boxes that
    /// the program shows on the way.
    /// </summary>
    static class TestEnv
    {
        public static readonly string Dir = makeDir();
        public static string FsmFile { get { return Path.Combine(Dir, "Resource", ResourceGen.FSM_FILE); } }
        public static string SndFile { get { return Path.Combine(Dir, "Resource", ResourceGen.SND_FILE); } }

        static string makeDir()
        {
            string d = Path.Combine(Path.GetTempPath(), "NorsaTixTests_" + Guid.NewGuid().ToString("N"));
            ResourceGen.write(d);
            return d;
        }

        public static string Wav(string name)
        {
            return Path.Combine(Dir, "Klaenge", name);
        }

        public static string NewFolder()
        {
            string d = Path.Combine(Dir, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }

        /// <summary>
        /// The paths that an earlier run may have saved are replaced by the sample files.
        /// </summary>
        public static ALSAVEX_Config NewConfig()
        {
            NorsaTix.Properties.Settings s = new NorsaTix.Properties.Settings();
            s.FSMpath = FsmFile;
            s.SNDpath = SndFile;
            s.Save();
            return new ALSAVEX_Config();
        }

        /// <summary>
        /// Runs a and closes every modal form that opens meanwhile; returns their texts.
        /// </summary>
        public static List<string> Boxes(Action a)
        {
            List<string> texts = new List<string>();
            using (Timer t = new Timer())
            {
                t.Interval = 30;
                t.Tick += delegate
                {
                    List<Form> forms = new List<Form>();
                    foreach (Form f in Application.OpenForms)
                        forms.Add(f);
                    foreach (Form f in forms)
                    {
                        if (f.Modal)
                        {
                            texts.Add(boxText(f));
                            f.Close();
                        }
                    }
                };
                t.Start();
                a();
                t.Stop();
            }
            return texts;
        }

        static string boxText(Form f)
        {
            System.Reflection.FieldInfo fi = f.GetType().GetField("msgbox_text",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            return fi != null ? (string)fi.GetValue(f) : f.Text;
        }

        public static T Find<T>(System.Windows.Forms.Control parent, string name) where T : System.Windows.Forms.Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Raises a protected event method such as OnMouseDown, as a user's action would.
        /// </summary>
        public static void Raise(System.Windows.Forms.Control c, string method, EventArgs e)
        {
            c.GetType().GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                null, new Type[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }
    }
}
