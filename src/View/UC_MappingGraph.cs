/*
 * Draws a mapper's points as a curve in percent of channel position (X 0..100) against the value
 * (Y 0..maxDisplayed), and lets the mouse edit them. A left click on empty space adds a point, a
 * drag moves the point under the cursor, and a right click removes one. Mouse Y is shifted by half
 * a value step before conversion, and mappers with maxValue of 3 or less are drawn as steps
 * instead of straight segments. After each edit, a 500 ms one-shot timer asks the parent
 * UC_Mapping to widen its scale. curNode holds the index of the dragged point between MouseDown,
 * MouseMove and MouseUp.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO.Ports;
using System.Threading;
using NorsaTix.Modell;

namespace NorsaTix.View
{
    public class UC_MappingGraph : UserControl
    {
        Mapper mapper;
        UC_Mapping posDisplayer;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer timer1;

        public UC_MappingGraph(Mapper mapper, UC_Mapping posDisplayer)
        {
            this.mapper = mapper;
            // The field initializer of 100 runs first; here it is replaced by the mapper's full
            // range until setScaleMax narrows or widens it.
            this.maxDisplayed = mapper.maxValue;
            this.posDisplayer = posDisplayer;
            InitializeComponent();
        }

        /// <summary>
        /// Pixel margin kept on every side, so edge points and their 6-pixel markers stay inside
        /// the border.
        /// </summary>
        int brd = 5;

        /// <summary>
        /// Example at the designer size of 171×121, so width 161 and height 111: model (50, 50)
        /// with maxDisplayed 100 gives x = 80 + 5 = 85 and y = (int)(116 − 55.5) = 60. Screen Y
        /// grows downward, so the value is subtracted from the bottom edge.
        /// </summary>
        Point modellToScreen(Point ptM)
        {
            float width = this.Width - (2 * brd);
            float height = this.Height - (2 * brd);
            int x = (int)(((float)ptM.X / 100.0) * width) + brd;
            int y = (int)((height + brd) - ((float)ptM.Y / (float)maxDisplayed) * height);
            return new Point(x, y);     
        }
        int curNode = -1;
        int maxDisplayed = 100;
        public void setScaleMax(int max)
        {
            maxDisplayed = max;
            this.Invalidate();
        }

        /// <summary>
        /// This is the inverse of modellToScreen, truncated to integers. X is clamped to 0..100,
        /// but Y is clamped to the mapper's minValue..maxValue rather than to maxDisplayed.
        /// </summary>
        Point screenToModell(Point pt)
        {
            float width = this.Width - (2 * brd);
            float height = this.Height - (2 * brd);
            int x = (int)(((float)(pt.X - brd) * 100.0) / width);
            int y = (int)(((height + brd) - pt.Y) * maxDisplayed / height);
            if (x < 0) x = 0;
            if (x > 100) x = 100;

            if (y < mapper.minValue) y = mapper.minValue;
            if (y > mapper.maxValue) y = mapper.maxValue;
            return new Point(x, y);
        }


        private void UC_MappingGraph_Paint(object sender, PaintEventArgs e)
        {
            if (mapper.pts.Count == 0)
                return;

            // Above 3, points are joined by straight segments. Otherwise each point gets a
            // horizontal run and then a vertical jump, so the value holds until the next point's
            // X.
            if (mapper.maxValue > 3) // analogmapper.
            {
                // mapper considieres as linear
                Point p0 = new Point(0, mapper.pts[0].Y);
                Point ptS = modellToScreen(p0);
                Point ptN = ptS;
                foreach (Point pt in mapper.pts)
                {
                    ptN = modellToScreen(pt);
                    e.Graphics.DrawLine(Pens.Black, ptS, ptN);
                    e.Graphics.DrawRectangle(Pens.Black, ptN.X - 3, ptN.Y - 3, 6, 6);
                    ptS = ptN;
                }
                // Only the X of the right edge is used; Y is taken from the last point, so the
                // curve continues flat to 100%.
                ptN = modellToScreen(new Point(100, 0));
                ptN.Y = ptS.Y;
                e.Graphics.DrawLine(Pens.Black, ptS, ptN);
            }
            else
            { // Modemapper.
              
                Point p0 = new Point(0, mapper.pts[0].Y);
                Point ptS = modellToScreen(p0);
                Point ptN = ptS;
                foreach (Point pt in mapper.pts)
                {
                    Point tmp = modellToScreen(pt);
                    ptN.X = tmp.X;
                    e.Graphics.DrawLine(Pens.Black, ptS, ptN);
                    e.Graphics.DrawLine(Pens.Black, ptN, tmp);
                    ptN =tmp;
                    e.Graphics.DrawRectangle(Pens.Black, ptN.X - 3, ptN.Y - 3, 6, 6);
                    ptS = ptN;
                }
                ptN = modellToScreen(new Point(100, 0));
                ptN.Y = ptS.Y;
                e.Graphics.DrawLine(Pens.Black, ptS, ptN);

            }
        }

        private void UC_MappingGraph_MouseMove(object sender, MouseEventArgs e)
        {
            // This is about half of one value step in pixels, computed with integer division. With
            // maxDisplayed 100 and height 121 it is 0; with maxDisplayed 3 it is 20, so clicks
            // snap to the nearer level.
            int y = this.Height / maxDisplayed / 2;
            Point p = screenToModell(new Point(e.Location.X, e.Location.Y - y));
            if (mapper.maxValue > 3)
                posDisplayer.displayPosition(p);
            else
            {
                // For step mappers the position shown is one higher than the stored Y.
                posDisplayer.displayPosition(new Point(p.X, p.Y+1));

            }
            // Only while a drag is active is the point overwritten in place. Reordering waits for
            // MouseUp.
            if (curNode >= 0)
            {
                mapper.pts[curNode] = p;
                timer1.Start();
                this.Invalidate();
            }
        }

        private void UC_MappingGraph_MouseDown(object sender, MouseEventArgs e)
        {
            int y = this.Height / maxDisplayed / 2;
            Point p = screenToModell(new Point(e.Location.X, e.Location.Y - y));
            if (mapper.maxValue > 3)
                posDisplayer.displayPosition(p);
            else
            {
                posDisplayer.displayPosition(new Point(p.X, p.Y + 1));
            }
            // A negative index means no point lies at p. For any button other than left or right,
            // a hit point stays selected and follows later moves.
            curNode = mapper.getNodeIdx(p);
            if (e.Button == MouseButtons.Left)
            {
                if (curNode < 0)
                {
                    // The new point is looked up again, so the same press can go straight into a
                    // drag.
                    mapper.add(p);
                    curNode = mapper.getNodeIdx(p);
                    timer1.Start();
                    this.Invalidate();
                }
            }
            // Removes the hit point, if any. curNode is cleared, so moving the mouse afterwards
            // does not drag.
            if(e.Button==MouseButtons.Right)
            {
                if (curNode >= 0)
                    mapper.remove(curNode);
                curNode = -1;
            }
        }



        private void UC_MappingGraph_MouseUp(object sender, MouseEventArgs e)
        {
            int y = this.Height / maxDisplayed / 2;
            Point p = screenToModell(new Point(e.Location.X, e.Location.Y - y));
            if (mapper.maxValue > 3)
                posDisplayer.displayPosition(p);
            else
            {
                posDisplayer.displayPosition(new Point(p.X, p.Y + 1));
            }
            // mapper.sort runs only when a drag ends, not on every move.
            if(curNode>=0)
            {
                curNode = -1;
                timer1.Start();
                mapper.sort();
            }
        }

        /// <summary>
        /// Stops after the first tick, so each Start yields a single updateScale call.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            posDisplayer.updateScale();
            timer1.Stop();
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
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // UC_MappingGraph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Name = "UC_MappingGraph";
            this.Size = new System.Drawing.Size(171, 121);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.UC_MappingGraph_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UC_MappingGraph_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.UC_MappingGraph_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UC_MappingGraph_MouseUp);
            this.ResumeLayout(false);
        }
    }
}
