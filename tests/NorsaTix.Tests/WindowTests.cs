/*
 * Drives the main window the way a user would. Each test takes a fresh configuration from TestEnv,
 * opens DlgMain on it, then clicks buttons, changes controls or jumps to a page with displayDlg.
 * It then checks which page is visible, the button states and the configuration model behind the
 * window. Controls are looked up by their designer names, so renaming one breaks these tests.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using NorsaTix.Control;
using NorsaTix.Modell;
using Xunit;

namespace NorsaTix.Tests
{
    /// <summary>
    /// The main window with its pages, as Program starts it.
    /// </summary>
    public class WindowTests
    {
        /// <summary>
        /// Show is needed because a child control reports Visible as false while its form is
        /// hidden, which would make every shown check fail.
        /// </summary>
        static DlgMain open(ALSAVEX_Config cfg)
        {
            DlgMain dlg = new DlgMain(cfg);
            dlg.Show();
            return dlg;
        }

        static void click(Form f, string button)
        {
            TestEnv.Find<Button>(f, button).PerformClick();
        }

        static bool shown(Form f, string page)
        {
            return TestEnv.Find<UserControl>(f, page).Visible;
        }

        [Fact]
        public void NextAndBackWalkThePagesAndEachPageSetsTheButtons()
        {
            using (DlgMain dlg = open(TestEnv.NewConfig()))
            {
                Assert.True(shown(dlg, "UC_Welcome"));
                Assert.False(TestEnv.Find<Button>(dlg, "btnPrev").Enabled);
                Assert.Equal("2 Bedienmodelle gefunden", TestEnv.Find<Label>(dlg, "labFsmCount").Text);

                // Starting from the welcome page, five Next clicks reach UC_LogChannel, the same
                // page that displayDlg(5) opens in the tests below.
                for (int i = 0; i < 5; i++)
                    click(dlg, "btnNext");
                Assert.True(shown(dlg, "UC_LogChannel"));
                Assert.False(shown(dlg, "UC_Welcome"));
                Assert.False(TestEnv.Find<Button>(dlg, "btnExit").Enabled);

                click(dlg, "btnNext");
                Assert.True(shown(dlg, "UC_Check"));
                Assert.False(TestEnv.Find<Button>(dlg, "btnNext").Enabled);
                // On the last page Next is disabled and the exit button turns into the write
                // action; going back one page restores Beenden.
                Assert.Equal("Schreiben", TestEnv.Find<Button>(dlg, "btnExit").Text);

                click(dlg, "btnPrev");
                Assert.True(shown(dlg, "UC_LogChannel"));
                Assert.Equal("Beenden", TestEnv.Find<Button>(dlg, "btnExit").Text);
            }
        }

        [Fact]
        public void CheckMessageLeadsToItsPage()
        {
            using (DlgMain dlg = open(TestEnv.NewConfig()))
            {
                // A fresh configuration has no target folder, so this message is expected in the
                // list. If it were missing, folder would stay null and the page assertion would
                // fail.
                dlg.displayDlg(6);
                ListBox lb = TestEnv.Find<ListBox>(dlg, "lbMsg");
                CheckMsg folder = null;
                foreach (CheckMsg m in lb.Items)
                    if (m.msg == "Kein Zielverzeichnis angegeben")
                        folder = m;
                lb.SelectedItem = folder;
                // ListBox offers no public way to fake a double-click, so the protected handler is
                // invoked through reflection.
                TestEnv.Raise(lb, "OnDoubleClick", System.EventArgs.Empty);
                Assert.True(shown(dlg, "UC_TargetFolder"));
            }
        }

        [Fact]
        public void InputTypeRebuildsTheLogicalChannels()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            using (DlgMain dlg = open(cfg))
            {
                dlg.displayDlg(4);
                // Setting SelectedIndex runs the change handler at once. The model changes to
                // min-sync mode, and the list grows to 9 channels, ending with multiswitched
                // channel 8 on plug 2 (channel[1]).
                TestEnv.Find<ComboBox>(dlg, "cbTyp1").SelectedIndex = PhyChannel.CHANNEL_TYP_MS_FUTABA;
                Assert.Equal((uint)PhyChannel.CHANNEL_MODE_MIN_SYNC, cfg.phyChnCfg.channel[1].PhyChnMode);
                List<LogChannel> l = cfg.logChnCfg.logChnList;
                Assert.Equal(9, l.Count);
                Assert.True(l[8].isMultiswitched && l[8].Plug == 2 && l[8].LogChn == 8);

                // Removing input 0 leaves 8 channels, and the first of them now comes from plug 2.
                TestEnv.Find<ComboBox>(dlg, "cbTyp0").SelectedIndex = PhyChannel.CHANNEL_TYP_NONE;
                Assert.Equal(8, l.Count);
                Assert.Equal((uint)2, l[0].Plug);

                dlg.displayDlg(5);
                Assert.Equal(8, TestEnv.Find<ListView>(dlg, "lvLogChn").Items.Count);
            }
        }

        [Fact]
        public void OnlyOneChannelDrivesARole()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            using (DlgMain dlg = open(cfg))
            {
                dlg.displayDlg(5);
                ListView lv = TestEnv.Find<ListView>(dlg, "lvLogChn");
                CheckBox speed = TestEnv.Find<CheckBox>(dlg, "cbSpeed");
                lv.Items[0].Selected = true;
                speed.Checked = true;
                // Checking speed for the second item moves the role there and clears it from the
                // first.
                lv.Items[1].Selected = true;
                speed.Checked = true;
                Assert.False(cfg.logChnCfg.logChnList[0].ForSpeed);
                Assert.True(cfg.logChnCfg.logChnList[1].ForSpeed);
                Assert.Equal("X", lv.Items[1].SubItems[3].Text);
            }
        }

        [Fact]
        public void TimerTwoStaysAboveTimerOne()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            // Setting timer1 to 50 pulls timer2 up to 60, while a later timer2 of 55, still above
            // 50, is kept as given.
            cfg.phyChnCfg.timer1 = 50;
            Assert.Equal(60, cfg.phyChnCfg.timer2);
            cfg.phyChnCfg.timer2 = 55;
            Assert.Equal(55, cfg.phyChnCfg.timer2);
        }
    }
}
