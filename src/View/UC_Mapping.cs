/*
 * Shows the editor for one Mapper: the UC_MappingGraph child draws and edits the mapper's points,
 * and this control shows the axis labels, the cursor position and an optional vertical-scale
 * selector. It registers with cfg as a ModellListener, so each hasChanged call rescales and
 * repaints the graph. The graph calls back into displayPosition while the mouse moves, and into
 * updateScale after edits. The scale selector appears only when mapper.maxValue exceeds 100.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO.Ports;
using NorsaTix.Modell;

namespace NorsaTix.View
{
    public class UC_Mapping : UserControl, ModellListener
    {
        /// <summary>
        /// mapper is shared with the graph, so point edits made there are read here directly; cfg
        /// is only used to register for change notifications.
        /// </summary>
        ALSAVEX_Config cfg;
        UC_MappingGraph mg;
        Mapper mapper;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panGraph;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labObj;
        private System.Windows.Forms.Label labMinName;
        private System.Windows.Forms.Label labMaxName;
        private System.Windows.Forms.Label labX;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label labY;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown nudScaleMax;
        private System.Windows.Forms.Label labScaleMax;

        public UC_Mapping(ALSAVEX_Config cfg, System.Windows.Forms.Control parent, Mapper mapper)
        {
            this.cfg = cfg;
            this.mapper = mapper;
            this.Parent = parent;
            this.Width = parent.Width;
            this.Height = parent.Height;

            InitializeComponent();

            labMinName.Text = mapper.MinString;
            labMaxName.Text = mapper.MaxString;
            labObj.Text = mapper.Unit;


            // The graph must exist before nudScaleMax.Value is set below, because that assignment
            // raises ValueChanged, whose handler calls mg.setScaleMax.
            mg = new UC_MappingGraph(mapper,this);
            mg.Parent = panGraph;
            mg.Width = panGraph.Width;
            mg.Height = panGraph.Height;
            mg.Show();
            cfg.addListener(this);

            // Rounds maxUsedValue up to whole hundreds, with at least 200. For example, 250 gives
            // 349/100 = 3, so 300; 50 gives 149/100 = 1, which is raised to 2, so 200. The result
            // must fall within the selector's range of 100 to 800.
            if (mapper.maxValue > 100)
            {
                int s = mapper.maxUsedValue;
                s += 99;
                s /= 100;
                if (s < 2)
                    s = 2;
                s *= 100;
                nudScaleMax.Value = s;
                nudScaleMax.Visible = true;
                nudScaleMax.Enabled = true;
                labScaleMax.Visible = true;
            }
            else
            {
                nudScaleMax.Visible = false;
                nudScaleMax.Enabled = false;
                labScaleMax.Visible = false;
            }
        }

        /// <summary>
        /// Uses the same rounding as the constructor, but only raises the selector. A larger scale
        /// the user picked is kept when points move lower.
        /// </summary>
        public void updateScale()
        {
            if (mapper.maxValue > 100)
            {
                int s = mapper.maxUsedValue;
                s += 99;
                s /= 100;
                if (s < 2)
                    s = 2;
                s *= 100;
                if(s > nudScaleMax.Value)
                    nudScaleMax.Value = s;
            }

        }

        public void hasChanged(ALSAVEX_Config cfg)
        {
            updateScale();
            this.mg.Invalidate();
        }

        public void displayPosition(Point p)
        {
            labX.Text = p.X.ToString();
            labY.Text = p.Y.ToString();
        }

        /// <summary>
        /// The Enabled check skips scale changes while the selector is disabled, which is the case
        /// when mapper.maxValue is 100 or less. Otherwise it pushes the value to the graph and puts
        /// it on the top axis label.
        /// </summary>
        private void nudScaleMax_ValueChanged(object sender, EventArgs e)
        {
            if (nudScaleMax.Enabled)
            {
                mg.setScaleMax((int)nudScaleMax.Value);
                labMaxName.Text = ((int)nudScaleMax.Value).ToString()+"%";
                updateScale();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UC_Mapping));
            this.panGraph = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labObj = new System.Windows.Forms.Label();
            this.labMinName = new System.Windows.Forms.Label();
            this.labMaxName = new System.Windows.Forms.Label();
            this.labX = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.labY = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.nudScaleMax = new System.Windows.Forms.NumericUpDown();
            this.labScaleMax = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nudScaleMax)).BeginInit();
            this.SuspendLayout();
            // 
            // panGraph
            // 
            this.panGraph.Location = new System.Drawing.Point(149, 96);
            this.panGraph.Name = "panGraph";
            this.panGraph.Size = new System.Drawing.Size(363, 254);
            this.panGraph.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(146, 353);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(21, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "0%";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(485, 353);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(33, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "100%";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(296, 353);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(70, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Kanalposition";
            // 
            // labObj
            // 
            this.labObj.Location = new System.Drawing.Point(40, 210);
            this.labObj.Name = "labObj";
            this.labObj.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.labObj.Size = new System.Drawing.Size(103, 17);
            this.labObj.TabIndex = 4;
            this.labObj.Text = "Geschwindigkeit";
            this.labObj.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labMinName
            // 
            this.labMinName.AutoSize = true;
            this.labMinName.Location = new System.Drawing.Point(122, 337);
            this.labMinName.Name = "labMinName";
            this.labMinName.Size = new System.Drawing.Size(21, 13);
            this.labMinName.TabIndex = 5;
            this.labMinName.Text = "0%";
            // 
            // labMaxName
            // 
            this.labMaxName.Location = new System.Drawing.Point(62, 96);
            this.labMaxName.Name = "labMaxName";
            this.labMaxName.Size = new System.Drawing.Size(81, 17);
            this.labMaxName.TabIndex = 6;
            this.labMaxName.Text = "100%";
            this.labMaxName.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labX
            // 
            this.labX.Location = new System.Drawing.Point(246, 375);
            this.labX.Name = "labX";
            this.labX.Size = new System.Drawing.Size(70, 13);
            this.labX.TabIndex = 7;
            this.labX.Text = "- - -";
            this.labX.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(322, 375);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(12, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "/";
            // 
            // labY
            // 
            this.labY.Location = new System.Drawing.Point(340, 375);
            this.labY.Name = "labY";
            this.labY.Size = new System.Drawing.Size(70, 13);
            this.labY.TabIndex = 9;
            this.labY.Text = "- - -";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(18, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(554, 65);
            this.label4.TabIndex = 21;
            this.label4.Text = resources.GetString("label4.Text");
            // 
            // nudScaleMax
            // 
            this.nudScaleMax.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.nudScaleMax.Location = new System.Drawing.Point(529, 96);
            this.nudScaleMax.Maximum = new decimal(new int[] {
            800,
            0,
            0,
            0});
            this.nudScaleMax.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.nudScaleMax.Name = "nudScaleMax";
            this.nudScaleMax.Size = new System.Drawing.Size(53, 20);
            this.nudScaleMax.TabIndex = 22;
            this.nudScaleMax.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.nudScaleMax.ValueChanged += new System.EventHandler(this.nudScaleMax_ValueChanged);
            // 
            // labScaleMax
            // 
            this.labScaleMax.AutoSize = true;
            this.labScaleMax.Location = new System.Drawing.Point(526, 77);
            this.labScaleMax.Name = "labScaleMax";
            this.labScaleMax.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.labScaleMax.Size = new System.Drawing.Size(129, 13);
            this.labScaleMax.TabIndex = 23;
            this.labScaleMax.Text = "Maximal angezeigter Wert";
            // 
            // UC_Mapping
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labScaleMax);
            this.Controls.Add(this.nudScaleMax);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.labY);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.labX);
            this.Controls.Add(this.labMaxName);
            this.Controls.Add(this.labMinName);
            this.Controls.Add(this.labObj);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panGraph);
            this.Name = "UC_Mapping";
            this.Size = new System.Drawing.Size(702, 419);
            ((System.ComponentModel.ISupportInitialize)(this.nudScaleMax)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
