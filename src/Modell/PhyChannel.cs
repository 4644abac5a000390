/*
 * Holds the input settings of one physical channel: a valid time window, averaging, channel order,
 * logical channel count, type, mode, sync time and sync count. takeData and getData convert these
 * to and from a 10-byte little-endian record. Every property setter notifies the configuration's
 * listeners only when the value actually changes. Setting PhyChnTyp applies a preset to several
 * other fields. Any field set before the type can therefore be overwritten by that preset.
 */
#region Using Directives


using System.Windows.Forms;

#endregion

namespace NorsaTix.Modell
{
	public class PhyChannel : ModelItem
	{
        /// <summary>
        /// Mode values stored in the mode byte; the PhyChnTyp setter picks one of them for each
        /// type.
        /// </summary>
        public const int CHANNEL_MODE_NONE = 0;
        public const int CHANNEL_MODE_SERVO = 1;
        public const int CHANNEL_MODE_MIN_SYNC = 2;
        public const int CHANNEL_MODE_MAX_SYNC = 3;

        /// <summary>
        /// Type values stored in the type byte; each selects a preset in the PhyChnTyp setter.
        /// </summary>
        public const int CHANNEL_TYP_NONE = 0;
        public const int CHANNEL_TYP_SERVO_STD = 1;
        public const int CHANNEL_TYP_SERVO_CUSTOM = 2;
        public const int CHANNEL_TYP_MS_FUTABA = 3;
        public const int CHANNEL_TYP_MS_GRAUPNER = 4;
        public const int CHANNEL_TYP_MS_CUSTOM = 5;

        public PhyChannel(ALSAVEX_Config cfg)
            : base(cfg)
        {
            resetData();
        }

        /// <summary>
        /// Defaults equal the SERVO_STD preset plus sync time 1000, one sync and 8 logical
        /// channels; fields are written directly, so no notice is sent.
        /// </summary>
        public void resetData()
        {
            _wMinValidTime = 900;
            _wMaxValidTime = 2100;
            _bAvg = true;
            _bPhyChnMode = CHANNEL_MODE_SERVO;
            _bPhyChnTyp = CHANNEL_TYP_SERVO_STD; 

            _wSyncTime = 1000;
            _bNumSync = 1;
            _bInvChnOrder = false;
            _bNumLogChn = 8; 
        }

        /// <summary>
        /// Reads the layout getData writes, starting at start: min time (2 bytes), max time (2), a
        /// flag byte, type, mode, sync time (2) and sync count, 10 bytes in all, so data needs at
        /// least start+10 bytes or indexing throws.
        /// </summary>
        public void takeData(byte[] data, int start)
        {
            int idx = start;

            _wMinValidTime = getWORD(data, idx);
            idx += 2;

            _wMaxValidTime = getWORD(data, idx);
            idx += 2;

            // Flag byte: bit 0 inverted order, bit 1 averaging, bits 4 to 7 logical channel count;
            // e.g. 0x82 gives normal order, averaging on and 8 channels.
            _bInvChnOrder = (data[idx] & 1) == 1;
            _bAvg = (data[idx] & 2) == 2;
            _bNumLogChn = (byte)((data[idx] >> 4) & 0x0F);
            idx++;

            _bPhyChnTyp = data[idx++];
            _bPhyChnMode = data[idx++];

            _wSyncTime = getWORD(data, idx);
            idx += 2;

            _bNumSync = data[idx++];
            // Fields are set directly, so listeners get one notice for the whole record and no
            // type preset is applied.
            notifyListener();
        }

        /// <summary>
        /// Values wider than their field lose the high bits: the times and sync time keep 16 bits,
        /// while type, mode and sync count keep 8.
        /// </summary>
        public byte[] getData()
        {
            byte[] data = new byte[DataSize];
            int idx = 0;

            setWORD(data, idx, (ushort)MinValidTime); idx += 2;
            setWORD(data, idx, (ushort)MaxValidTime); idx += 2;
            // A channel count above 15 keeps only its low four bits; e.g. Avg on, normal order and
            // 8 channels give 0x82.
            data[idx++] = (byte)((Avg ? 0x02 : 0) | (InvChnOrder ? 0x01 : 0) | ((_bNumLogChn & 0x0F) << 4));
            data[idx++] = (byte)PhyChnTyp;
            data[idx++] = (byte)PhyChnMode;
            setWORD(data, idx, (ushort)SyncTime); idx += 2;
            data[idx++] = (byte)NumSync;

            return data;
        }


        public int DataSize
        {
            get { return _dataSize; }
        }

        /// <summary>
        /// Matches the layout: 2+2+1+1+1+2+1 bytes.
        /// </summary>
        private int _dataSize = 10;

        uint _wMinValidTime;
        uint _wMaxValidTime;
        bool _bAvg;
        bool _bInvChnOrder;
        /// <summary>
        /// Only four bits of this count reach the record.
        /// </summary>
        byte _bNumLogChn;

        uint _bPhyChnTyp;
        uint _bPhyChnMode;

        uint _wSyncTime;
        uint _bNumSync;

        public uint MinValidTime
        {
            get { return _wMinValidTime; }
            set
            {
                if (_wMinValidTime != value)
                {
                    _wMinValidTime = value;
                    notifyListener();
                }
            }
        }

        public uint MaxValidTime
        {
            get { return _wMaxValidTime; }
            set
            {
                if (_wMaxValidTime != value)
                {
                    _wMaxValidTime = value;
                    notifyListener();
                }
            }
        }

        public bool Avg
        {
            get { return _bAvg; }
            set
            {
                if (_bAvg != value)
                {
                    _bAvg = value;
                    notifyListener();
                }
            }
        }


        public bool InvChnOrder
        {
            get { return _bInvChnOrder; }
            set
            {
                if (_bInvChnOrder != value)
                {
                    _bInvChnOrder = value;
                    notifyListener();
                }
            }
        }

        public byte NumLogChn
        {
            get { return _bNumLogChn; }
            // No range check here; getData keeps only the low four bits.
            set
            {
                if (_bNumLogChn != value)
                {
                    _bNumLogChn = value;
                    notifyListener();
                }
            }
        }

        public uint PhyChnTyp
        {
            get { return _bPhyChnTyp; }
            set
            {
                if (_bPhyChnTyp != value)
                {
                    _bPhyChnTyp = value;
                    // Presets write fields directly, so the single notice below covers all of
                    // them; a value outside these cases changes only the type.
                    switch (_bPhyChnTyp)
                    {

                        case CHANNEL_TYP_NONE:
                            _bPhyChnMode = CHANNEL_MODE_NONE;
                            break;

                        // Restores the 900 to 2100 window with averaging but leaves the sync
                        // settings and channel count as they are.
                        case CHANNEL_TYP_SERVO_STD:
                            _bPhyChnMode = CHANNEL_MODE_SERVO;
                            _wMinValidTime = 900;
                            _wMaxValidTime = 2100;
                            _bAvg = true;
                            break;

                        // Sets only the mode, keeping the current times and averaging for the user
                        // to adjust.
                        case CHANNEL_TYP_SERVO_CUSTOM:
                            _bPhyChnMode = CHANNEL_MODE_SERVO;
                            break;

                        case CHANNEL_TYP_MS_FUTABA:
                            _bPhyChnMode = CHANNEL_MODE_MIN_SYNC;
                            _wMinValidTime = 900;
                            _wMaxValidTime = 2100;
                            _bAvg = false;
                            _bNumSync = 1;
                            _wSyncTime = 1000;
                            _bInvChnOrder = true;
                            _bNumLogChn = 8;
                            break;

                        // Differs from FUTABA in max-sync mode, two syncs, sync time 2000 and
                        // normal channel order.
                        case CHANNEL_TYP_MS_GRAUPNER:
                            _bPhyChnMode = CHANNEL_MODE_MAX_SYNC;
                            _wMinValidTime = 900;
                            _wMaxValidTime = 2100;
                            _bAvg = false;
                            _bNumSync = 2;
                            _wSyncTime = 2000;
                            _bInvChnOrder = false;
                            _bNumLogChn = 8;
                            break;

                        // Same as the FUTABA preset except that channel order is not inverted.
                        case CHANNEL_TYP_MS_CUSTOM:
                            _bPhyChnMode = CHANNEL_MODE_MIN_SYNC;
                            _wMinValidTime = 900;
                            _wMaxValidTime = 2100;
                            _bAvg = false;
                            _bNumSync = 1;
                            _wSyncTime = 1000;
                            _bInvChnOrder = false;
                            _bNumLogChn = 8;
                            break;

                    }

                    notifyListener();
                }
            }
        }

        public uint PhyChnMode
        {
            get { return _bPhyChnMode; }
            // Changing the mode leaves the type alone, so the mode can differ from the one the
            // type preset chose.
            set
            {
                if (_bPhyChnMode != value)
                {
                    _bPhyChnMode = value;
                    notifyListener();
                }
            }
        }

        public uint SyncTime
        {
            get { return _wSyncTime; }
            set
            {
                if (_wSyncTime != value)
                {
                    _wSyncTime = value;
                    notifyListener();
                }
            }
        }

        public uint NumSync
        {
            get { return _bNumSync; }
            set
            {
                if (_bNumSync != value)
                {
                    _bNumSync = value;
                    notifyListener();
                }
            }
        }
        
	}

    
}
