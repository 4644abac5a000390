/*
 * Manages the set of state-machine instances as one list that also serves as a load cache. get
 * returns a cached instance by ID or loads its file, checks the trailing checksum and adds the
 * result. New instances come from getNew, and updateInstID renumbers every instance by list
 * position, so IDs depend on order and shift after remove. save writes each instance to its own
 * file. File and checksum errors are shown in a message box and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;

namespace NorsaTix.Modell
{
    public class FsmInstDir : ModelItem
    {

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="cfg"></param>
        public FsmInstDir(ALSAVEX_Config cfg)
            : base(cfg)
        { }

        /// <summary>
        /// The order of this list decides the IDs that updateInstID assigns.
        /// </summary>
        private List<FsmInstance> instLst = new List<FsmInstance>();

        /// <summary>
        /// liefert die Instanz mit der entsprechenden ID
        /// ist diese noch nicht verfügbar, wird sie aus der FSM geladen, 
        /// wenn das FSM-File nicht gefunden wird, wird null geliefert
        /// </summary>
        /// <param name="instID"></param>
        /// <returns></returns>
        public FsmInstance get(ushort instID)
        {
            foreach (FsmInstance i in instLst)
            {
                if (i.InstID == instID)
                    return i;
            }
            // A missing file, a read error or a bad checksum all end in a message box and a null
            // return.
            try 
            {
                string fn = FsmInstance.getFileName(cfg.Folder, instID);
                FileStream fs = new FileStream(fn, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);

                FileInfo fi = new FileInfo(fn);
                byte[] bytes = br.ReadBytes((int)fi.Length);

                br.Close();
                fs.Close();

                // The last two bytes hold a checksum over the bytes before them. For a 10-byte
                // file, the sum covers bytes 0..7 and is compared with the word at offset 8.
                ushort chkSum = calcCheckSum(bytes, 0, bytes.Length - 2, 0);
                if (chkSum != getWORD(bytes, bytes.Length - 2))
                {
                    throw new Exception("Fehlerhafte Datei " + fn);
                }

                // The instance is parsed from offset 0 of the whole buffer and cached, so later
                // calls with this ID skip the file.
                FsmInstance i = new FsmInstance(cfg, bytes, 0);
                instLst.Add(i);
                return i;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return null;
        }
        public FsmInstance getAt(int idx)
        {
            return instLst[idx];
        }
        public FsmInstance getNew(Fsm fsm)
        {
            // A new instance only gets a valid ID from the renumbering below.
            FsmInstance i = new FsmInstance(cfg, fsm, 0);
            instLst.Add(i);
            updateInstID();
            return i;
        }
        public void remove(FsmInstance fi)
        {
            instLst.Remove(fi);
        }
        public void clear()
        { instLst.Clear(); }
        public int Count()
        { return (instLst.Count);}

        /// <summary>
        /// IDs start at 1. Three instances get 1, 2 and 3. After the second is removed, a new call
        /// gives 1 and 2, so the third instance's ID changes.
        /// </summary>
        public void updateInstID()
        {
            // allen FsmInstance-Elementen eine fortlaufende ID zuordnen
            ushort instID = 1;
            foreach (FsmInstance i in instLst)
            {
                i.InstID = instID;
                instID++;
            }
        }
        /// <summary>
        /// display.inc runs only after a successful write. A failing file is reported and the loop
        /// goes on with the next one.
        /// </summary>
        public void save(ProgressDisplay display)
        {
            foreach (FsmInstance fi in instLst)
            {
                FileStream fs = null;
                try
                {
                    fs = new FileStream(fi.getFileName(), FileMode.Create);
                    BinaryWriter bw = new BinaryWriter(fs);
                    byte[] data = fi.getData();
                    bw.Write(data, 0, data.Length);
                    bw.Close();
                    fs.Close();
                    display.inc();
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

        }
        /// <summary>
        /// liefert Liste der in enthaltenen Instanzen verwendeten Fsm's
        /// </summary>
        /// <returns></returns>
        public List<Fsm> getUsedFSM()
        {
            List<Fsm> result = new List<Fsm>();
            foreach (FsmInstance fi in instLst)
            {
                // Fsm IDs are deduplicated by a linear scan, so each Fsm appears once, in the
                // order of first use.
                ushort fsmID = fi.FsmID;
                bool present = false;
                foreach (Fsm f in result)
                {
                    if (f.ID == fsmID)
                    { present = true; break; }
                }
                if (!present)
                    result.Add(cfg.fsmDir.get(fsmID));
            }
            return result;
        }
        /// <summary>
        /// prüft alle Instanzen auf Konsistenz
        /// </summary>
        /// <returns></returns>
        public string proof()
        {
            // The check stops at the first instance that reports a problem. An empty string means
            // every instance passed.
            foreach (FsmInstance i in instLst)
            {
                string proof = i.proof();
                if (proof != "")
                {
                    // The message starts with the name of the log channel that carries this
                    // instance ID.
                    string result = cfg.logChnCfg.getChannelWithFsmInst(i.InstID).getBezeichner();
                    result += ":\n\nDas zugeordnete Bedienmodell meldet: \n";
                    result += proof;
                    return (result);
                }
            }
            return ("");
        }
        /// <summary>
        /// Returns false for an empty list.
        /// </summary>
        public bool hasReferenceTo(SndItem i)
        {
            foreach (FsmInstance fi in instLst)
            {
                if (fi.hasReferenceTo(i))
                    return true;
            }
            return false;
        }
    }
}
