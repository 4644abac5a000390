/*
 * Holds the whole device configuration and creates all of its parts: physical and logical channel
 * settings, FSM directory and instances, sound pool, maps, memory calculator and system sounds.
 * Most parts receive this object. After creation, the logical channels are linked to physical
 * channels 0 and 1. load and canLoad work on the parts' files. write builds the folder tree under
 * Folder and writes every part there while advancing a progress display. checkConfig gathers
 * plausibility messages for the user.
 */
#region Using Directives

using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

#endregion

namespace NorsaTix.Modell
{

    public class ALSAVEX_Config
    {
        /// <summary>
        /// Observers told of each change; the list keeps duplicates, so a listener added twice is
        /// notified twice.
        /// </summary>
        List<ModellListener> listener = new List<ModellListener>();
        /// <summary>
        /// Identification bytes handed to SysSoundBundle when it is created.
        /// </summary>
        private byte[] SND_KENNUNG = { 0x56, 0x45, 0x53, 0x53, 0x4E, 0x44 };
        /// <summary>
        /// Identification bytes handed to FsmDir when it is created.
        /// </summary>
        private byte[] FSM_KENNUNG = { 0x56, 0x45, 0x53, 0x46, 0x53, 0x4D };

        /// <summary>
        /// Target folder for write; empty until set, and checkConfig reports it while it stays
        /// empty.
        /// </summary>
        private string _folder;

        public PhyChannelCfg phyChnCfg;
        public LogChannelCfg logChnCfg;
        public FsmDir fsmDir;
        public FsmInstDir fsmInstDir;
        public SndPool sndPool;
        public Maps maps;
        public MemoryCalculator memoryCalc;
        public SysSoundBundle sysSnds;

        public ALSAVEX_Config()
        {
            _folder = "";
            fsmDir = new FsmDir(this, FSM_KENNUNG);
            fsmInstDir = new FsmInstDir(this);
            sysSnds = new SysSoundBundle(SND_KENNUNG);

            phyChnCfg = new PhyChannelCfg(this);
            logChnCfg = new LogChannelCfg(this);
            sndPool = new SndPool(this);

            maps = new Maps(this);
            memoryCalc = new MemoryCalculator(this);

            // Runs only after both phyChnCfg and logChnCfg exist, since update is given the
            // physical configuration; done for physical channels 0 and 1.
            updateLogChannel(0);
            updateLogChannel(1);
        }

        public string Folder
        {
            get
            {
                return _folder;
            }
            set
            {
                // Setting the same path again sends no notice.
                if (_folder != value)
                {
                    _folder = value;
                    notifyListener();
                }
            }
        }

        public void addListener(ModellListener l)
        {
            listener.Add(l);
            // The new listener gets the current state at once rather than waiting for the next
            // change.
            l.hasChanged(this);
        }

        public void removeListener(ModellListener l)
        {
            // List.Remove drops only the first match and ignores a listener that was never added.
            listener.Remove(l);
        }

        /// <summary>
        /// Called by the Folder setter and by ModelItem.notifyListener; a listener that adds or
        /// removes listeners inside hasChanged makes the foreach throw, because the list changed
        /// during enumeration.
        /// </summary>
        public void notifyListener()
        {
            foreach (ModellListener l in listener)
            {
                l.hasChanged(this);
            }
        }

        public void load()
        {
            // FSM instances are discarded before the four parts load.
            fsmInstDir.clear();

            // Each load returns a count and the counts are summed; the message only tells whether
            // the total is above zero, so 0+3+0+0 still reports loaded data.
            int cnt = sndPool.load();
            cnt += phyChnCfg.load();
            cnt += logChnCfg.load();
            cnt += maps.load();

            if (cnt > 0)
                MessageBox.Show("Vorhandene Daten geladen");
            else
                MessageBox.Show("Keine Daten gefunden");
        }

        public bool canLoad()
        {
            // True only when the files of the sound pool, both channel configurations and the maps
            // all exist; the first missing file gives false, and any exception, such as FileInfo
            // rejecting an invalid path, also gives false.
            try
            {
                String fn = sndPool.getFilename();
                FileInfo fInfo = new FileInfo(fn);
                if (!fInfo.Exists) return false;

                fn = phyChnCfg.getFilename();
                fInfo = new FileInfo(fn);
                if (!fInfo.Exists) return false;

                fn = logChnCfg.getFilename();
                fInfo = new FileInfo(fn);
                if (!fInfo.Exists) return false;

                fn = maps.getFilename();
                fInfo = new FileInfo(fn);
                if (!fInfo.Exists) return false;

                return true;

            }
            catch (Exception) { }
            return false;
        }

        public void write(ProgressDisplay display)
        {
            try
            {
                // Progress steps: 9 for the nine inc calls made directly here, plus the instance,
                // used FSM and sound counts for the saves that take the display, plus one; e.g. 2
                // instances, 1 used FSM and 5 sounds give 18.
                int totalTime = 9 +
                    fsmInstDir.Count() +
                    fsmInstDir.getUsedFSM().Count +
                    sndPool.Count() + 1;

                display.start(totalTime);

                // Runs before the folder check, so it takes effect even when write stops because
                // the folder is missing.
                fsmInstDir.updateInstID();
                display.inc();

                DirectoryInfo dir = new DirectoryInfo(_folder);
                // A missing target folder ends write after the message with the display at two
                // steps, whereas the subfolders below are created when absent.
                if (!dir.Exists)
                {
                    MessageBox.Show("Das Verzeichnis '" + _folder + "' exisiterit nicht");
                    return;
                }
                display.inc();

                dir = new DirectoryInfo(_folder + "\\VE_SERVO");
                if (!dir.Exists) dir.Create();
                display.inc();

                dir = new DirectoryInfo(_folder + "\\VE_SERVO\\USER");
                if (!dir.Exists) dir.Create();
                display.inc();

                dir = new DirectoryInfo(_folder + "\\VE_SERVO\\SYS");
                if (!dir.Exists) dir.Create();
                display.inc();

                // Needs the SYS subfolder created just above.
                sysSnds.extract(_folder + "\\VE_SERVO\\SYS", "SYS", ".WAV");

                
                String fn = _folder + "\\VECONFIG.INI";
                // FileMode.Create replaces an existing VECONFIG.INI.
                FileStream stream = new FileStream(fn, FileMode.Create);

                String INI = "ADR     = 50\r\n" +
                             "VOL     = 80\r\n" +
                             "SLEEP   = 0\r\n" +
                             "MUTE    = 0\r\n" +
                             "STARTUP = STARTUP.WAV\r\n";

                // Each char is written as its low byte, which suffices for this ASCII text with CR
                // LF line ends.
                for (int i = 0; i < INI.Length; i++)
                    stream.WriteByte((byte)INI[i]);

                stream.Close();

                display.inc();

                phyChnCfg.write();
                display.inc();

                logChnCfg.write();
                display.inc();

                fsmInstDir.save(display);
                // The FSM directory is saved after the instances and receives the list of FSMs
                // they use.
                fsmDir.save(fsmInstDir.getUsedFSM(), display);

                sndPool.write(display);

                maps.write();
                display.inc();

            }
            catch (Exception e)
            {
                // Any exception stops the remaining steps and is only shown as a message.
                MessageBox.Show(e.Message);
            }
        }

        public bool hasReferenceTo(SndItem s)
        {
            return fsmInstDir.hasReferenceTo(s);
        }

        public void updateLogChannel(uint phyChn)
        {
            logChnCfg.update(phyChnCfg, phyChn);
        }

        public List<CheckMsg> checkConfig()
        {
            // Messages come in check order, each with a number passed as DlgID; if no check fails,
            // one success message with 8 is added, so the list is never empty.
            List<CheckMsg> result = new List<CheckMsg>();

            if (sysSnds.Count() == 0)
                result.Add(new CheckMsg("Keine Ressourcendatei mit Systemklänge angegeben", 1));

            if (fsmDir.Count() == 0)
                result.Add(new CheckMsg("Keine Ressourcendatei mit Bedienmodellen angegeben", 1));

            if (Folder == "")
                result.Add(new CheckMsg("Kein Zielverzeichnis angegeben", 2));

            if (sndPool.Count() == 0)
                result.Add(new CheckMsg("Kein Klang vorhanden", 3));

            if (logChnCfg.logChnList.Count == 0)
                result.Add(new CheckMsg("Am Voce-Emitter-Servo wird nichts angeschlossen", 4));

            List<ushort> usedFsms = logChnCfg.getUsedFSM();
            if (usedFsms.Count == 0)
                result.Add(new CheckMsg("Kein Bedienmodell wird verwendet", 5));

            // Only instances that are not fully configured and are attached to a logical channel
            // are reported; null entries and unattached instances are skipped.
            for (int i = 0; i < fsmInstDir.Count(); i++)
            {
                FsmInstance fi = fsmInstDir.getAt(i);
                if (fi != null)
                {
                    if (!fi.isConfiguerd())
                    {
                        LogChannel lc = logChnCfg.getChannelWithFsmInst(fi.InstID);
                        if (lc != null)
                            result.Add(new CheckMsg("Für das Bedienmodell '" +
                                fi.Name + "' (" + lc.getBezeichner() + "') sind nicht alle Parameter gesetzt", 5));
                    }
                }
            }

            // Each source check passes if at least one sound in the pool allows that change.
            if (logChnCfg.isUsed(Maps.SPEED))
            {
                bool speedable = false;
                foreach (SndItem snd in sndPool.SndItems)
                    if (snd.Speedable)
                        speedable = true;

                if (!speedable)
                    result.Add(new CheckMsg("Kanal als Quelle für Geschwindigkeitsänderungen angegeben, aber keinen Klang, dessen Geschwindigkeit geändert werden darf", 3));

            }

            // Either of the two volume sources triggers the volume check.
            if (logChnCfg.isUsed(Maps.VOLUMEN1) || logChnCfg.isUsed(Maps.VOLUMEN2))
            {
                bool volumeable = false;
                foreach (SndItem snd in sndPool.SndItems)
                    if (snd.Volumeable)
                        volumeable = true;

                if (!volumeable)
                    result.Add(new CheckMsg("Kanal als Quelle für Lautsärkeänderungen angegeben, aber keinen Klang, dessen Lautstärke geändert werden darf", 3));

            }

            if (logChnCfg.isUsed(Maps.TRACK))
            {
                bool trackable = false;
                foreach (SndItem snd in sndPool.SndItems)
                    if (snd.Trackable)
                        trackable = true;

                if (!trackable)
                    result.Add(new CheckMsg("Kanal als Quelle für Spuränderungen angegeben, aber keinen Klang, dessen Spur geändert werden kann oder darf", 3));

            }

            // Equal needed and installed memory passes; only a strict excess is reported.
            if (memoryCalc.neededMemory > memoryCalc.installedMemory)
                result.Add(new CheckMsg("Die Konfiguration benötigt mehr Speicherplatz als beim VE-Servo vorhanden. Die Initialisierung des VE-Servo's wird fehlschlagen.", 5));

            if (result.Count == 0)
                result.Add(new CheckMsg("Alle Angaben sind plausibel", 8));

            return result;
        }

    }

}
