/*
 * Edits the two physical input channels in cfg.phyChnCfg. Each channel has a combo box that picks
 * its type by index and a property grid bound to its channel object, and a third grid shows
 * phyChnCfg itself for the timers. A change of type or mode, from a combo box or a grid, sends the
 * channel index 0 or 1 to cfg.updateLogChannel. hasChanged writes the model back into the
 * controls, and the updating flag stops the combo boxes from feeding that write back into the
 * model.
 */
using System;
using System.Windows.Forms;
using NorsaTix.Modell;

namespace NorsaTix.View
{
    /// <summary>
    /// Page 4: the type and the values of both input channels, and the two timers.
    /// </summary>
    public class UC_PhyChannel : UC_Page
    {
        /// <summary> German names of the CHANNEL_TYP_ constants of PhyChannel, by value. </summary>
        static readonly string[] TYP_NAMES = {
            "Nicht angeschlossen",
            "Servo-Signal (Standard)",
            "Servo-Signal (benutzerdefiniert)",
            "Multi-Switch Futaba",
            "Multi-Switch Graupner",
            "Multi-Switch (benutzerdefiniert)" };

        /// <summary>
        /// True while hasChanged sets SelectedIndex, so that cbTyp_SelectedIndexChanged ignores the
        /// events this raises.
        /// </summary>
        bool updating;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbTyp0;
        private System.Windows.Forms.ComboBox cbTyp1;
        private System.Windows.Forms.PropertyGrid pgChn0;
        private System.Windows.Forms.PropertyGrid pgChn1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.PropertyGrid pgTimer;

        public UC_PhyChannel(ALSAVEX_Config cfg, System.Windows.Forms.Control parent, DlgCtrl mainDlg)
        {
            UC_ViewerInit(cfg, parent, mainDlg);
            InitializeComponent();
            afterInit();
        }

        /// <summary>
        /// Loading may replace the channel objects, so the grids are pointed at them again; this
        /// also shows the values that a new type has set.
        /// </summary>
        public override void hasChanged(ALSAVEX_Config cfg)
        {
            updating = true;
            // The combo index is the PhyChnTyp value itself, so TYP_NAMES must keep the order of
            // the type values. A value of 6 or more is past the six entries, and setting
            // SelectedIndex to it throws.
            cbTyp0.SelectedIndex = (int)cfg.phyChnCfg.channel[0].PhyChnTyp;
            cbTyp1.SelectedIndex = (int)cfg.phyChnCfg.channel[1].PhyChnTyp;
            updating = false;
            show(pgChn0, cfg.phyChnCfg.channel[0]);
            show(pgChn1, cfg.phyChnCfg.channel[1]);
            show(pgTimer, cfg.phyChnCfg);
        }

        /// <summary>
        /// Assigns SelectedObject only when the object is a new one; for the same object, Refresh
        /// makes the grid read its values again.
        /// </summary>
        void show(PropertyGrid pg, object o)
        {
            if (pg.SelectedObject != o)
                pg.SelectedObject = o;
            else
                pg.Refresh();
        }

        /// <summary>
        /// A new type sets its presets and mode; the input's logical channels are then rebuilt.
        /// </summary>
        private void cbTyp_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (updating)
                return;
            // cbTyp0 maps to channel 0, and any other sender maps to channel 1.
            uint n = (uint)(sender == cbTyp0 ? 0 : 1);
            cfg.phyChnCfg.channel[n].PhyChnTyp = (uint)((ComboBox)sender).SelectedIndex;
            cfg.updateLogChannel(n);
        }

        /// <summary>
        /// Type and mode decide the logical channels, also when they are changed in the grid.
        /// </summary>
        private void pgChn_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // The properties are matched by name as strings, so renaming PhyChnTyp or PhyChnMode
            // would silently stop the rebuild.
            string name = e.ChangedItem.PropertyDescriptor.Name;
            if (name == "PhyChnTyp" || name == "PhyChnMode")
                cfg.updateLogChannel((uint)(s == pgChn0 ? 0 : 1));
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbTyp0 = new System.Windows.Forms.ComboBox();
            this.cbTyp1 = new System.Windows.Forms.ComboBox();
            this.pgChn0 = new System.Windows.Forms.PropertyGrid();
            this.pgChn1 = new System.Windows.Forms.PropertyGrid();
            this.label3 = new System.Windows.Forms.Label();
            this.pgTimer = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 10);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = "Eingang 1:";
            // cbTyp0
            this.cbTyp0.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTyp0.Items.AddRange(TYP_NAMES);
            this.cbTyp0.Location = new System.Drawing.Point(20, 28);
            this.cbTyp0.Name = "cbTyp0";
            this.cbTyp0.Size = new System.Drawing.Size(335, 21);
            this.cbTyp0.TabIndex = 1;
            this.cbTyp0.SelectedIndexChanged += new System.EventHandler(this.cbTyp_SelectedIndexChanged);
            // pgChn0
            this.pgChn0.HelpVisible = false;
            this.pgChn0.Location = new System.Drawing.Point(20, 56);
            this.pgChn0.Name = "pgChn0";
            this.pgChn0.Size = new System.Drawing.Size(335, 240);
            this.pgChn0.TabIndex = 2;
            this.pgChn0.ToolbarVisible = false;
            this.pgChn0.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.pgChn_PropertyValueChanged);
            // label2
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(365, 10);
            this.label2.Name = "label2";
            this.label2.TabIndex = 3;
            this.label2.Text = "Eingang 2:";
            // cbTyp1
            this.cbTyp1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTyp1.Items.AddRange(TYP_NAMES);
            this.cbTyp1.Location = new System.Drawing.Point(367, 28);
            this.cbTyp1.Name = "cbTyp1";
            this.cbTyp1.Size = new System.Drawing.Size(335, 21);
            this.cbTyp1.TabIndex = 4;
            this.cbTyp1.SelectedIndexChanged += new System.EventHandler(this.cbTyp_SelectedIndexChanged);
            // pgChn1
            this.pgChn1.HelpVisible = false;
            this.pgChn1.Location = new System.Drawing.Point(367, 56);
            this.pgChn1.Name = "pgChn1";
            this.pgChn1.Size = new System.Drawing.Size(335, 240);
            this.pgChn1.TabIndex = 5;
            this.pgChn1.ToolbarVisible = false;
            this.pgChn1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.pgChn_PropertyValueChanged);
            // label3
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(18, 306);
            this.label3.Name = "label3";
            this.label3.TabIndex = 6;
            this.label3.Text = "Zeitgeber:";
            // pgTimer
            this.pgTimer.HelpVisible = false;
            this.pgTimer.Location = new System.Drawing.Point(20, 324);
            this.pgTimer.Name = "pgTimer";
            this.pgTimer.Size = new System.Drawing.Size(335, 80);
            this.pgTimer.TabIndex = 7;
            this.pgTimer.ToolbarVisible = false;
            // UC_PhyChannel
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.label1, this.cbTyp0, this.pgChn0,
                this.label2, this.cbTyp1, this.pgChn1, this.label3, this.pgTimer });
            this.Name = "UC_PhyChannel";
            this.Size = new System.Drawing.Size(702, 419);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
