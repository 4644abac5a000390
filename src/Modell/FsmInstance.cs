/*
 * Represents one configured use of a state-machine model: an instance ID, the model taken from the
 * loaded FsmDir, and one value per model parameter kept in an FsmParamInstSet. An instance is
 * built either from a model directly or by parsing bytes, and in the parsing case the model ID in
 * the data must already be present in cfg.fsmDir. getData writes the same layout back with a
 * trailing checksum, and getFileName gives the file it belongs in. Name, picture and the similar
 * properties pass straight through to the model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace NorsaTix.Modell
{
    public class FsmInstance :ModelItem
    {
        public const string ADD_PATH = @"\VE_SERVO\USER\";
        private int _dataSize;

        public int DataSize
        {
            get { return _dataSize; }
        }

    
        Fsm fsm;

        FsmParamInstSet paramInstSet;

       
        public int ALSAVEX_Memory
        {
            get 
            { 
                if(fsm != null)
                {
                    // Ten units of fixed overhead plus one per parameter value, e.g. 4 parameters
                    // need 14; with no model nothing is counted.
                    return 10 + paramInstSet.ParamInst.Count;
                }
                return 0;
            }
        }

        public  FsmParamInst getParamInst(int idx)
        {
            return paramInstSet.ParamInst[idx];
        }

        public void paramterUpdatet()
        {
            notifyListener();
        }

        public string Name
        {
            get { return fsm.Name; }
        }

        public string Kategorie
        {
            get { return fsm.Kategorie; }
        }


        public string Beschreibung
        {
            get { return fsm.Beschreibung; }           
        }

        public int NumPos
        {
            get { return fsm.NumPos; }           
        }
  
        public System.Drawing.Bitmap Picture
        {
            get { return fsm.Picture; }           
        }

        public ushort FsmID
        {
            get 
            { 
                if(fsm != null)
                {
                    return fsm.ID;
                }
                return 0xffff; 
            }            
        }

        private ushort _instID;
        public ushort InstID
        {
            get { return _instID; }
            set 
            {
                // Listeners are notified only when the ID actually changes, not on assigning the
                // same value.
                if (_instID != value)
                {
                    _instID = value;
                    notifyListener();
                }
            }
            
        }

        public FsmInstance(ALSAVEX_Config cfg, Fsm fsm, ushort instID)
            : base(cfg)
        {
            this.fsm = fsm;
            _instID = instID;
            paramInstSet = new FsmParamInstSet(fsm.paramSet, cfg.sndPool);
        }

        public FsmInstance(ALSAVEX_Config cfg, byte[] data, int start)
            :base(cfg)
        {            
            // Layout read here: 2 size bytes (skipped), 1 instance-ID byte, a 2-byte model ID, a
            // parameter-count byte, then one byte per parameter.
            int p = start;
            p += 2;//Größe;
            ushort id = data[p++];//InstanzID;
            ushort ID = getWORD(data, p);//Bedienmodell-ID
            p += 2;
            byte paramCnt = data[p++];
           
            _instID = id;
            
            // The model directory must be loaded before any instance is parsed, and an unknown
            // model ID aborts with an exception asking for a newer resource file.
            fsm = cfg.fsmDir.get(ID);
            if (fsm == null)
            {
                throw new Exception("Das Bedienmodell mit der ID " + ID + " ist nicht in der Ressourcendatei vorhanden. Bitte verwenden Sie die aktuellste Ressourcendatei");
            }
        
            paramInstSet = new FsmParamInstSet(fsm.paramSet, cfg.sndPool, data, p);
            p += paramCnt;
            // DataSize counts the 6 header bytes plus the parameter bytes, e.g. 3 parameters give
            // 9.
            _dataSize = p - start;
        }

        public byte[] getData()
        {
            // Eight bytes of header and checksum plus one per parameter; with 3 parameters len is
            // 11, the size field holds 9 and the checksum fills bytes 9 and 10.
            int len = 8 + paramInstSet.ParamInst.Count;
         
            byte[] data = new byte[len];

            int p = 0;
            setWORD(data, p, (ushort)(len - 2));//Größe;
            p +=2;

            // The instance ID and each parameter value are cut to a single byte, so only values
            // from 0 to 255 come back unchanged when parsed again.
            data[p++] = (byte)_instID;//Instanz-ID
            
            setWORD(data, p, fsm.ID);//FSM-ID;
            p += 2;

            data[p++] = (byte)paramInstSet.ParamInst.Count;//Anzahl Parameter
    
            foreach (FsmParamInst param in paramInstSet.ParamInst)
            {
                data[p++] = (byte)param.Value;              
            }

            // The checksum is calculated with the range 0 to len-2 and stored in the final two
            // bytes.
            ushort checksum = calcCheckSum(data, 0, data.Length - 2, 0);
            setWORD(data, data.Length - 2, checksum);
            return data;
        }

        public string getFileName()
        {
            string path = cfg.Folder;
            // The instance ID is zero-padded to four digits, e.g. 7 gives
            // Folder\VE_SERVO\USER\FSMI0007.BIN; the static overload builds the same name from a
            // given folder.
            return path + ADD_PATH + "FSMI" + String.Format("{0:D4}", InstID) + ".BIN";  
        }

        public static string getFileName(string path, ushort id)
        {
            return path + ADD_PATH + "FSMI" + String.Format("{0:D4}", id) + ".BIN";  
        }

        public override string ToString()
        {
            return fsm.ToString();
        }

        public bool isConfiguerd()
        {
            return paramInstSet.isConfigured();
        }

        /// <summary>
        /// Yields the parameter instances in their stored order, so an instance can be used
        /// directly in foreach.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < paramInstSet.ParamInst.Count; i++)
            {
                yield return paramInstSet.ParamInst.ElementAt(i);
            }
        }

        public int Count()
        {
            return paramInstSet.ParamInst.Count;
        }

        public string proof()
        {
            return paramInstSet.proof();
        }

        public bool hasReferenceTo(SndItem i)
        {
            if (paramInstSet != null)
            {
                return paramInstSet.hasReferenceTo(i);
            }
            return false;
        }
    }
}
