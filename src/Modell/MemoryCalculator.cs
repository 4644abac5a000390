/*
 * Sums the memory that the current configuration needs, so it can be compared with the fixed
 * installed capacity.
 */
using System.Collections.Generic;

namespace NorsaTix.Modell
{
    public class MemoryCalculator : ModelItem
    {

        /// <summary>
        /// Fixed device capacity, in the same units as the ALSAVEX_Memory values summed below.
        /// </summary>
        public int installedMemory
        {
            get { return 610; }
        }
        public int neededMemory
        {
            get { return calcNeededMemory(); }
        }

        public MemoryCalculator(ALSAVEX_Config cfg)
            :base(cfg)
        {

        }

        /// <summary>
        /// Adds the sound pool, then each used model's own requirement, then for every logical
        /// channel its model instance (when set) plus the channel itself, and finally the maps;
        /// every ID from getUsedFSM must exist in fsmDir, since a null model throws here.
        /// </summary>
        private int calcNeededMemory()
        { 
            int ret = 0;
            ret += cfg.sndPool.ALSAVEX_Memory;

            List<ushort> fsmIdLst = cfg.logChnCfg.getUsedFSM();

            foreach (ushort fsmID in fsmIdLst)
            {
                Fsm fsm = cfg.fsmDir.get(fsmID);
                ret += fsm.ALSAVEX_Memory;
            }

            foreach (LogChannel chnCfg in cfg.logChnCfg.logChnList)
            {
                if (chnCfg.FsmInst != null)
                {
                    ret += chnCfg.FsmInst.ALSAVEX_Memory;
                }
                ret += chnCfg.ALSAVEX_Memory;
            }

            ret += cfg.maps.ALSAVEX_memory;
            
            return ret;
        }
    }
}
