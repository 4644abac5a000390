using System;
using System.IO;
using System.Windows.Forms;

namespace NorsaTix.Modell {
	public class WavFile {
		/// Name der Datei
		public string fileName;

		/// Name der Arbeitsdatei
		public string tmpFileName;

		/// RIFF - Chunk
		private RIFF_Chunk riffChunk;

		public WavFile() {
      fileName = "";
      riffChunk = new RIFF_Chunk();
		}

    /// Destruktor
		~WavFile() {
			// Deletes the working copy when the object is collected. Errors are swallowed because
			// an exception escaping a finalizer would end the process.
			if (tmpFileName != null) {
				try {
					File.Delete(tmpFileName);
				} catch (Exception) {
				}
				tmpFileName = null;
			}
		}

    /// Konstruktor liest Datei ein, und Initialisiert RIFFChunk
		public WavFile(string fileName) {
			this.fileName = fileName;
			byte[] b = readFilePart();
			riffChunk = new RIFF_Chunk(b);
		}

		/// Liest die ersten 10 Kb der Datei ein
    private byte[] readFilePart() {
      try {
        FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        BinaryReader reader = new BinaryReader(fs);
        FileInfo fi = new FileInfo(fileName);
        // Reads at most 10240 bytes, enough for the header. The int cast is only reached for
        // lengths up to 10240, so it cannot overflow.
        int fileLength = fi.Length > 10 * 1024? 10 * 1024: (int)fi.Length;
        byte[] buf = reader.ReadBytes(fileLength);
        fs.Close();
        return buf;
      } catch (Exception e) {
        MessageBox.Show(e.Message);
        return null;
      }
    }

    /// kopiert die Datei in die angegebene Datei
    public void copyFile(string fNameDest) {
      try {
        // Saves the working copy if one exists, so edits made to it are kept. Otherwise the
        // original is copied. An existing target is overwritten.
        FileInfo fi = new FileInfo(tmpFileName == null? fileName: tmpFileName);
        fi.CopyTo(fNameDest, true);
      } catch (Exception e) {
        MessageBox.Show(e.Message);
      }
    }

    /// erzeugt die Arbeitsdatei
    public void makeTmpFile() {
      try {
        // Only one working copy is made per instance. Later calls keep the existing copy and its
        // changes.
        if (tmpFileName == null) {
          FileInfo fi = new FileInfo(fileName);
          tmpFileName = Path.GetTempFileName();
          // GetTempFileName has already created an empty file, so overwrite must be true.
          fi.CopyTo(tmpFileName, true);
        }
      } catch (Exception e) {
        MessageBox.Show(e.Message);
      }
    }

    /// <summary>
    /// returns the RIFF Chunk
    /// </summary>
    /// <returns>RIFF - Chunk of the file</returns>
    public RIFF_Chunk getRIFFChunk() {
      return riffChunk;
    }
	}
}
