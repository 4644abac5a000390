/*
 * Manages a project's user sounds and two speed channels, and stores both as binary files under
 * the project folder. SndPool keeps an ordered list of sound items. Its write emits a checksummed
 * config with one flag byte per sound, copies each WAV as USERnnnn.WAV and writes their original
 * names to a text file; load rebuilds the list from those files. PhyChannelCfg packs two channel
 * blocks and two timer bytes into its own checksummed file. FsmConstraint parses one constraint
 * record and checks a byte against a constant or a parameter value. Changes reach listeners
 * through notifyListener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace NorsaTix.Modell {
    public interface SndRef {
        void isDeleted(SndItem si);
        void isMoved(SndItem si);
        string canMove(SndItem si, byte newID);
    }

    public class SndPool : ModelItem {
        public const string ADD_PATH = @"\VE_SERVO\USER\";
        public const string ADD_FNAME_CFG = "SNDCONF.BIN";
        public const string ADD_FNAME_NAMES = "SNDNAMES.TXT";
        
        /// <summary>
        /// Rounds the sound count up to a multiple of eight and multiplies the number of
        /// eight-groups by six; for example 9 sounds give ((9+7)&gt;&gt;3)*6 = 2*6 = 12, and 0
        /// sounds give 0.
        /// </summary>
        public int ALSAVEX_Memory { get { return ((Count()+7)>>3)*6; } }

        /// <summary>
        /// Order matters: a sound's position becomes its file number and its index for get, getID
        /// and the move methods.
        /// </summary>
        public List<SndItem> SndItems = new List<SndItem>();
        
        private int _defaultVolume = 100;

        /// <summary>
        /// Every assignment notifies listeners, even when the value is unchanged, whereas Path
        /// notifies only on a real change.
        /// </summary>
        public int defaultVolume {
            get { return _defaultVolume; }
            set { _defaultVolume = value; notifyListener(); }
        }
        private string _path = "";
        public string Path {
            get { return _path; }
            set {
                if (_path!=value) {
                    _path = value; notifyListener();
                }
            }
        }
        /// <summary>
        /// Loads at once; load reads from cfg.Folder, so that folder must already be set on cfg.
        /// </summary>
        public SndPool(ALSAVEX_Config cfg,string path) : base(cfg) {
            _path = path;
            load();
        }
        public SndPool(ALSAVEX_Config cfg) : base(cfg) { }
        /// <summary>
        /// Holt eine SND-Instanz
        /// </summary>
        /// <param name="ID">ID der SND-Instanz</param>
        /// <returns></returns>
        public SndItem get(ushort ID) {
            // Returns null for any ID at or past the end, which includes every ID when the pool is
            // empty.
            if (SndItems.Count>ID) {
                return SndItems[ID];
            }
            return null;
        }
        /// <summary>
        /// Fragt die Anzahl abgelegter sounds ab
        /// </summary>
        /// <returns></returns>
        public ushort Count() {
            return (ushort)SndItems.Count;
        }
        /// <summary>
        /// Fügt eine SND-Instanz hinzu
        /// </summary>
        /// <param name="fName">Name der Wav-Datei mit Ursprungsdatei</param>
        public void add(string fName) {
            // If the SndItem constructor throws, the error is shown, nothing is added and
            // listeners are not notified.
            try {
                SndItems.Add(new SndItem(cfg, fName));
                notifyListener();
            } catch(Exception ex) {
                MessageBox.Show("Die Datei '"+fName+"' kann nicht geladen werden\n\n"+ex.Message);
            }
        }
        /// <summary>
        /// Used by takeData with the decoded flag bits; on failure only the exception message is
        /// shown and the sound is skipped, so the pool can end up with fewer items than the file
        /// lists.
        /// </summary>
        public void add(string fName, bool speedable, bool autoSpeedable, bool volumeable, bool loopable, bool trackable, bool autoTrackable,bool withTmpFile) {
            try {
                SndItems.Add(new SndItem(cfg,fName, speedable, autoSpeedable, volumeable, loopable, trackable, autoTrackable, withTmpFile));
                notifyListener();
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
       
        
        /// <summary>
        /// Legt die SND-Instanz zum löschen vor
        /// </summary>
        /// <param name="s">die zu löschende Instanz</param>
        public void remove(SndItem s) {
            // The item is told it is to be deleted before it leaves the list, and listeners are
            // notified afterwards.
            s.isToDel();
            SndItems.Remove(s);
            notifyListener();
        }
        public string moveUp(SndItem s) {
            // Swaps the sound with its predecessor, then lets cfg.fsmInstDir.proof check the new
            // order; a non-empty message rejects it and the swap is undone without notifying, so
            // the caller gets the message and an unchanged list. Moving the first sound does
            // nothing and returns an empty string.
            int idx = s.getID();
            if (idx > 0) {
                SndItems[idx] = SndItems[idx - 1];
                SndItems[idx - 1] = s;
                string ret=cfg.fsmInstDir.proof();
                if (ret!="") {
                    SndItems[idx-1]=SndItems[idx];
                    SndItems[idx] = s;
                } else {
                    notifyListener();
                }
                return ret;
            }
            return "";
        }
        public string moveDown(SndItem s) {
            // Mirror of moveUp using the successor; the last sound cannot move down and yields an
            // empty string.
            int idx = s.getID();
            if (idx < SndItems.Count - 1) {
                SndItems[idx] = SndItems[idx+1];
                SndItems[idx+1] = s;
                string ret = cfg.fsmInstDir.proof();
                if (ret != "") {
                    SndItems[idx+1] = SndItems[idx];
                    SndItems[idx] = s;
                } else {
                    notifyListener();
                }
                return ret;
            }
            return "";
        }
        public string getFilename() {
            // Example: a Folder of P gives P\VE_SERVO\USER\SNDCONF.BIN.
            return cfg.Folder + ADD_PATH+ADD_FNAME_CFG;
        }
        
        /// <summary>
        /// Liest die Konfiguration aus einem Verzeichnis ein
        /// </summary>
        public int load() {
            try {
                SndItems.Clear();
                string fName = getFilename();
                FileInfo fi = new FileInfo(fName);
                // Reads the whole file; its last two bytes are the checksum, low byte first, over
                // every byte before them.
                FileStream fs = new FileStream(fName, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fs);
                byte[] data = r.ReadBytes((int)fi.Length);
                r.Close();
                fs.Close();  
                int chsPos = (int)(fi.Length-2);
                ushort chSum = (ushort)(data[chsPos] + (data[chsPos+1] << 8));
                
                // On a mismatch the method returns 0 at once, with the list empty and the names
                // file unread.
                if (calcCheckSum(data, chsPos) == chSum) {
                    takeData(data);
                } else {
                    return 0;
                }
            } catch (Exception ex) {
                // A read error leaves an empty pool, but the names file is still tried afterwards.
                MessageBox.Show(ex.Message);
                SndItems.Clear(); notifyListener();
            }
            try {
                string fName = cfg.Folder + ADD_PATH + ADD_FNAME_NAMES;
                FileStream fs = new FileStream(fName, FileMode.Open, FileAccess.Read);
                StreamReader r=new StreamReader (fs);
                
                // Line i holds the name of USERi.WAV, so the line of a sound that failed to load is
                // skipped. If there are fewer lines than sounds, ReadLine returns null for the rest.
                int n = 0;
                foreach (SndItem si in SndItems) { 
                    string line= r.ReadLine();
                    while (si.OrgName != cfg.Folder + ADD_PATH + "USER" + string.Format("{0:D4}", n++) + ".WAV")
                        line = r.ReadLine();
                    // OrgName is replaced by the stored original name, so after loading it no
                    // longer holds the USERnnnn.WAV path.
                    si.OrgName = line;
                }
                r.Close();
                fs.Close();
            } catch(Exception ex) {
                MessageBox.Show(ex.Message);
                notifyListener();
            }
            // Returns how many sounds were loaded, which can be fewer than the count stored in the
            // file.
            return SndItems.Count;
        }
        /// <summary>
        /// Schreibt alle Dateien in ein lokales Projekt-Verzeichnis
        /// </summary>
        public void write(ProgressDisplay display) {
            try {
                string fName = getFilename();
                FileStream fs = new FileStream(fName, FileMode.Create);
                BinaryWriter w = new BinaryWriter(fs);
                // getData also assigns each sound's DestFilename, so it must run before the copy
                // loop below that uses it.
                byte[] data = getData();
                w.Write(data);
                w.Close();
                fs.Close();
                // The display advances once for the config and once per copied sound, Count()+1
                // steps in all; an exception stops the remaining steps after its message is shown.
                display.inc();
                
                foreach(SndItem si in SndItems) {
                    
                    si.wavFile.copyFile(si.DestFilename);
                    display.inc();
                }
                fName = cfg.Folder + ADD_PATH + ADD_FNAME_NAMES;
                fs = new FileStream(fName, FileMode.Create);
                StreamWriter s=new StreamWriter(fs);
                // Writes one line per sound in list order, which load maps back to USERnnnn.WAV by
                // line position.
                foreach(SndItem si in SndItems) {
                    s.WriteLine(si.OrgName);
                }
                s.Close();
                fs.Close();
            } catch(Exception ex) { MessageBox.Show(ex.Message); }
        }
        /// <summary>
        /// Matches by reference; if the item is not in the pool, the result equals the count.
        /// </summary>
        public ushort getID(SndItem si) {
            ushort ret = 0;
            foreach(SndItem s in SndItems) {
                if (s==si) { return ret;}
                ret++;
            }
            return ret;
        }
        private byte[] getData() {
            uint size = (uint)SndItems.Count;
            // Example: 3 sounds give 4+3+2 = 9 bytes, with 7 in the leading word.
            uint cmpSize = 4 + size + 2; // WORD size + BYTE _defaultVolume + BYTE size + PARAM param[size] + WORD CSumm;
            byte[] data = new byte[cmpSize];
            int p = 0;
            setWORD(data, p, (ushort)(cmpSize-2)); p += 2;
            data[p++] = (byte)_defaultVolume;
            // Only the low eight bits of the count are stored, matching the single count byte that
            // takeData reads.
            data[p++] = (byte)(size & 255);

            int len = 0;
            foreach (SndItem si in SndItems) {
                // The n-th sound, counted from 0, is written as USERnnnn.WAV with four digits, so
                // the third becomes USER0002.WAV; these are the same names takeData builds.
                string fName = cfg.Folder + ADD_PATH+"USER" + string.Format("{0:D4}", len) + ".WAV";
                si.DestFilename = fName;
                // One flag byte per sound, with the two lowest bits left zero; a speedable,
                // loopable sound gives 128+32 = 160.
                data[p] = (byte)(
                        ((si.Speedable   ?  128:0)) |
                        ((si.Volumeable  ?   64:0)) |
                        ((si.Loopable    ?   32:0)) |
                        ((si.Trackable   ?   16:0)) |
                        ((si.AutoSpeedable?  8:0)) |
                        ((si.AutoTrackable ? 4:0))
                    );
                p++;
                len++;
            }
            // The checksum covers all bytes before its own two.
            setWORD(data, data.Length-2, calcCheckSum(data, 0, data.Length-2, 0));
            return data;
        }
        private void takeData(byte [] data) {
            SndItems.Clear();
            // Skips the leading length word; volume and count follow, then one flag byte per
            // sound.
            int pos = 2;
            _defaultVolume = data[pos++];
            int size = data[pos++];
            int len = 0;
            while (size > 0) {
                byte b = data[pos];
                string fName = cfg.Folder + ADD_PATH+"USER" + string.Format("{0:D4}", len) + ".WAV";
                bool speedable = ((b & 128) != 0);
                bool volumable = ((b & 64) != 0);
                bool loopable = ((b & 32) != 0);
                bool trackable = ((b & 16) != 0);
                bool autoSpeedable = ((b & 8) != 0);
                bool autoTrackable = ((b & 4) != 0);
                // withTmpFile is true for every loaded sound. A failing add is skipped but still
                // uses up its file number, so later sounds keep their USERnnnn numbers.
                add(fName, speedable, autoSpeedable, volumable, loopable, trackable, autoTrackable, true);

                size--;
                pos++;
                
                len++;
            }
        }
        private ushort calcCheckSum(byte[] data, int len) {
            ushort Check = 0;
            for (int i = 0; i < len; i++) {
                // Rotates the 16-bit sum left by one bit, then XORs in the byte. Example: 0x8001
                // shifts to 0x0002, the carried top bit makes it 0x0003, and XOR with 0x05 gives
                // 0x0006.
                if (Check >= 0x8000) {
                    Check <<= 1; Check |= 1;
                } else {
                    Check <<= 1;
                }
                Check ^= data[i];
            }
            return Check;
        }
    }
    /// <summary>
    /// Diese Klasse repräsentiert die Konfiguration der beiden Kanäle zum Versenden der 
    /// Geschwindigkeitswerte.
    /// Sie ist von ModellItem abgeleitet und kann daher die ModelListener-Mechanismen nutzen =>
    /// wird der Wert einer PhyChannel-Instanz verändert werden alle "Lauscher" benachrichtigt.
    /// </summary>
    public class PhyChannelCfg : ModelItem {
        public const string ADD_FNAME = @"\VE_SERVO\USER\PHYCHN.BIN";
        private byte _timer1 = 10;
        public byte timer1 {
            get { return _timer1; }
            // Re-assigning timer2 re-runs its bound check against the new timer1; with timer2 at
            // 20, setting timer1 to 30 turns timer2 into 40. Listeners are notified twice.
            set { _timer1 = value; timer2 = timer2; notifyListener(); }
        }
        private byte _timer2 = 20;
        public byte timer2 {
            get { return _timer2; }
            set {
                // timer2 may not be below timer1; a smaller value becomes timer1+10, at most 255.
                // For example, with timer1=50, a value of 20 becomes 60.
                if (value < _timer1) {
                    _timer2 = (byte)Math.Min(_timer1+10, 255);
                } else {
                    _timer2 = value;
                }
                notifyListener();
            }
        }
        /// <summary>
        /// Das Array der Kanäle
        /// </summary>
        public PhyChannel[] channel = new PhyChannel[2];

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="cfg">Referenz auf sein ALSAVEXConfig-Instanz (nötig für den ModellListener)</param>
        public PhyChannelCfg(ALSAVEX_Config cfg) : base(cfg) {
            channel[0] = new PhyChannel(cfg);
            channel[1] = new PhyChannel(cfg);
        }
        /// <summary>
        /// Programmiert (geerbte) Eigenschaften auf ihre Grundwerte
        /// </summary>
        private void reset() {
            // Only the channels are recreated; timer1 and timer2 keep their values.
            channel[0] = new PhyChannel(cfg);
            channel[1] = new PhyChannel(cfg);
        }
        /// <summary>
        /// Liefert den Zielfilenamen
        /// </summary>
        /// <returns>Zieldateiname</returns>
        public string getFilename() {
            return cfg.Folder+ADD_FNAME;
        }
        /// <summary>
        /// Liest die Konfiguration aus einem Verzeichnis ein
        /// </summary>
        public int load() {
            try {
                string fName = getFilename();
                FileStream fs = new FileStream(fName, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fs);
                FileInfo fi = new FileInfo(fName);
                byte[] data = r.ReadBytes((int)fi.Length);
                fs.Close();
                // Layout is length word, channel 0, channel 1, timer1, timer2, checksum word; the
                // sum covers everything before the final two bytes.
                ushort chSum = calcCheckSum(data,0, data.Length-2, 0);
                if (chSum == getWORD(data, data.Length-2)) {
                    int p = 2;
                    channel[0].takeData(data, p);
                    // Each channel reports how many bytes it consumed, which gives the start of
                    // the next block.
                    p += channel[0].DataSize;
                    channel[1].takeData(data, p);
                    p += channel[1].DataSize;
                    // timer1 is set first so that the file's timer2 is checked against the new
                    // timer1; a stored timer2 below timer1 comes back as timer1+10.
                    timer1 = data[p++];
                    timer2 = data[p++];
                    notifyListener();
                    // Returns 2 on success. A checksum mismatch or a read error returns 0, and
                    // only a read error also resets the channels.
                    return 2;
                }
                return 0;
            } catch(Exception ex) {
                MessageBox.Show(ex.Message);
                reset();
            }
            return 0;
        }
        /// <summary>
        /// Schreibt alle Dateien in ein lokales Projekt-Verzeichnis
        /// </summary>
        public void write() {
            try {
                byte[] header = new byte[2+0];
                byte[] chBin0 = channel[0].getData();
                byte[] chBin1 = channel[1].getData();
                // Holds timer1, timer2 and the two checksum bytes.
                byte[] end = new byte[4];
                end[0] = timer1; end[1] = timer2;
                // The length word counts everything after the header; two 5-byte channel blocks
                // give 5+5+4 = 14.
                setWORD(header, 0, (ushort)(chBin0.Length + chBin1.Length + end.Length));

                // The sum is chained by passing each partial result as the start value, in the
                // order the pieces are written, and it leaves out the checksum's own two bytes.
                ushort chSum = calcCheckSum(header, 0, header.Length, 0);
                chSum = calcCheckSum(chBin0, 0, chBin0.Length, chSum);
                chSum = calcCheckSum(chBin1, 0, chBin1.Length, chSum);
                chSum = calcCheckSum(end, 0, end.Length-2, chSum);
                setWORD(end, 2, chSum);
                
                string fName = getFilename();
                FileStream fs = new FileStream(fName, FileMode.Create);
                BinaryWriter w = new BinaryWriter(fs);
                w.Write(header);
                w.Write(chBin0);
                w.Write(chBin1);
                w.Write(end);

                w.Close();
                fs.Close();
            } catch(Exception ex )  { MessageBox.Show(ex.Message); }
        }

    }
    public class FsmConstraint {
        private int _dataSize;
        public int DataSize { get { return _dataSize; } }
        private byte _refID;
        public byte refID { get { return _refID; } }
        private byte _typ;
        public byte typ { get { return _typ; } }
        private byte _value;
        public byte Value { get { return _value; } }
        private string _msg;
        public string msg { get { return _msg; } }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="data">Konfigurationsdaten</param>
        /// <param name="start">Startposition in data</param>
        public FsmConstraint(byte[] data, int start) {
            takeData(data, start);
        }
        /// <summary>
        /// Liest die Daten aus dem Config(-array) aus
        /// </summary>
        /// <param name="data">Konfigurationsdaten</param>
        /// <param name="start">Startposition im data-Array</param>
        private void takeData(byte[] data, int start) {
            int p = start;
            _refID = data[p++];
            _typ = data[p++];
            _value = data[p++];
            char[] msg = new char[256];
            int len = 0;
            // Copies bytes one-to-one into chars until a zero byte or the end of data.
            while (p < data.Length && data[p] != 0) {
                msg[len++] = (char)data[p++];
            }
            _msg = new string(msg, 0, len);
            // Counts the three fixed bytes, the message and its terminator; a message Hi gives
            // 3+2+1 = 6, the offset to the next record.
            _dataSize = (p-start)+1;
        }
        public string proofValue(FsmParamInstSet set,byte b1) {
            byte b2 = getValue(set);
            // A 255 from getValue means no comparison value is available, so the constraint passes
            // with an empty string; otherwise the message is returned only when cmpFunct fails.
            if (b2 == 255) { return ""; }
            if (cmpFunct(b1, b2)) { return ""; }
            return _msg;
        }
        private byte getValue(FsmParamInstSet set) {
            // Values from ParamOffset upward select a parameter by index instead of a constant; an
            // index past the set's list yields 255, which proofValue treats as passing.
            if (_value >= (byte)EnConstraintType.ParamOffset) {
                int idx = _value - (byte)EnConstraintType.ParamOffset;
                if (set.ParamInst.Count>idx) {
                    return set.ParamInst[idx].Value;
                } else {
                    return 255;
                }
            }
            return _value;
        }
        private bool cmpFunct(byte b1, byte b2) {
            // b1 is the left operand, so GTR holds when b1 is greater than the reference value; an
            // unknown typ counts as failed, and proofValue then returns the message.
            switch (_typ) {
                case (byte)EnConstraintFunc.EQU: return b1 == b2;
                case (byte)EnConstraintFunc.GTR: return b1 > b2;
                case (byte)EnConstraintFunc.GEQ: return b1 >= b2;
                case (byte)EnConstraintFunc.LSS: return b1 < b2;
                case (byte)EnConstraintFunc.LEQ: return b1 <= b2;
                case (byte)EnConstraintFunc.NEQ: return b1 != b2;
            }
            return false;
        }
    }
    /// <summary>
    /// Interface für Forbschrittsanzeigen
    /// </summary>
    public interface ProgressDisplay {
        void start(int max);
        void working(int value);
        /// <summary>
        /// SndPool.write calls only inc, once per finished step.
        /// </summary>
        void inc();
        void end();
    }

    
}
