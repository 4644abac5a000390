using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;

namespace NorsaTix.Modell
{
    /// <summary>
    /// Holds the logical channels of both physical inputs and stores them in one checksummed file
    /// inside the configuration folder.
    /// </summary>
    public class LogChannelCfg : ModelItem
    {
        public const string ADD_FNAME = @"\VE_SERVO\USER\LOGCHN.BIN";

        public List<LogChannel> logChnList = new List<LogChannel>();

        public LogChannelCfg(ALSAVEX_Config cfg)
            : base(cfg)
        {
        }

        /// <summary>
        /// liefert eine Liste der verwendeten FSM-IDs
        /// idee: die Prüfung auf gültigkeit erfolgt bereits bevor die Liste in der Config-Klasse erzeugt wird
        /// </summary>
        /// <returns></returns>
        public List<ushort> getUsedFSM()
        {
            List<ushort> result = new List<ushort>();

            foreach (LogChannel logChn in logChnList)
            {
                ushort fsmID = logChn.FSM_ID;
                // 0xffff marks a channel without a model. Each ID is listed once, in order of
                // first use.
                if (fsmID != 0xffff)
                { 
                    if (!result.Contains(fsmID)) 
                        result.Add(fsmID);             
                }
            } 
            return result;
        }
        /// <summary>
        /// aktualisiert das übergebene physikalische Messsystem
        /// </summary>
        public void update(PhyChannelCfg phyChnCfg, uint phyChn)
        {
            // alte Referenzen auf das phys System löschen
            int i = 0;
            while (i < logChnList.Count())
            {
                LogChannel l = logChnList[i];
                // Plug is 1-based while phyChn is 0-based. Every channel of this input is removed
                // before it is rebuilt, so calling this twice does not duplicate channels.
                if (l.Plug == phyChn + 1)
                {
                    l.FsmInst = null;
                    logChnList.RemoveAt(i);
                }
                else
                    i++;
            }

            // die verwendete(n) logischen Messkanäle definieren
            switch (phyChnCfg.channel[phyChn].PhyChnMode)
            {
                // Servo mode gives one analog channel. The two sync modes give eight digital
                // channels numbered 1..8, and NONE or any unknown mode gives none.
                case PhyChannel.CHANNEL_MODE_SERVO:
                    logChnList.Add(new LogChannel(cfg, phyChn + 1, false, 1, 3, false, false, false, false));
                    break;
                case PhyChannel.CHANNEL_MODE_MIN_SYNC:
                case PhyChannel.CHANNEL_MODE_MAX_SYNC:
                    for (uint lc = 1; lc <= 8; lc++)
                        logChnList.Add(new LogChannel(cfg, phyChn + 1, true, lc, 3, false, false, false, false));
                    break;
                case PhyChannel.CHANNEL_MODE_NONE:
                    break;
            }
            // sortieren
            bool change = true;
            // Keeps the list ordered by plug, then by channel number, after the new channels have
            // been appended at the end.
            while (change)
            {
                change = false;
                for (i = 0; i < logChnList.Count - 1; i++)
                {
                    if ((logChnList[i].Plug > logChnList[i + 1].Plug)
                      || ((logChnList[i].Plug == logChnList[i + 1].Plug) && (logChnList[i].LogChn > logChnList[i + 1].LogChn)))
                    {
                        LogChannel l = logChnList[i];
                        logChnList[i] = logChnList[i + 1];
                        logChnList[i + 1] = l;
                        change = true;
                    }
                }
            }
            notifyListener();
        }

        /// <summary>
        /// löscht bei allen löschen aus dem physikalischen Messsystem jede
        /// andere Zuordnung ausser der des übergebenen
        /// </summary>
        public void releaseSpeed(LogChannel logChn)
        {
            // Leaves at most one channel with this role. If logChn is not in the list, the role is
            // cleared on every channel.
            foreach (LogChannel l in logChnList)        
                if (!l.Equals(logChn)) 
                    l.ForSpeed = false;    
        }

        /// <summary>
        /// löscht bei allen löschen aus dem physikalischen Messsystem jede
        /// andere Zuordnung ausser der des übergebenen
        /// </summary>
        public void releaseVolume1(LogChannel logChn)
        {
            foreach (LogChannel l in logChnList)
                if (!l.Equals(logChn))
                    l.ForVolume1 = false;
        }
        /// <summary>
        /// löscht bei allen löschen aus dem physikalischen Messsystem jede
        /// andere Zuordnung ausser der des übergebenen
        /// </summary>
        public void releaseVolume2(LogChannel logChn)
        {
            foreach (LogChannel l in logChnList)
                if (!l.Equals(logChn))
                    l.ForVolume2 = false;
        }
        /// <summary>
        /// löscht bei allen löschen aus dem physikalischen Messsystem jede
        /// andere Zuordnung ausser der des übergebenen
        /// </summary>
        public void releaseTrack(LogChannel logChn)
        {
            foreach (LogChannel l in logChnList)
                if (!l.Equals(logChn))
                    l.ForTrack = false;
        }

        /// <summary>
        /// liefert die Belegung der Kanäle für den Parameter MappingTyp 
        /// </summary>
        /// <param name="MappingTyp"></param>
        /// <returns></returns>
        public bool isUsed(int MappingTyp)
        {
            // The mapping numbers do not follow the bit order of the file: 2 is track and 3 is
            // volume 2. Any other value returns false.
            switch (MappingTyp)
            {
                case Maps.SPEED:
                    foreach (LogChannel l in logChnList)
                        if (l.ForSpeed)
                            return true;
                    return false;
                case Maps.VOLUMEN1:
                    foreach (LogChannel l in logChnList)
                        if (l.ForVolume1)
                            return true;
                    return false;
                case Maps.TRACK:
                    foreach (LogChannel l in logChnList)
                        if (l.ForTrack)
                            return true;
                    return false;
                case Maps.VOLUMEN2:
                    foreach (LogChannel l in logChnList)
                        if (l.ForVolume2)
                            return true;
                    return false;
            }
            return false;
        }

        /// <summary>
        /// entfernt alle Modell-Instanzen aus der LogkalKanal-Falsche (wird beim Laden benötigt)
        /// </summary>
        public void clearInstance()
        {
            foreach (LogChannel l in logChnList)
                l.FsmInst = null;
        }

        /// <summary>
        /// liefert den Dateinamen für die Datei der logischen Kanäle
        /// </summary>
        /// <returns></returns>
        public string getFilename()
        {
            return cfg.Folder + ADD_FNAME;
        }

        /// <summary>
        /// lädt die Datei der log Kanäle, 
        /// </summary>
        public int load()
        {
            try
            {
                // Instance references are dropped before the list is cleared so that no channel
                // keeps pointing at an instance from the old configuration.
                clearInstance();
                logChnList.Clear();

                string fname = getFilename();
                FileInfo fi = new FileInfo(fname);

                byte[] result;
                // Datei lesen  
                FileStream fs = new FileStream(fname, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                result = br.ReadBytes((int)fi.Length);
                fs.Close();

                // Prüfsumme lesen
                int CHK = (int)fi.Length - 2;
                // The checksum sits in the last two bytes, low byte first, and covers everything
                // before it. A file shorter than two bytes ends in the catch block.
                ushort chkSum = (ushort)(result[CHK] + (result[CHK + 1] << 8));

                // Prüfsumme kontrollieren
                if (calcCheckSum(result, 0, CHK, 0) == chkSum)
                {
                    // Datei interpretieren 
                    takeData(result);
                    notifyListener();
                    // Only a valid file returns here. On a checksum mismatch or an exception the
                    // list stays empty and both inputs are rebuilt below.
                    return (1);
                }
                else
                {
                    notifyListener();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
		        logChnList.Clear();  
                notifyListener();
            }
            cfg.updateLogChannel(0); 
            cfg.updateLogChannel(1);
            return (0);
        }

        /// <summary>
        /// schreibt die log Kanäle in eine Datei
        /// </summary>
        public void write()
        {
            FileStream fs = null;
            try
            {
                string fname = getFilename();

                fs = new FileStream(fname, FileMode.Create);
                BinaryWriter bw = new BinaryWriter(fs);

                byte[] bytes = getData();

                bw.Write(bytes);

                bw.Close();
                fs.Close();
            }
            catch (Exception ex) 
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                if (fs != null) fs.Close();
            }

        }

        /// <summary>
        /// stellt die Daten der logischen Kanäle für die Datei bereit
        /// </summary>
        /// <returns></returns>
        private byte[] getData()
        {
            // Renumbers the instances first so that the ID byte written for each channel matches
            // the instance order that is saved alongside it.
            cfg.fsmInstDir.updateInstID();

            UInt32 nChn = (uint)logChnList.Count;

            // File layout is a 2-byte length, a 1-byte count, 3 bytes per channel, then a 2-byte
            // checksum. For example, 9 channels give 3 + 27 + 2 = 32 bytes, and the length word
            // holds 30.
            int l = 3 + (int)nChn * 3 + 2;
            byte[] result = new byte[l];

            // Länge (ohne Check Sum)
            int j = 0;
            setWORD(result, j, (ushort)(l - 2));            
            j += 2;

            // Anzahl log Kanäle
            result[j++] = (byte)(nChn);


            foreach (LogChannel l1 in logChnList)         
            {
                // Kanalnummer 1..x
                byte chn = (byte)((byte)(l1.LogChn - 1) + (byte)((l1.Plug - 1) * 8));
                result[j] = chn;
                // mapping Param
                result[j + 1] = (byte)((l1.numPos & 0x0F)
                        | (l1.ForSpeed ? (byte)0x80 : (byte)0)
                        | (l1.ForVolume1 ? (byte)0x40 : (byte)0)
                        | (l1.ForVolume2 ? (byte)0x20 : (byte)0)
                        | (l1.ForTrack ? (byte)0x10 : (byte)0));
                result[j + 2] = (byte)(l1.FSMInstID & 0xFF);
                j += 3;
            }
            // Prüfsumme hinzufügen
            ushort chk = calcCheckSum(result, 0, j, 0);
            setWORD(result, j, chk);
            return result;
        }

        /// <summary>
        /// interpretiert die Daten der logischen log Kanäle (wird nach dem Laden der Datei augerufen)
        /// </summary>
        private void takeData(byte[] data)
        {
            logChnList.Clear();

            // Skips the length word without checking it. The count byte decides how many 3-byte
            // records are read.
            int pos = 2;
            for (UInt32 n = data[pos++]; n > 0; n--)
            {
                byte chn = data[pos];
                byte numPos = (byte)(data[pos + 1] & 0x0F);
                bool forSpeed = (((data[pos + 1] & 0x80) != 0) ? true : false);
                bool forVolume1 = (((data[pos + 1] & 0x40) != 0) ? true : false);
                bool forVolume2 = (((data[pos + 1] & 0x20) != 0) ? true : false);
                bool forTrack = (((data[pos + 1] & 0x10) != 0) ? true : false);
                // Only two plugs can be decoded. Any value of 8 or more is taken as plug 2.
                uint plug = (uint)(((chn <= 7 ? 1 : 2)));
                if (plug == 2) chn -= 8;
                // The digital flag is not stored in the file. It comes from the current physical
                // mode, so the physical configuration has to be loaded before this runs.
                bool digital = (cfg.phyChnCfg.channel[plug - 1].PhyChnMode == PhyChannel.CHANNEL_MODE_MAX_SYNC)
                  || (cfg.phyChnCfg.channel[plug - 1].PhyChnMode == PhyChannel.CHANNEL_MODE_MIN_SYNC);

                ushort instId = (ushort)(data[pos + 2]);
                // The file stores a single byte, so 0xff is widened back to 0xffff, which means no
                // instance.
                if (instId == 0xff)
                    instId = 0xffff;

                FsmInstance fi = null;
                if (instId != 0xffff)
                {
                    // May read the instance file from disk. It yields null if that fails, and the
                    // channel is then kept without an instance.
                    fi = cfg.fsmInstDir.get(instId);
                }

                LogChannel l = new LogChannel(cfg, plug, digital, (uint)(chn + 1), numPos, forSpeed, forVolume1, forVolume2, forTrack, fi);
                logChnList.Add(l);
                pos += 3;
            }
            cfg.fsmInstDir.updateInstID();
        }

        /// <summary>
        /// liefert den logischen Kanal mit der zugeordneten Modell-Instanz fsmInstId
        /// </summary>
        /// <param name="fsmInstId"></param>
        /// <returns></returns>
        public LogChannel getChannelWithFsmInst(uint fsmInstId)
        {
            // Returns the first matching channel, or null when no channel uses this instance.
            foreach (LogChannel l in logChnList)
            {
                if (l.FSMInstID == fsmInstId)
                    return l;
            }
            return null;
        }
   }
}
