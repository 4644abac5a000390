/*
 * Parses one state-machine record from a byte array and keeps its descriptive fields plus a
 * compact copy for device memory. takeData walks the record with one running index through the
 * header, the curve definition, the parameter and constraint lists, four zero-terminated strings
 * and a trailing image, filling paramSet on the way. It then builds dataToStore from the header
 * and definition with a new length word and checksum, which getData returns unchanged.
 */
using System;
using System.Drawing;
using System.IO;

namespace NorsaTix.Modell
{
	public class Fsm : ModelItem
	{
		Byte[] dataToStore;

		int _dataSize;
		int _definitionSize;
		string _eigenschaften;
		string _Name;
		string _Kategorie;
		string _Beschreibung;
		int _numPos;
		Bitmap _picture;
		UInt16 _ID;

		public int DataSize		{ get { return _dataSize; } }
		/// <summary>
		/// For 3 support points and 2 influences the definition is 3*6+2*4 = 26 bytes, so this
		/// gives 37.
		/// </summary>
		public int ALSAVEX_Memory	{ get { return 11 + _definitionSize; } }
		public string Eigenschaften { get { return _eigenschaften; } }
		public bool hasPropertie(int idx) {
			// Each character is one flag; an index past the end counts as not set.
			return (_eigenschaften.Length > idx && _eigenschaften.Substring(idx, 1) == "1");
		}
		public string Name		{ get { return _Name; } }
		public string Kategorie	{ get { return _Kategorie; } }
		public string Beschreibung	{ get { return _Beschreibung; } }
		public int NumPos		{ get { return _numPos; } }
		public Bitmap Picture	{ get { return _picture; } }
		public UInt16 ID		{ get { return _ID; } }

		public FsmParamSet paramSet = new FsmParamSet();
		public Fsm(ALSAVEX_Config cfg, Byte[] data, int start) : base(cfg)
		{
			takeData(data, start);
		}

		private void takeData(Byte[] data, int start)
		{
			// The length word excludes its own two bytes.
			UInt16 len = getWORD(data, 0);
			_dataSize = len + 2;
			_ID = getWORD(data, 2);

			_numPos = data[4];
			int numSegs = data[5];	// Kennlinienstützstellen für Geschw.
			int numAdds = data[6];	// Einflüsse auf die Kennlinie (Vorstellig 21, Anfahr 22, Zeitgesteuert 25,..)
			len -= 5;

			_definitionSize = numSegs * 6 + numAdds * 4;
			int idx = 7; // der Beginn ist die Kennlinienstützstellen
			idx += _definitionSize;

			idx += 2;	// prüfsumme des fsm
			// Both counts come first; the parameter records follow, then the constraint records.
			Byte numParams = data[idx++];
			//wenn laufzeit parameter vorhanden param-Daten
			Byte numConstraints = data[idx++];
			for (; numParams > 0; numParams--) {
				FsmParam param = new FsmParam(data, idx);
				idx += param.DataSize;
				paramSet.addParam(param);
			}
			// wenn constraints vorhanden constraint-daten
			for (; numConstraints > 0; numConstraints--) {
				FsmConstraint constraint = new FsmConstraint(data, idx);
				idx += constraint.DataSize;
				paramSet.addConstraint(constraint);
			}

			idx += 2;	// default transit time


			char [] c = new char[10240];
			int i = 0;
			// Bytes become chars up to a zero byte, which is consumed but left out, so the next
			// string starts right after it.
			do {
				c[i++] = (char)data[idx++];
			} while (c[i - 1] != 0) ;
			_eigenschaften = new string(c, 0, i - 1);

			i = 0;
			do {
				c[i++] = (char)data[idx++];
			} while (c[i - 1] != 0);
			_Name = new string(c, 0, i - 1);

			i = 0;
			do {
				c[i++] = (char)data[idx++];
			} while (c[i - 1] != 0);
			_Kategorie = new string(c, 0, i - 1);

			i = 0;
			do {
				c[i++] = (char)data[idx++];
			} while (c[i - 1] != 0);
			_Beschreibung = new string(c, 0, i - 1);

			// Everything from here to the end of the array is read as the image. It is copied, since
			// a bitmap needs its stream as long as it lives.
			MemoryStream stream = new MemoryStream(data, idx, data.Length - idx);
			using (Bitmap read = new Bitmap(stream))
				_picture = new Bitmap(read);
			stream.Close();

			// diese Daten gehen in den ALSAVEX-Memory
			len = (UInt16)(7 + _definitionSize + 2);
			dataToStore = new Byte[len];
			idx = 0;
			setWORD(dataToStore, idx, (UInt16)(len - 2));
			idx += 2;
			setWORD(dataToStore, idx, _ID);
			idx += 2;
			dataToStore[idx++] = (Byte)_numPos;
			dataToStore[idx++] = (Byte)numSegs;
			dataToStore[idx++] = (Byte)numAdds;

			i = 0;
			for (; i < _definitionSize; i++) {
				// Both arrays start with the same seven-byte header, so the definition sits at
				// offset 7 in each and is copied position for position.
				dataToStore[idx + i] = data[idx + i];
			}
			idx += _definitionSize;
			setWORD(dataToStore, dataToStore.Length - 2, calcCheckSum(dataToStore, 0, dataToStore.Length-2, 0));

		}

		public Byte [] getData() {
			return dataToStore;
		}

		public override string ToString()
		{
			return _ID.ToString();
		}
	}
}
