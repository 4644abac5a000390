/*
 * These tests check how the operating-model file and the system-sound file are read, including a
 * file with one flipped bit. They also check that a chosen model file and a widened list column
 * survive a restart. For the restart, the program runs in a separate application domain with its
 * own configuration file. An Idle handler acts once the main window is up, and the observed path
 * and width are passed back through a MarshalByRefObject proxy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using NorsaTix.Control;
using NorsaTix.Modell;
using Xunit;

namespace NorsaTix.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void ReadsModelsPropertiesAndSystemSounds()
        {
            ALSAVEX_Config cfg = null;
            // Another program that reads the files lets others read them too, but not write.
            using (new FileStream(TestEnv.FsmFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (new FileStream(TestEnv.SndFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                Assert.Empty(TestEnv.Boxes(delegate { cfg = TestEnv.NewConfig(); }));
            // The property list comes from entry 0 in file order. The two models and the two
            // system sounds follow.
            Assert.Equal(new List<string> { "Mehrstufig", "Antrieb", "Schalter" }, cfg.fsmDir.propList);
            Assert.Equal(2, cfg.fsmDir.Count());
            Fsm motor = cfg.fsmDir.get(10);
            Assert.Equal("Motor mit Anlauf", motor.Name);
            Assert.Equal(3, motor.NumPos);
            Assert.Single(motor.paramSet.Params);
            Assert.Equal(48, motor.Picture.Width);
            Assert.Equal(2, cfg.sysSnds.Count());
        }

        [Fact]
        public void ChangedByteIsRefusedAndTheGoodPathStaysRemembered()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            byte[] data = File.ReadAllBytes(TestEnv.FsmFile);
            // Flipping the lowest bit of the middle byte breaks the checksum. The file is refused,
            // the model list is empty, and the saved FSMpath keeps the earlier good file.
            data[data.Length / 2] ^= 0x01;
            string bad = Path.Combine(TestEnv.NewFolder(), "ALSAVEX_FSM_bad");
            File.WriteAllBytes(bad, data);

            List<string> boxes = TestEnv.Boxes(delegate { cfg.fsmDir.SrcFile = bad; });

            Assert.Contains("Ungültige Datei", boxes);
            Assert.Equal(0, cfg.fsmDir.Count());
            Assert.Equal(TestEnv.FsmFile, new NorsaTix.Properties.Settings().FSMpath);
        }

        [Fact]
        public void ChosenFileAndColumnWidthComeBackAtTheNextStart()
        {
            string chosen = Path.Combine(TestEnv.NewFolder(), "Modelle");
            File.Copy(TestEnv.FsmFile, chosen);
            string first = Start.run(chosen);
            // The first run reports "path width". A second run that chooses nothing must report
            // the same, so both the path and the widened column were saved.
            Assert.StartsWith(chosen + " ", first);
            Assert.Equal(first, Start.run(null));
        }

        /// <summary>
        /// Starts the program in a domain of its own, so that NorsaTix.exe and its configuration
        /// file are used as at a start by the README command; once the window is up, it chooses a
        /// file on page 1 and widens a column on page 5, then closes the window.
        /// </summary>
        public class Start : MarshalByRefObject
        {
            string choose;
            string seen;

            /// <summary>
            /// prepare registers the Idle handler inside the new domain before ExecuteAssembly
            /// blocks until the window closes. seen is read back through the proxy, and the domain
            /// is unloaded even on failure.
            /// </summary>
            public static string run(string choose)
            {
                string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NorsaTix.exe");
                AppDomainSetup setup = new AppDomainSetup();
                setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
                setup.ConfigurationFile = exe + ".config";
                AppDomain d = AppDomain.CreateDomain("NorsaTix", null, setup);
                try
                {
                    Start s = (Start)d.CreateInstanceAndUnwrap(typeof(Start).Assembly.FullName, typeof(Start).FullName);
                    s.prepare(choose);
                    d.ExecuteAssembly(exe);
                    return s.seen;
                }
                finally
                {
                    AppDomain.Unload(d);
                }
            }

            public void prepare(string choose)
            {
                this.choose = choose;
                Application.Idle += onIdle;
            }

            void onIdle(object sender, EventArgs e)
            {
                // Unsubscribing first makes the handler run only once.
                Application.Idle -= onIdle;
                DlgMain dlg = (DlgMain)Application.OpenForms[0];
                ALSAVEX_Config cfg = (ALSAVEX_Config)typeof(DlgMain).GetField("cfg",
                    BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg);
                dlg.displayDlg(5);
                ListView lv = (ListView)dlg.Controls.Find("lvLogChn", true)[0];
                if (choose != null)
                {
                    cfg.fsmDir.SrcFile = choose;
                    // Only a run that chooses a file widens column 3, by one pixel; a run with
                    // null just reports what it sees.
                    lv.Columns[3].Width++;
                }
                seen = cfg.fsmDir.SrcFile + " " + lv.Columns[3].Width;
                dlg.Close();
            }
        }
    }
}
