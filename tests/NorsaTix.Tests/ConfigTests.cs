/*
 * These tests write a configuration into a fresh folder and read it back. One path goes through
 * the main dialog: the exit button on page 6 writes, and the load button on page 2 reads. The
 * other calls cfg.write and cfg.load directly. The reloaded configuration is then compared field
 * by field. Further tests check a missing target folder and a configuration that needs far more
 * memory than is installed.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NorsaTix.Control;
using NorsaTix.Modell;
using NorsaTix.View;
using Xunit;

namespace NorsaTix.Tests
{
    /// <summary>
    /// Writing the configuration into the target folder and loading it back.
    /// </summary>
    public class ConfigTests
    {
        /// <summary>
        /// Builds the path of a file in the user-sound folder below the target folder.
        /// </summary>
        static string user(string folder, string name)
        {
            return Path.Combine(folder, "VE_SERVO", "USER", name);
        }

        [Fact]
        public void WrittenConfigurationLoadsBack()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            string folder = TestEnv.NewFolder();
            cfg.Folder = folder;
            // An empty folder cannot be loaded; after the write the same call must return true.
            Assert.False(cfg.canLoad());
            cfg.sndPool.add(TestEnv.Wav("Motor.wav"));
            cfg.sndPool.add(TestEnv.Wav("Hupe.wav"));
            // The two sounds get different flags, so the reload can show that each flag came back
            // with its own sound rather than being swapped.
            cfg.sndPool.get(0).Speedable = true;
            cfg.sndPool.get(1).Loopable = true;
            cfg.sndPool.defaultVolume = 70;
            // Switching physical channel 1 to this multi-switch type and calling updateLogChannel
            // rebuilds the logical channels. The reload expects 9 of them, with channel 3
            // multi-switched.
            cfg.phyChnCfg.channel[1].PhyChnTyp = PhyChannel.CHANNEL_TYP_MS_GRAUPNER;
            cfg.updateLogChannel(1);
            LogChannel motor = cfg.logChnCfg.logChnList[3];
            motor.ForSpeed = true;
            motor.numPos = 5;
            motor.FsmInst = cfg.fsmInstDir.getNew(cfg.fsmDir.get(10));
            // Model 10 allows at most 50 for parameter 0, so 20 keeps the configuration plausible.
            motor.FsmInst.getParamInst(0).Value = 20;
            LogChannel sw = cfg.logChnCfg.logChnList[0];
            sw.FsmInst = cfg.fsmInstDir.getNew(cfg.fsmDir.get(20));
            // Model 20's parameters are pool indices: start sound 0 and running sound 1. This
            // satisfies its rule that the start sound lies before the running sound.
            sw.FsmInst.getParamInst(0).Value = 0;
            sw.FsmInst.getParamInst(1).Value = 1;
            cfg.maps.mapper[Maps.SPEED].add(new Point(10, 100));
            cfg.maps.mapper[Maps.SPEED].add(new Point(90, 400));
            // The setup must have no findings before writing, so a failure further on points at
            // writing or loading, not at the setup.
            Assert.Equal("Alle Angaben sind plausibel", cfg.checkConfig()[0].msg);

            using (DlgMain dlg = new DlgMain(cfg))
            {
                dlg.Show();
                // Clicking the exit button on page 6 writes the configuration. A progress bar at
                // its maximum shows the write ran to the end.
                dlg.displayDlg(6);
                TestEnv.Find<Button>(dlg, "btnExit").PerformClick();
                ProgressBar pb = TestEnv.Find<ProgressBar>(dlg, "pbProgress");
                Assert.Equal(pb.Maximum, pb.Value);
            }
            // Model files are named by model ID and system sounds by ID. User sounds are named by
            // pool position, so USER0001 must hold the bytes of the second pool sound unchanged.
            Assert.StartsWith("ADR     = 50", File.ReadAllText(Path.Combine(folder, "VECONFIG.INI")));
            Assert.True(File.Exists(Path.Combine(folder, "VE_SERVO", "SYS", "FSM00010.BIN")));
            Assert.True(File.Exists(Path.Combine(folder, "VE_SERVO", "SYS", "FSM00020.BIN")));
            Assert.True(File.Exists(Path.Combine(folder, "VE_SERVO", "SYS", "SYS00002.WAV")));
            Assert.Equal(File.ReadAllBytes(TestEnv.Wav("Hupe.wav")), File.ReadAllBytes(user(folder, "USER0001.WAV")));
            Assert.True(cfg.canLoad());

            ALSAVEX_Config cfg2 = TestEnv.NewConfig();
            using (DlgMain dlg = new DlgMain(cfg2))
            {
                dlg.Show();
                dlg.displayDlg(2);
                Button load = TestEnv.Find<Button>(dlg, "btnLoad");
                // The load button is off while the folder box is empty and turns on once the box
                // names the written folder.
                Assert.False(load.Enabled);
                TestEnv.Find<TextBox>(dlg, "tbFolder").Text = folder;
                Assert.True(load.Enabled);
                // Every user file is held open for reading with read sharing, so the load must
                // still succeed while another reader keeps them open. The handles are closed right
                // after the click.
                List<FileStream> held = new List<FileStream>();
                foreach (string f in Directory.GetFiles(Path.Combine(folder, "VE_SERVO", "USER")))
                    held.Add(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.Read));
                List<string> boxes = TestEnv.Boxes(load.PerformClick);
                held.ForEach(h => h.Close());
                // The load must raise exactly one box, the notice that existing data was loaded.
                Assert.Equal(new List<string> { "Vorhandene Daten geladen" }, boxes);
            }

            Assert.Equal(2, cfg2.sndPool.Count());
            Assert.Equal(TestEnv.Wav("Hupe.wav"), cfg2.sndPool.get(1).OrgName);
            Assert.True(cfg2.sndPool.get(0).Speedable && !cfg2.sndPool.get(0).Loopable);
            Assert.True(cfg2.sndPool.get(1).Loopable && !cfg2.sndPool.get(1).Speedable);
            Assert.Equal(70, cfg2.sndPool.defaultVolume);
            Assert.Equal((uint)PhyChannel.CHANNEL_TYP_MS_GRAUPNER, cfg2.phyChnCfg.channel[1].PhyChnTyp);
            Assert.Equal(9, cfg2.logChnCfg.logChnList.Count);
            LogChannel motor2 = cfg2.logChnCfg.logChnList[3];
            Assert.True(motor2.ForSpeed && motor2.isMultiswitched);
            Assert.Equal(5, motor2.numPos);
            Assert.Equal(10, motor2.FSM_ID);
            Assert.Equal(20, motor2.FsmInst.getParamInst(0).Value);
            FsmInstance sw2 = cfg2.logChnCfg.logChnList[0].FsmInst;
            Assert.Equal(20, sw2.FsmID);
            // The sound parameter must point back at the reloaded pool entry, not merely hold the
            // number 1.
            Assert.True(sw2.hasReferenceTo(cfg2.sndPool.get(1)));
            Assert.Equal(1, sw2.getParamInst(1).Value);
            Assert.Equal(new List<Point> { new Point(10, 100), new Point(90, 400) }, cfg2.maps.mapper[Maps.SPEED].pts);

            // A sound that cannot be loaded is left out; the others keep their own names.
            File.Delete(user(folder, "USER0000.WAV"));
            // With USER0000.WAV deleted, the remaining sound moves up to index 0 but still carries
            // its original file name.
            ALSAVEX_Config cfg3 = TestEnv.NewConfig();
            cfg3.Folder = folder;
            TestEnv.Boxes(cfg3.load);
            Assert.Equal(TestEnv.Wav("Hupe.wav"), cfg3.sndPool.get(0).OrgName);
        }

        /// <summary>
        /// The files are named by position, so a moved sound is written from its working copy.
        /// </summary>
        [Fact]
        public void MovedSoundsAreWrittenUnderTheirNewNames()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            string folder = TestEnv.NewFolder();
            cfg.Folder = folder;
            cfg.sndPool.add(TestEnv.Wav("Motor.wav"));
            cfg.sndPool.add(TestEnv.Wav("Hupe.wav"));
            // Writes without showing any page of the dialog.
            cfg.write(new DlgMain(cfg));

            ALSAVEX_Config cfg2 = TestEnv.NewConfig();
            cfg2.Folder = folder;
            TestEnv.Boxes(cfg2.load);
            // An empty string from moveDown means the move was accepted.
            Assert.Equal("", cfg2.sndPool.moveDown(cfg2.sndPool.get(0)));
            cfg2.write(new DlgMain(cfg2));

            // After the move, USER0000 must hold Hupe's bytes and USER0001 Motor's. The first line
            // of SNDNAMES.TXT names Hupe, so the files follow the new pool order.
            Assert.Equal(File.ReadAllBytes(TestEnv.Wav("Hupe.wav")), File.ReadAllBytes(user(folder, "USER0000.WAV")));
            Assert.Equal(File.ReadAllBytes(TestEnv.Wav("Motor.wav")), File.ReadAllBytes(user(folder, "USER0001.WAV")));
            Assert.Equal("Hupe.wav", Path.GetFileName(File.ReadAllLines(user(folder, "SNDNAMES.TXT"))[0]));
        }

        [Fact]
        public void MissingFolderIsReportedAndNothingWritten()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            string folder = Path.Combine(TestEnv.NewFolder(), "fehlt");
            cfg.Folder = folder;
            // Writing into a folder that does not exist must report it in the first box and must
            // not create the folder.
            List<string> boxes = TestEnv.Boxes(delegate { cfg.write(new DlgMain(cfg)); });
            Assert.Contains("exisiterit nicht", boxes[0]);
            Assert.False(Directory.Exists(folder));
        }

        [Fact]
        public void BothMemoryBarsAreFullFarOverTheInstalledMemory()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            // Turning channels 0 and 1 into multi-switch channels, then giving every logical
            // channel 16 positions and model 10, drives the needed memory far up.
            for (uint n = 0; n < 2; n++)
            {
                cfg.phyChnCfg.channel[n].PhyChnTyp = PhyChannel.CHANNEL_TYP_MS_FUTABA;
                cfg.updateLogChannel(n);
            }
            foreach (LogChannel ch in cfg.logChnCfg.logChnList)
            {
                ch.numPos = 16;
                ch.FsmInst = cfg.fsmInstDir.getNew(cfg.fsmDir.get(10));
            }
            int need = cfg.memoryCalc.neededMemory;
            // This means more than 110 % of the installed memory; for example, with 1000
            // installed, need must exceed 1100.
            Assert.True(need * 10 > cfg.memoryCalc.installedMemory * 11);

            UC_UsedMemory mem = new UC_UsedMemory(cfg, new Panel());
            ProgressBar used = TestEnv.Find<ProgressBar>(mem, "pbUsedMemory");
            ProgressBar ovf = TestEnv.Find<ProgressBar>(mem, "pbOvfMem");
            Assert.Equal(used.Maximum, used.Value);
            Assert.Equal(ovf.Maximum, ovf.Value);
            // The label shows one decimal place with a comma. For need 1000: 1000*100/610 is 163,
            // and 1000*1000/610 is 1639, whose last digit is 9, giving "163,9%".
            Assert.Equal(need * 100 / 610 + "," + need * 1000 / 610 % 10 + "%", TestEnv.Find<Label>(mem, "lab_Perc").Text);
            Assert.Contains(cfg.checkConfig(), m => m.msg.StartsWith("Die Konfiguration benötigt mehr Speicherplatz"));
        }
    }
}
