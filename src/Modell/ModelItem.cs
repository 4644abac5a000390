/*
 * Base for model parts: keeps the owning configuration, passes change notices to its listeners,
 * and offers little-endian 16-bit word access and a rotate-and-XOR checksum over byte buffers.
 */
#region Using Directives

using System.Windows.Forms;

#endregion

namespace NorsaTix.Modell
{
    public class ModelItem
    {

        protected ALSAVEX_Config cfg;

        public ModelItem(ALSAVEX_Config cfg)
        {
            this.cfg = cfg;
        }

        public void notifyListener()
        {
            cfg.notifyListener();
        }

        /// <summary>
        /// The last two bytes hold the checksum over all bytes before them, low byte first; data
        /// shorter than two bytes throws on indexing.
        /// </summary>
        protected bool proofData(byte[] data)
        {
            ushort chkSum = calcCheckSum(data, 0, data.Length - 2, 0);
            return chkSum == getWORD(data, data.Length - 2);
        }

        protected ushort calcCheckSum(byte[] data)
        {
            return calcCheckSum(data, 0, data.Length, 0);
        }

        protected ushort calcCheckSum(byte[] data, ushort initChkSum)
        {
            return calcCheckSum(data, 0, data.Length, initChkSum);
        }


        /// <summary>
        /// Rotates the sum left one bit, carrying bit 15 into bit 0, then XORs the byte; len is an
        /// end index, not a count. E.g. 0x8001 then byte 0x02: rotate gives 0x0003, XOR gives
        /// 0x0001.
        /// </summary>
        protected ushort calcCheckSum(byte[] data, int start, int len, ushort initChkSum)
        {
            ushort chkSum = initChkSum;

            for (int i = start; i < len; i++)
            {
                if (chkSum >= 0x8000)
                {
                    chkSum <<= 1;
                    chkSum |= 0x01;
                }
                else
                    chkSum <<= 1;

                chkSum ^= data[i];
            }
            return chkSum;
        }

        

        protected ushort getWORD(byte[] data, int idx)
        {
            // Low byte first: bytes 0x34, 0x12 give 0x1234.
            return (ushort)(data[idx] + ((data[idx + 1] << 8)));
        }

        protected void setWORD(byte[] data, int idx, ushort u)
        {
            data[idx] = (byte)(u & 0xFF);
            data[idx + 1] = (byte)((u >> 8) & 0xFF);
        }
    }
}
