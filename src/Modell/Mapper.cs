/*
 * Holds the support points of one characteristic curve, kept in ascending X order, and converts
 * them to and from the 3-bytes-per-point form used in the device file. New points are rejected by
 * a ±4 hit test against existing ones or a limit of ten; memory size, point count and data all
 * report empty when cfg.logChnCfg says the curve type is unused.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace NorsaTix.Modell
{
	public class Mapper : ModelItem
	{
		public List<Point> pts = new List<Point>();
		public String	Unit;
		public int		minValue = 100;
		public String	MaxString;
		public int		maxValue = 100;
		public String	MinString;
		public int		Typ;

		public int ALSAVEX_memory {
			get {
				if (cfg.logChnCfg.isUsed(Typ))
					return pts.Count * 3;
				return 0;
			}
		}

		public int maxUsedValue {
			get {
				// Largest Y among the points, or 0 when there are none.
				int maxUsedValue=0;
				foreach (Point p in pts) {
					if (p.Y > maxUsedValue)
						maxUsedValue = p.Y;
				}
				return maxUsedValue;
			}
				
		}

		public Mapper(ALSAVEX_Config cfg, int Typ, int minY, int maxY, string Unit, string MinString, string MaxString) : base(cfg)
		{
			this.Typ = Typ;
			minValue = minY;
			maxValue = maxY;
			this.Unit = Unit;
			this.MaxString = MaxString;
			this.MinString = MinString;
		}

		public void sort()
		{
			// Bubble sort on X that repeats whole passes until one makes no swap.
			bool change = true;
			while (change) {
				change = false;
				for (int n = 1; n < pts.Count; n ++) {
					if (pts[n - 1].X > pts[n].X) {
						Point p = pts[n - 1];
						pts[n - 1] = pts[n];
						pts[n] = p;
						change = true;
					}
				}
			}
			notifyListener();
		}

		public int getNodeIdx(Point pt)
		{
			int idx = 0;
			foreach (Point p in pts) {
				// A point within 4 units of an existing one in both X and Y hits it; the first hit
				// in list order wins.
				if (pt.X >= p.X-4 && pt.X <= p.X+4 &&
					pt.Y >= p.Y-4 && pt.Y <= p.Y+4) {
					return idx;
				}
				idx++;
			}
			return -1;
		}

		public bool add (Point p)
		{
			if (getNodeIdx(p) >= 0)
				return false;
			if (pts.Count >= 10)
				return false;			
			pts.Add(p);
			sort();
			notifyListener();
			return true;
		}

		public void remove (int nodeIdx)
		{
			pts.Remove(pts[nodeIdx]);
			notifyListener();
		}

		public Byte getNumPoints()
		{
			if (cfg.logChnCfg.isUsed(Typ) == false)
				return 0;
			return (Byte)pts.Count;
		}

		public Byte[] getData()
		{
			if (cfg.logChnCfg.isUsed(Typ) == false)
				return null;

			Byte b = (Byte)pts.Count;
			UInt16 w =  (UInt16)(b * 3);

			Byte[] data = new Byte[w];
			int idx = 0;

			foreach (Point p in pts) {
				// X is stored as one byte and Y as a word, so two points give six bytes.
				data[idx++] = (Byte)p.X;
				setWORD(data, idx, (UInt16)p.Y);
				idx += 2;
			}

			return data;
		}

		public void takeData(Byte [] data, Byte bNum, int idx)
		{
			pts.Clear();
			for (; bNum > 0; bNum--) {
				int X = data[idx++];
				int Y = getWORD(data, idx);
				idx += 2;
				pts.Add(new Point(X, Y));
			}
		}
	}
}
