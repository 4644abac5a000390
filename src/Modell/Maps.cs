/*
 * Groups the four curve mappers and loads and saves them as one binary file under the
 * configuration folder. The file holds a length word counting all but itself, one point count per
 * mapper in array order, the points of each mapper back to back, and a checksum word over
 * everything before it.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace NorsaTix.Modell
{
	public class Maps : ModelItem
	{
		public const int SPEED = 0;
		public const int VOLUMEN1=1;
		public const int TRACK=2;
		public const int VOLUMEN2=3;
		
		public Mapper[] mapper;

		public int ALSAVEX_memory {
			get {
				int sum = 0;
				for (int i = 0; i < 4; i++) {
					sum += mapper[i].ALSAVEX_memory;
				}
				return sum;
			}
		}

		public Maps(ALSAVEX_Config cfg) : base(cfg)
		{
			mapper = new Mapper[4];
			mapper[SPEED] = new Mapper(cfg, SPEED, 10, 800, "Geschwindigkeit", "10%", "800%");
			mapper[VOLUMEN1] = new Mapper(cfg, VOLUMEN1, 0, 100, "Lautstärke", "0%", "100%");
			mapper[TRACK] = new Mapper(cfg, TRACK, 0, 3, "Spur", "1", "4");
			mapper[VOLUMEN2] = new Mapper(cfg, VOLUMEN2, 0, 100, "Lautstärke 2", "0%", "100%");
		}

		public string getFilename()
		{
			return cfg.Folder + @"\VE_SERVO\USER\MAPPING.BIN";
		}

		public int load()
		{
			FileStream fs = null;
			try {
				string filename = getFilename();
				FileInfo fi = new FileInfo(filename);
				fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
				BinaryReader br = new BinaryReader(fs);
				// The whole file is read at once so the checksum can be checked before any mapper
				// is changed.
				Byte[] data = br.ReadBytes((int)fi.Length);
				fs.Close();

				// A mismatch leaves the mappers untouched and returns 0; success returns 1, and
				// listeners are notified in every case.
				if (getWORD(data, data.Length - 2) != calcCheckSum(data, 0, data.Length - 2, 0)) {
					notifyListener();
					return 0;
				}

				takeData(data);
				notifyListener();
				return 1;
			}
			catch (Exception e) {
				MessageBox.Show(e.Message);
				notifyListener();
				return 0;
			}
			finally {
				if (fs != null) fs.Close();
			}
		}



		public void write()
		{
			FileStream fs = null;
			try {
				string filename = getFilename();
				fs = new FileStream(filename, FileMode.Create);
				BinaryWriter bw = new BinaryWriter(fs);
				Byte[] data = getData();
				bw.Write(data);
				bw.Close();
				fs.Close();
			}
			catch (Exception e) {
				MessageBox.Show(e.Message);
			}
			finally {
				if (fs != null) fs.Close();
			}
		}

		public void takeData(Byte[] data)
		{
			Byte [] numPts = new Byte[4];
			// takeData itself checks neither the length word nor the checksum.
			int idx = 2; // Länge übspringen
			int n;

			for (n = 0; n < 4; n++) {
				numPts[n] = data[idx++];
			}

			for (n = 0; n < 4; n++) {
				mapper[n].takeData(data, numPts[n], idx);
				idx += numPts[n] * 3;
			}			
		}

		private Byte[] getData()
		{
			// Example: 3 speed points and no others give 8 + 9 = 17 bytes with a length word of
			// 15.
			UInt16 len = 8; // 2 Byte Länge + 4 Byte Anzahl Punkte je Mapper + 2 Byte CRC

			int n;
			for (n = 0; n < 4; n++) {
				len += (UInt16)(mapper[n].getNumPoints() * 3);
			}

			Byte[] data = new Byte[len];

			int idx = 0;

			setWORD(data, idx, (UInt16)(len - 2));
			idx += 2;

			for (n = 0; n < 4; n++) {
				// getNumPoints and getData both report nothing for unused curves, so the counts
				// match the point bytes that follow.
				data[idx++] = mapper[n].getNumPoints();
			}

			for (n = 0; n < 4; n++) {
				Byte[] mData = mapper[n].getData();
				if (mData != null) {
					for (int i = 0; i < mData.Length; i++) {
						data[idx++] = mData[i];
					}
				}
			}

			setWORD(data, data.Length - 2, calcCheckSum(data, 0, data.Length - 2, 0));

			return data;
		}
	}
}
