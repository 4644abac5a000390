/*
 * Refers to a byte range of a file by name, offset and length and reads it on demand; errors are
 * shown in a message box and give null instead of an exception.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace NorsaTix.Modell
{
	public class SrcFile
	{

		String fileName;
		UInt32 _ID;
		UInt32 off;
		UInt32 len;

		public UInt32 ID { get { return _ID; } }

		public SrcFile (String fileName, UInt32 ID, UInt32 off, UInt32 len)
		{
			this.fileName = fileName;
			this._ID = ID;
			this.off = off;
			this.len = len;
		}

		public Byte [] getData()
		{
			try {
				FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				fs.Position = off;
				BinaryReader br = new BinaryReader(fs);
				Byte[] data = br.ReadBytes((int)len);
				fs.Close();
				return data;
			}
			catch (Exception e) {
				MessageBox.Show(e.Message);
			}
			return null;

		}

		public FileStream getFileStream()
		{
			try {
				FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				// The caller gets an open stream already positioned at the offset and must close
				// it.
				fs.Position = off;
				return fs;
			}
			catch (Exception e) {
				MessageBox.Show(e.Message);
			}
			return null;

		}
	}
}
