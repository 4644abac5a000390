using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using System.IO;

namespace NorsaTix.Modell
{
    /// <summary>
    /// Bühne für Dateien (meist nur ein Paar, kann aber auch eine ganze Liste sein)
    /// </summary>
    public class FileBundle
    {
        /// <summary>
        /// Die Zeichen, die einen Dateityp markieren
        /// (in Pyrania ist dies abhängig von der ConsoleSeite)
        /// </summary>
        private byte[] Kennung;

        /// <summary>
        /// Prüfsumme, die geprüft wird, um eine defekte Datei zu erkennen (ausgehend von Pyrania - aus der DECOMP V2.0411, 
        /// alg. aus: 80411394 - 8041146C; Decomp.View)
        /// </summary>        
        private ushort checkSum;

        /// <summary>
        /// Alle erkannten Dateien in den geladenen Bundles
        /// </summary>
        private Dictionary<UInt32, SrcFile> srcFiles = new Dictionary<UInt32, SrcFile>();

        /// <summary>
        /// Der aktuelle Dateiname
        /// </summary>
        protected string _fileName = "";

        /// <summary>
        /// Bestimmung der Datei, die verarbeitet werden soll
        /// Bei Änderung wird immer load neu aufgerufen
        /// </summary>
        public string FileName
        {
            // Reading never reloads; only a changed value triggers load, with error message boxes
            // enabled.
            get { return _fileName; }
            set
            {
                // Setting the same name again does not reload the file.
                if (_fileName != value)
                {
                    _fileName = value;
                    load(true);
                }
            }
        }

        /// <summary>
        /// Geschwiegene Variante - erkennt Probleme ohne Messagebox
        /// </summary>
        /// <param name="fn"></param>
        public void setFileNameSilent(String fn)
        {
            // Unlike the setter, this always reloads, even for an unchanged name, and errors stay
            // silent.
            _fileName = fn;
            load(false);
        }

        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        /// <param name="Kennung">Kennung dieses Bundles</param>
        public FileBundle(byte[] Kennung)
        {
            this.Kennung = Kennung;
        }

        /// <summary>
        /// Lädt alle Daten; leert alle vorher in srcFiles gefundenen Komponenten
        /// </summary>
        public virtual void load(bool msg)
        {
            // Cleared first, so a missing, wrong-type or bad-checksum file leaves the bundle empty
            // and hasContent false.
            srcFiles.Clear(); // Alle alten Daten löschen
            // Nichts zu laden - dir Datei gehört leer (wird kurz als erstes Ereignis festgestellt - vor dem ersten Wert)
            if (this._fileName == null || this._fileName == "") return;
            // Versucht zu laden
            FileStream fs = null;
            BinaryReader rd = null;
            try
            {
                fs = new FileStream(this._fileName, FileMode.Open, FileAccess.Read);
                rd = new BinaryReader(fs);
                // Kennung einlesen
                byte[] data = rd.ReadBytes(Kennung.Length);
                for (int i = 0; i < Kennung.Length; i++)
                {
                    // A file shorter than the marker gives fewer bytes here, and the index then
                    // throws into the catch below.
                    if (data[i] != Kennung[i])
                        throw new Exception("Falscher Dateityp");
                }

                // Prüfsumme erkennen
                checkSum = 0;
                // Kennung Prüfsumme hinzufügen
                addToCheckSum(data);

                // Nun muss jeder Wert Bit für Bit aufsummiert werden
                // Dazu muss die Testsummme umgangen werden - also Dateilänge - 2 Byte (gefolltes Kennung-Byte-Array)
                FileInfo finf = new FileInfo(this._fileName);
                long datacount = finf.Length;
                // The marker bytes are already in the checksum, so only the rest of the file is
                // counted.
                datacount -= data.Length;

                // Nun kommen die Daten; Prüfsumme wird dabei aktualisiert
                while (datacount > 2)
                {
                    // Reads 256-byte chunks but never the last 2 bytes, which hold the stored
                    // checksum. Example: 300 bytes after the marker gives chunks of 256 and 42,
                    // leaving 2.
                    int len = (int)(datacount > 258 ? 256 : datacount - 2);
                    data = rd.ReadBytes(len);
                    addToCheckSum(data);
                    datacount -= len;
                }
                // Die Datei ist gelesen -> die gespeicherte Prüfsumme einlesen
                // er müssen 2 Bytes sein
                data = rd.ReadBytes(2);
                // The stored checksum is little-endian, like all values in the header.
                ushort chk = getUINT16(data, 0);
                if (chk != checkSum) throw new Exception("Ungültige Datei");

                // Bereit zum erkennen und einlesen der Datei
                rd.Close();
                fs.Close();
                // Reopened to read the header from the start, since the stream now sits at the end
                // of the file.
                fs = new FileStream(this._fileName, FileMode.Open, FileAccess.Read);
                rd = new BinaryReader(fs);
                // Die Kennung einlesen => die HEader liegen ja an bekannter Stelle... theoretisch
                data = rd.ReadBytes(Kennung.Length);

                // Anzahl Files - 2 Byte => muss umgewandelt werden
                data = rd.ReadBytes(2);
                uint filecount = getUINT16(data, 0);

                // So jetzt weiss man, wieviele Srcfiles handling
                // es für 10 Byte Daten gibt (und gibt Sie in ein großes Array)
                data = rd.ReadBytes((int)(filecount * 10)); // 2*2->4Byte ptr + 4Byte size + 2 ID = 10 Byte

                // Insert in das srcFiles - das sorgt gleich für eine bequeme Auslese
                int datactr = 0;
                while (filecount > 0)
                {
                    ushort id = getUINT16(data, datactr);
                    uint ptr = getUINT32(data, datactr + 2);
                    uint size = getUINT32(data, datactr + 6);
                    // A duplicate ID makes Add throw; loading stops and the entries read before it
                    // stay in srcFiles.
                    srcFiles.Add(id, new SrcFile(this._fileName, id, ptr, size));
                    filecount--;
                    datactr += 10;
                }
            }
            catch (Exception ex)
            {
                // With msg false, every load error is swallowed without notice.
                if (msg)
                    MessageBox.Show(ex.Message);
            }
            finally
            {
                if (rd != null) rd.Close();
                if (fs != null) fs.Close();
            }
        }

        public bool hasContent()
        {
            return this.srcFiles.Count > 0;
        }

        private ushort getUINT16(byte[] data, int idx)
        {
            // Little-endian: bytes 0x34, 0x12 give 0x1234.
            ushort ret = data[idx];
            ret += (ushort)(data[idx+1] << 8);
            return ret;
        }

        private uint getUINT32(byte[] data, int idx)
        {
            // The low word comes first: 78 56 34 12 gives 0x12345678.
            uint ret = (uint)getUINT16(data, idx);
            ret += (uint)getUINT16(data, idx + 2) << 16; // Bereich dazulegen
            return ret;
        }

        public byte[] getData(ushort ID)
        {
            if(srcFiles.ContainsKey(ID))
            {
                return this.srcFiles[ID].getData();
            }
            return null;
        }


        /// <summary>
        /// Lets foreach walk the SrcFile values, as the batch extract does.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            for (int i = 0; i < this.srcFiles.Count; i++)
            {
                yield return this.srcFiles.ElementAt(i).Value;
            }
        }

        public int Count()
        {
            return this.srcFiles.Count;
        }


        /// <summary>
        /// Prüfsummenerstellung (Ausgangspunkt, entspricht etwa dem Pyrania Decompiler; siehe Kommentare oben)        
        /// </summary>
        /// <param name="b"></param>
        private void addToCheckSum(byte b)
        {
            // Rotates the 16-bit sum left by one, carrying the top bit to bit 0, then XORs the
            // byte. Example: 0x8001 with byte 0x02 becomes 0x0003, then 0x0001.
            if (this.checkSum >= 0x8000)
            {
                this.checkSum <<= 1;
                this.checkSum |= 0x1;
            }
            else this.checkSum <<= 1;
            this.checkSum ^= b;
        }

        /// <summary>
        /// Prüfsummenerstellung (Ausgangspunkt, entspricht etwa dem Pyrania Decompiler; siehe Kommentare oben)
        /// </summary>
        /// <param name="data"></param>
        private void addToCheckSum(byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                addToCheckSum(data[i]);
            }
        }

        /// <summary>
        /// Schreibt eine einzelne Datei aus srcFiles
        /// in das Zielverzeichnis (dest)
        /// </summary>
        /// <param name="dest"></param>
        /// <param name="preFN"></param>
        /// <param name="postFN"></param>
        /// <param name="ID"></param>
        public void extract(string dest, string preFN, string postFN, uint ID)
        {
            // An unknown ID throws KeyNotFoundException here.
            SrcFile src = srcFiles[ID];
            // Zielverzeichnis definieren
            string f = dest + "\\" + preFN + String.Format("{0:D5}", src.ID) + postFN;
            using (FileStream fs = new FileStream(f, FileMode.Create))
            {
                BinaryWriter wr = new BinaryWriter(fs);
                byte[] data = src.getData();
                // Daten in die Zieldatei schreiben
                wr.Write(data);
                wr.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// Alle geladenen SRC-Files ins dest-Verzeichnis entpacken
        /// </summary>
        /// <param name="dest"></param>
        public void extract(string dest, string preFN, string postFN)
        {
            try
            {
                // The first failing file stops the loop and shows one message, and the remaining
                // files are not written.
                foreach (SrcFile src in this)
                {
                    extract(dest, preFN, postFN, src.ID);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

    }
}
