/*
 * Loads a bundle of state-machine models and a text property list from a resource file, keeps them
 * in fsmList and propList, and writes single models out as binary files. The constructor picks the
 * source file, either a path stored in the application settings or the greatest-named matching
 * resource file, and then calls refresh. Assigning SrcFile later repeats that load and notifies
 * listeners. refresh rebuilds both lists from scratch and, when at least one model loads, stores
 * the file path for the next start. Lookups by ID or by property set, and the save methods, work
 * on fsmList as the last refresh left it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace NorsaTix.Modell
{
    public class FsmDir :ModelItem
    {
        /// <summary>
        /// Holds the opened resource file; refresh reads entry 0 as the property list and every
        /// entry with a non-zero ID as one model.
        /// </summary>
        private FileBundle fileBundle;
        byte[] Kennung;
      
        private string _srcFile;
        public string SrcFile
        {
            get { return _srcFile; }
            set 
            { 
                _srcFile = value;
                // The bundle must point at the new file before refresh reads from it, and
                // listeners are told only after the lists are rebuilt.
                fileBundle.FileName = _srcFile;
                refresh();
                notifyListener();
            } 
        }
	
        public List<string> propList = new List<string>();	
        public List<Fsm> fsmList = new List<Fsm>();
        
        public FsmDir(ALSAVEX_Config cfg, byte[]  Kennung)
            :base(cfg)
        {
             
            this.Kennung = Kennung;

            fileBundle = new FileBundle(Kennung);
            NorsaTix.Properties.Settings sett = new NorsaTix.Properties.Settings();
            // A path saved by an earlier successful load takes precedence. Otherwise the ALSAVEX_FSM_*
            // file with the greatest full name in the Resource folder is used.
            if (sett.FSMpath.Length > 0) 
            {
                fileBundle.setFileNameSilent(sett.FSMpath);
            }
            else
            {
                String maxResource = "";

                // Any failure while listing, such as a missing Resource folder, is swallowed;
                // maxResource then stays empty and the bundle's file name is not changed.
                try
                {
                    String srcPath = Application.StartupPath + @"\Resource";
                    string srcFilePattern = "ALSAVEX_FSM_*";

                    System.IO.DirectoryInfo dirSrc = new System.IO.DirectoryInfo(srcPath);
                    System.IO.FileInfo[] files = dirSrc.GetFiles(srcFilePattern, System.IO.SearchOption.TopDirectoryOnly);
                    foreach (System.IO.FileInfo file in files)
                    {
                        if (file.FullName.CompareTo(maxResource) > 0)
                        {
                            maxResource = file.FullName;
                        }
                    }
                }
                catch (Exception )
                {
                    
                }

                if (maxResource != "")
                {
                    fileBundle.setFileNameSilent(maxResource);
                }
            }
           
            // The backing field is set directly, so construction loads the file without notifying
            // listeners as the SrcFile setter would.
            _srcFile = fileBundle.FileName;
            refresh();
        }
     
        public void refresh()
        {
            if(cfg.logChnCfg != null)
            {
                cfg.logChnCfg.clearInstance();
            }

            // Both lists are emptied before reading, so a failed read leaves them empty or partly
            // filled, never mixed with the previous file's contents.
            fsmList.Clear();			
            propList.Clear();

            // Leser Property-Liste
            try
            {
                byte[] data = fileBundle.getData(0);
                if (data != null)
                {
                    int i = 0;
                    // Each line is gathered here one byte per char, so a line can hold at most
                    // 10240 bytes; a longer one throws, and the catch below reports it and stops
                    // reading properties.
                    char[] hlpBuffer = new char[10240];
                    while (i < data.Length)
                    {
                        int cnt = 0;

                        while (i < data.Length && data[i] != 0x0D && data[i] != 0x0A)
                        {
                            hlpBuffer[cnt++] = (char)data[i++];
                        }

                        string str = new string(hlpBuffer, 0, cnt);
                        propList.Add(str);

                        // Runs of CR and LF are skipped together, so blank lines never become
                        // entries: "A\r\n\r\nB" yields just "A" and "B".
                        while (i < data.Length && (data[i] == 0x0D || data[i] == 0x0A))
                        {
                            i++;
                        }

                    }
                }
            }
            catch (Exception exc)
            {  
                MessageBox.Show(exc.Message);             
            }

            // Lesen der eigentlichen Bedienmodelle
            foreach (SrcFile srcFile in fileBundle)
            {
                // Each model is parsed in its own try, so one bad entry is reported and skipped
                // while the rest still load.
                try
                {

                    if (srcFile.ID != 0)
                    {



                        byte[] data = srcFile.getData();
                        Fsm f = new Fsm(cfg, data, 0);

                        fsmList.Add(f);
                    }
                }
                catch (Exception exc)
                {                    
                    MessageBox.Show(exc.Message);
               }
            }

            // The path is saved only when at least one model loaded, and that saved path is what
            // the constructor prefers on the next start.
            if (fsmList.Count > 0)
            {
                NorsaTix.Properties.Settings sett = new NorsaTix.Properties.Settings();
                sett.FSMpath = fileBundle.FileName;
                sett.Save();
            }
        }

        /// <summary>
        /// Linear search that returns the first model with this ID, or null when none matches.
        /// </summary>
        public Fsm get(ushort ID)
        {
            foreach (Fsm f in fsmList)
            {
                if (f.ID == ID)
                {
                    return f;
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps a model only if it has every property in prop; an empty prop list returns all
        /// models.
        /// </summary>
        public List<Fsm> getWithProperties(List<int> prop)
        {
            List<Fsm> newLst = new List<Fsm>();

            foreach (Fsm fsm in fsmList)
            {//Alle Bedienmodelle
                bool all = true;
                foreach (int p in prop)
                {//Alle Properties
                    if (!fsm.hasPropertie(p))
                    {
                        all = false;
                        break;
                    }
                }
                if (all)
                {
                    newLst.Add(fsm);
                }
            }
            return newLst;
        }

        public int Count()
        {
            return fsmList.Count;
        }



        public void save(ushort ID)
        {
            try
            {
                // The ID is zero-padded to five digits, e.g. ID 42 writes to
                // Folder\VE_SERVO\SYS\FSM00042.BIN, and FileMode.Create overwrites an existing
                // file.
                String fileName =  cfg.Folder + @"\VE_SERVO\SYS\FSM" + String.Format("{0:D5}", ID) + ".BIN";
                System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create);
                System.IO.BinaryWriter w = new System.IO.BinaryWriter(fs);
                // An ID missing from fsmList makes get return null; the resulting exception is
                // shown in the message box and the file just created stays empty.
                byte[] data = get(ID).getData();
                w.Write(data, 0, data.Length);
                w.Close();
                fs.Close();
            }
            catch (Exception exc)
            {
                 MessageBox.Show(exc.Message);
            }
        }

       public void save(List<Fsm> lst, ProgressDisplay display)
        {
            // Saves in list order and advances the progress display once per model, also after a
            // save that ended in a message box.
            foreach (Fsm fsm in lst)
            {
                save(fsm.ID);
                display.inc();
            }
        }
    }
}
