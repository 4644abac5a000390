/*
 * These tests cover the sound pool. Only 8-bit mono WAVs are accepted, and moving or removing a
 * sound updates the sound parameters of model 20. A move that would break the model's rule is
 * undone and its text returned. The sounds page sets flags, shows refused moves and asks before
 * removing a sound that is in use.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using NorsaTix.Control;
using NorsaTix.Modell;
using Xunit;

namespace NorsaTix.Tests
{
    public class SoundTests
    {
        [Fact]
        public void AddsEightBitMonoAndRefusesSixteenBit()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            List<string> boxes = TestEnv.Boxes(delegate
            {
                cfg.sndPool.add(TestEnv.Wav("Motor.wav"));
                cfg.sndPool.add(TestEnv.Wav("Klang16Bit.wav"));
            });
            // The 8-bit file is added, and the 16-bit one is refused with a single box naming the
            // bit depth.
            Assert.Equal(1, cfg.sndPool.Count());
            Assert.Equal(TestEnv.Wav("Motor.wav"), cfg.sndPool.get(0).OrgName);
            Assert.Single(boxes);
            Assert.Contains("16 Bit", boxes[0]);
        }

        /// <summary>
        /// Model 20 wants its start sound (parameter 0) before its running sound (parameter 1).
        /// </summary>
        static FsmInstance soundInstance(ALSAVEX_Config cfg, byte start, byte run)
        {
            LogChannel ch = cfg.logChnCfg.logChnList[0];
            ch.FsmInst = cfg.fsmInstDir.getNew(cfg.fsmDir.get(20));
            ch.FsmInst.getParamInst(0).Value = start;
            ch.FsmInst.getParamInst(1).Value = run;
            return ch.FsmInst;
        }

        [Fact]
        public void SoundParameterFollowsAMoveAndAMoveAgainstTheModelIsUndone()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            cfg.sndPool.add(TestEnv.Wav("Motor.wav"));
            cfg.sndPool.add(TestEnv.Wav("Hupe.wav"));
            cfg.sndPool.add(TestEnv.Wav("Hupe.wav"));
            SndItem motor = cfg.sndPool.get(0);
            SndItem hupe = cfg.sndPool.get(1);
            // Start sound Motor at 0, running sound the second Hupe at 2.
            FsmInstance fi = soundInstance(cfg, 0, 2);

            // Moving Hupe up puts Motor at 1; the start parameter follows it to 1, and the running
            // sound stays at 2.
            Assert.Equal("", cfg.sndPool.moveUp(hupe));
            Assert.Equal(1, fi.getParamInst(0).Value);
            Assert.Equal(2, fi.getParamInst(1).Value);

            // Setting the running sound to 0 before the start sound gives start 1 and run 0, which
            // proof reports.
            fi.getParamInst(1).Value = 0;
            fi.getParamInst(0).Value = 1;
            Assert.NotEqual("", fi.proof());
            fi.getParamInst(1).Value = 2;
            // Moving Motor down would make start 2 and run 1, breaking the rule. The move is
            // refused with the model's text, and Motor and the parameter stay at 1.
            string msg = cfg.sndPool.moveDown(motor);
            Assert.Contains("Der Startklang muss vor dem Laufklang liegen.", msg);
            Assert.Equal(1, motor.getID());
            Assert.Equal(1, fi.getParamInst(0).Value);
        }

        [Fact]
        public void RemovingAReferencedSoundLeavesTheParameterUnset()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            cfg.sndPool.add(TestEnv.Wav("Motor.wav"));
            cfg.sndPool.add(TestEnv.Wav("Hupe.wav"));
            SndItem motor = cfg.sndPool.get(0);
            FsmInstance fi = soundInstance(cfg, 0, 1);
            Assert.True(fi.isConfiguerd());
            Assert.True(cfg.hasReferenceTo(motor));

            cfg.sndPool.remove(motor);

            // The parameter that pointed at the removed sound becomes 255 (unset), and the running
            // sound shifts from 1 to 0.
            Assert.Equal(255, fi.getParamInst(0).Value);
            Assert.Equal(0, fi.getParamInst(1).Value);
            Assert.False(fi.isConfiguerd());
            CheckMsg m = cfg.checkConfig().Find(c => c.msg.Contains("nicht alle Parameter gesetzt"));
            // The unset-parameter finding points at page 5.
            Assert.Equal(5, m.DlgID);
        }

        [Fact]
        public void SoundsPageSetsFlagsShowsARefusedMoveAndAsksBeforeRemoving()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            cfg.sndPool.add(TestEnv.Wav("Motor.wav"));
            cfg.sndPool.add(TestEnv.Wav("Hupe.wav"));
            soundInstance(cfg, 0, 1);
            using (DlgMain dlg = new DlgMain(cfg))
            {
                dlg.Show();
                dlg.displayDlg(3);
                ListBox lb = TestEnv.Find<ListBox>(dlg, "lbSnd");
                lb.SelectedIndex = 1;
                TestEnv.Find<CheckBox>(dlg, "cbTrackable").Checked = true;
                Assert.True(cfg.sndPool.get(1).Trackable);
                // Setting the checkbox changes the pool item at once, and the list entry shows the
                // flag in its suffix.
                Assert.EndsWith("[----T-]", (string)lb.Items[1]);

                // Up on index 1 would put Hupe before Motor, breaking the start-before-run rule,
                // so the model's text appears. Removing the selected sound, which is in use,
                // raises a box mentioning use, and both sounds stay in the pool.
                List<string> boxes = TestEnv.Boxes(TestEnv.Find<Button>(dlg, "btnUp").PerformClick);
                Assert.Contains("Der Startklang muss vor dem Laufklang liegen.", boxes[0]);
                boxes = TestEnv.Boxes(TestEnv.Find<Button>(dlg, "btnRemove").PerformClick);
                Assert.Contains("verwendet", boxes[0]);
                Assert.Equal(2, cfg.sndPool.Count());
            }
        }
    }
}
