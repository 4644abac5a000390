/*
 * These tests drive the dialogs behind the logical-channel page through their controls. They cover
 * model choice filtered by property checkboxes, parameter entry with constraint checks, sound
 * parameters picked from the pool, the expert dialog's curve buttons, and editing curve points
 * with the mouse. Two helpers support them: one collects a form's direct child controls of a type,
 * and one reads the private listener list of the configuration by reflection. The curve test uses
 * that list to check that the mapping dialog unregisters when disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NorsaTix.Modell;
using NorsaTix.View;
using Xunit;

namespace NorsaTix.Tests
{
    /// <summary>
    /// The dialogs that the logical-channel page opens.
    /// </summary>
    public class DialogTests
    {
        /// <summary>
        /// Only the form's direct children are searched, in the order of its Controls collection,
        /// so nested controls are not found.
        /// </summary>
        static List<T> inputs<T>(Form f) where T : System.Windows.Forms.Control
        {
            List<T> l = new List<T>();
            foreach (System.Windows.Forms.Control c in f.Controls)
                if (c is T)
                    l.Add((T)c);
            return l;
        }

        [Fact]
        public void ChooserFiltersByPropertiesAndSetsTheModel()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            LogChannel ch = cfg.logChnCfg.logChnList[0];
            using (DlgSelectFSM dlg = new DlgSelectFSM(cfg, ch))
            {
                dlg.Show();
                CheckedListBox props = TestEnv.Find<CheckedListBox>(dlg, "clbProps");
                ListBox models = TestEnv.Find<ListBox>(dlg, "lbFsm");
                // Index 0 is an entry meaning no model; the two models follow it.
                Assert.Equal(3, models.Items.Count);
                // Only model 20 has property 2, so two entries remain. Adding property 1, which no
                // model has together with property 2, leaves only the no-model entry. Dropping
                // property 2 leaves model 10 at index 1.
                props.SetItemChecked(2, true);
                Assert.Equal(2, models.Items.Count);
                props.SetItemChecked(1, true);
                Assert.Single(models.Items);
                props.SetItemChecked(2, false);
                models.SelectedIndex = 1;
                Assert.Equal("10 - Motor mit Anlauf", TestEnv.Find<Label>(dlg, "labName").Text);
                TestEnv.Find<Button>(dlg, "btnOk").PerformClick();
            }
            Assert.Equal(10, ch.FSM_ID);

            using (DlgSelectFSM dlg = new DlgSelectFSM(cfg, ch))
            {
                dlg.Show();
                // On reopening, the channel's current model is preselected. Picking index 0 then
                // removes the model and its instance from fsmInstDir.
                Assert.Equal(1, TestEnv.Find<ListBox>(dlg, "lbFsm").SelectedIndex);
                TestEnv.Find<ListBox>(dlg, "lbFsm").SelectedIndex = 0;
                TestEnv.Find<Button>(dlg, "btnOk").PerformClick();
            }
            Assert.Null(ch.FsmInst);
            Assert.Equal(0, cfg.fsmInstDir.Count());
        }

        [Fact]
        public void ParameterAgainstTheConstraintIsRefusedAndTheDialogStays()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            LogChannel ch = cfg.logChnCfg.logChnList[0];
            ch.FsmInst = cfg.fsmInstDir.getNew(cfg.fsmDir.get(10));
            using (DlgFsmParams dlg = new DlgFsmParams(cfg, null, ch.FsmInst))
            {
                dlg.Show();
                NumericUpDown nud = inputs<NumericUpDown>(dlg)[0];
                Assert.Equal(5, nud.Value);
                // 60 breaks model 10's limit of 50. OK then shows the constraint text and keeps
                // the dialog open, while 20 is accepted with DialogResult.OK.
                nud.Value = 60;
                List<string> boxes = TestEnv.Boxes(TestEnv.Find<Button>(dlg, "btnOk").PerformClick);
                Assert.Equal(new List<string> { "Die Anlaufzeit darf höchstens 50 betragen." }, boxes);
                Assert.True(dlg.Visible);

                nud.Value = 20;
                TestEnv.Find<Button>(dlg, "btnOk").PerformClick();
                Assert.Equal(DialogResult.OK, dlg.DialogResult);
            }
            Assert.Equal(20, ch.FsmInst.getParamInst(0).Value);
        }

        [Fact]
        public void SoundParametersAreChosenFromThePool()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            cfg.sndPool.add(TestEnv.Wav("Motor.wav"));
            cfg.sndPool.add(TestEnv.Wav("Hupe.wav"));
            LogChannel ch = cfg.logChnCfg.logChnList[0];
            ch.FsmInst = cfg.fsmInstDir.getNew(cfg.fsmDir.get(20));
            using (DlgFsmParams dlg = new DlgFsmParams(cfg, null, ch.FsmInst))
            {
                dlg.Show();
                List<ComboBox> cbs = inputs<ComboBox>(dlg);
                // Combo index 0 stands for an unset sound and is preselected. Combo index n stores
                // pool index n-1, so selections 1 and 2 give values 0 and 1.
                Assert.Equal(0, cbs[0].SelectedIndex);
                cbs[0].SelectedIndex = 1;
                cbs[1].SelectedIndex = 2;
                TestEnv.Find<Button>(dlg, "btnOk").PerformClick();
            }
            Assert.Equal(0, ch.FsmInst.getParamInst(0).Value);
            Assert.Equal(1, ch.FsmInst.getParamInst(1).Value);
            Assert.True(ch.isConfigured());
        }

        [Fact]
        public void ExpertOpensOnlyTheCurvesInUse()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            cfg.logChnCfg.logChnList[1].ForTrack = true;
            using (DlgLogChnExpert dlg = new DlgLogChnExpert(cfg))
            {
                List<Button> curves = inputs<Button>(dlg).FindAll(x => x.Tag is Mapper);
                // With only tracking in use, just the third of the four curve buttons is enabled.
                // The buttons are identified by a Mapper in their Tag.
                Assert.Equal(new bool[] { false, false, true, false }, curves.ConvertAll(x => x.Enabled).ToArray());
            }
        }

        /// <summary>
        /// Calls the control's protected mouse handler by name, as if a real mouse event had
        /// arrived.
        /// </summary>
        static void mouse(UserControl g, string what, MouseButtons b, int x, int y)
        {
            TestEnv.Raise(g, what, new MouseEventArgs(b, 1, x, y, 0));
        }

        [Fact]
        public void CurvePointsAreAddedDraggedAndRemoved()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            cfg.logChnCfg.logChnList[0].ForSpeed = true;
            Mapper m = cfg.maps.mapper[Maps.SPEED];
            // Counted before the dialog opens, so the count after Dispose shows whether the dialog
            // removed its listener again.
            int listeners = listenerCount(cfg);
            DlgMapping dlg = new DlgMapping(cfg, m);
            dlg.Show();
            UserControl g = TestEnv.Find<UserControl>(dlg, "UC_MappingGraph");
            int w = g.Width, h = g.Height;

            // A click on an empty spot adds a point near X 75. A press at w/2 adds a point that
            // the move then drags to w/4. Screen height h/4 gives a larger Y than h/2, and the
            // points stay ordered by X.
            mouse(g, "OnMouseDown", MouseButtons.Left, w * 3 / 4, h / 2);
            mouse(g, "OnMouseUp", MouseButtons.Left, w * 3 / 4, h / 2);
            mouse(g, "OnMouseDown", MouseButtons.Left, w / 2, h / 4);
            mouse(g, "OnMouseMove", MouseButtons.Left, w / 4, h / 4);
            mouse(g, "OnMouseUp", MouseButtons.Left, w / 4, h / 4);
            Assert.Equal(2, m.pts.Count);
            Assert.InRange(m.pts[0].X, 20, 30);
            Assert.InRange(m.pts[1].X, 70, 80);
            Assert.True(m.pts[0].Y > m.pts[1].Y);

            Point p = m.pts[1];
            // A right click on a point removes it.
            mouse(g, "OnMouseDown", MouseButtons.Right, w * 3 / 4, h / 2);
            Assert.DoesNotContain(p, m.pts);
            Assert.Single(m.pts);

            dlg.Close();
            dlg.Dispose();
            Assert.Equal(listeners, listenerCount(cfg));
        }

        static int listenerCount(ALSAVEX_Config cfg)
        {
            return ((List<ModellListener>)typeof(ALSAVEX_Config).GetField("listener",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cfg)).Count;
        }

        [Fact]
        public void CurveRefusesAPointOnAnotherAndAnEleventh()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            Mapper m = cfg.maps.mapper[Maps.VOLUMEN1];
            // A point 3 units off an existing one on both axes is refused. The first point plus
            // nine more make ten, and an eleventh is refused.
            Assert.True(m.add(new Point(50, 50)));
            Assert.False(m.add(new Point(53, 47)));
            for (int i = 1; i < 10; i++)
                Assert.True(m.add(new Point(i * 10 - 5, i)));
            Assert.False(m.add(new Point(99, 99)));
            Assert.Equal(10, m.pts.Count);
        }
    }
}
