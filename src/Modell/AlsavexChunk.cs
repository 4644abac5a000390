/*
 * Reads, edits and writes WAV files as RIFF chunk trees: a Chunk holds a four-byte tag, a declared
 * data size and the data bytes, and serialises back to tag, little-endian size and data.
 * RIFF_Chunk parses a whole file buffer, checks the RIFF/WAVE header and then walks the
 * sub-chunks, turning the known tags (fmt, vets, vegd, velt) into typed children kept in a list.
 * FMT_Chunk and VELT_Chunk decode their bytes into fields and must re-encode them before output,
 * which their toBytes overrides do. VETS_Chunk and VEGD_Chunk read and write their values straight
 * in the data bytes. Writing goes from the root RIFF_Chunk, which emits its own header and then
 * each child in list order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace NorsaTix.Modell
{
    /// <summary>
    /// Base chunk holding the raw tag, declared size and payload; the subclasses reuse its
    /// little-endian helpers and its serialisation.
    /// </summary>
    public class Chunk
    {
        /// <summary>
        /// Declared payload length, excluding the 8-byte tag and size header.
        /// </summary>
        protected uint dwSize;
        /// <summary>
        /// chunkID is always four bytes; chunkData may be null, which stands for an empty payload.
        /// </summary>
        protected byte[] chunkID, chunkData;

        public Chunk()
        {
        }
        /// <summary>
        /// Copies both arrays so the caller's buffers can be changed later without affecting this
        /// chunk; dwSize is taken as given and not checked against chunkData.
        /// </summary>
        public Chunk(byte[] chunkID, uint dwSize, byte[] chunkData)
            : this()
        {
            this.chunkID = (byte[])chunkID.Clone();
            this.dwSize = dwSize;
            if (chunkData != null)
                this.chunkData = (byte[])chunkData.Clone();
            else
                this.chunkData = null;
        }

        /// <summary>
        /// Parses one chunk at offset off: four tag bytes, a little-endian uint32 size, then the
        /// payload, with maxDataLen as the end of usable data in the buffer.
        /// </summary>
        public Chunk(byte[] data, uint off, uint maxDataLen)
        {
            chunkID = new byte[4];

            for (int i = 0; i < 4; i++)
                chunkID[i] = data[i + off];

            // Size field follows the tag at bytes 4..7.
            dwSize = getUINT(data, off + 4);

            // Copies at most the bytes left before maxDataLen, so a declared size of 100 with only
            // 40 bytes remaining copies 40; dwSize keeps the declared value, and a size of 0
            // leaves chunkData null.
            chunkData = copyBytes(data, off + 8,
                (dwSize > maxDataLen - off - 8) ? maxDataLen - off - 8 : dwSize
            );
        }
        public Chunk(byte[] data, uint off)
            : this(data, off, (uint)data.Length)
        {
        }
        public Chunk(byte[] data)
            : this(data, 0, (uint)data.Length)
        {
        }

        /// <summary>
        /// Reads four bytes as a little-endian uint32 by walking from the highest byte down; bytes
        /// 10 27 00 00 (hex) give 0x2710 = 10000.
        /// </summary>
        protected uint getUINT(byte[] src, uint startIdx)
        {
            uint res = 0;
            for (int i = 3; i >= 0; i--) {
                res *= 256;
                res += src[startIdx + i];
            }
            return res;
        }
        /// <summary>
        /// Little-endian uint16 read, the two-byte form of getUINT.
        /// </summary>
        protected ushort getUSHORT(byte[] src, uint startIdx)
        {
            ushort res = 0;
            for (int i = 1; i >= 0; i--) {
                res *= 256;
                res += src[startIdx + i];
            }
            return res;
        }

        /// <summary>
        /// Writes value little-endian by dividing by descending powers of 256; 44100 (0xAC44)
        /// becomes bytes 44 AC 00 00.
        /// </summary>
        protected void setUINT(byte[] src, uint startIdx, uint value)
        {
            uint max = 0x01000000;
            for (int i = 3; i >= 0; i--) {
                uint tmp = value / max;
                src[startIdx + i] = (byte)tmp;
                value -= tmp * max;
                max /= 256;
            }
        }
        /// <summary>
        /// Writes the high byte at startIdx+1 with divisor 256, then the low byte with divisor 1,
        /// giving little-endian order.
        /// </summary>
        protected void setUSHORT(byte[] src, uint startIdx, ushort value)
        {
            ushort max = 256;
            for (int i = 1; i >= 0; i--) {
                ushort tmp = (ushort)(value / max);
                src[i + startIdx] = (byte)tmp;
                value-= (ushort)(tmp * max);
                max /= 256;
            }
        }
        /// <summary>
        /// Returns a new array of len bytes from startIdx; a length of zero yields null instead of
        /// an empty array.
        /// </summary>
        static public byte[] copyBytes(byte[] src, uint startIdx, uint len)
        {
            if (len == 0)
                return null;
            byte[] res = new byte[len];
            for (uint i = 0; i < len; i++)
                res[i] = src[startIdx + i];
            return res;
        }
        /// <summary>
        /// Concatenates two arrays, treating null as empty; with a null second argument it acts as
        /// a plain copy, which the Clone methods rely on.
        /// </summary>
        static public byte[] copyBytes(byte[] src1, byte[] src2)
        {
            int resLen = 0;
            if (src1 != null)
                resLen += src1.Length;
            if (src2 != null)
                resLen += src2.Length;

            // Both inputs null or empty gives null, matching the null-payload convention.
            if (resLen == 0)
                return null;

            byte[] res = new byte[resLen];

            int idx = 0;
            if (src1 != null) {
                for (int i = 0; i < src1.Length; i++)
                    res[i] = src1[i];
                idx = src1.Length;
            }
            if (src2 != null) {
                for (int i = 0; i < src2.Length; i++)
                    res[idx + i] = src2[i];
            }

            return res;
        }
        /// <summary>
        /// Compares len bytes of two arrays at their own offsets; any null array or a range running
        /// past either end counts as a mismatch instead of throwing.
        /// </summary>
        protected bool compareBytes(byte[] src, uint idxSrc, byte[] cmp, uint idxCmp, uint len)
        {
            if (src == null || cmp == null)
                return false;

            if (src.Length < idxSrc + len)
                return false;
            if (cmp.Length < idxCmp + len)
                return false;

            for (uint i = 0; i < len; i++) {
                if (src[idxSrc + i] != cmp[idxCmp + i])
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Full on-disk size: 8 header bytes plus the declared payload.
        /// </summary>
        public virtual uint getSize()
        {
            return dwSize + 8;
        }
        public byte[] getData()
        {
            return chunkData;
        }
        /// <summary>
        /// Keeps dwSize in step with the new payload so getSize and toBytes agree; the array is
        /// stored without copying.
        /// </summary>
        public void setData(byte[] data)
        {
            chunkData = data;
            if (chunkData == null)
                dwSize = 0;
            else
                dwSize = (uint)chunkData.Length;
        }
        /// <summary>
        /// Builds tag + size + payload; the size written is derived from getSize so overrides like
        /// RIFF_Chunk's computed size are honoured.
        /// </summary>
        public virtual byte[] toBytes()
        {
            uint chDSize = getSize() - 8;
            byte[] chDSizeBytes = new byte[4];
            setUINT(chDSizeBytes, 0, chDSize);

            byte[] res = copyBytes(chunkID, chDSizeBytes);
            // A null chunkData appends nothing, so an empty chunk serialises to its 8-byte header
            // only.
            res = copyBytes(res, chunkData);

            return res;
        }
    }

    /// <summary>
    /// Root chunk of a WAV file; its own payload is only the form type WAVE, and sub-chunks live in
    /// chunkList.
    /// </summary>
    public class RIFF_Chunk : Chunk
    {
        /// <summary>
        /// Tag and form-type bytes used both to build a new file and to validate a parsed one.
        /// </summary>
        public static byte[] WAV_RIFF = new byte[] { (byte)'R', (byte)'I', (byte)'F',(byte)'F' };
        public static byte[] WAV_WAVE = new byte[] { (byte)'W', (byte)'A', (byte)'V',(byte)'E' };

        /// <summary>
        /// Sub-chunks in file order; toBytes writes them in this order.
        /// </summary>
        private List<Chunk> chunkList = new List<Chunk>();

        /// <summary>
        /// Empty file skeleton: RIFF tag with WAVE as payload and no children until addChunk is
        /// called.
        /// </summary>
        public RIFF_Chunk() 
        {
            //  RIFF chunk
            chunkID = copyBytes(WAV_RIFF, 0, 4);
            chunkData = copyBytes(WAV_WAVE, 0, 4);
        }

        /// <summary>
        /// Parses a whole file buffer; the base constructor puts everything after the 8-byte header
        /// into chunkData, which must begin with WAVE.
        /// </summary>
        public RIFF_Chunk(byte[] data)
            : base(data, 0, (uint)data.Length)
        {
            //  Test chunk ID + Format-Header
            if (!compareBytes(WAV_RIFF, 0, chunkID, 0, 4))
                throw new Exception("Fehlerhaftes Dateiformat (RIFF chunk)");
            if (!compareBytes(WAV_WAVE, 0, chunkData, 0, 4))
                throw new Exception("Fehlerhaftes Dateiformat (WAVE chunk)");


            //  Chunks einzeln durchlaufen und entpacken
            uint chunkOff = 4;
            // Sub-chunks start after the four WAVE bytes; each pass needs more than 8 bytes left
            // so a header can be read.
            while (chunkOff + 8 < chunkData.Length) {
                uint chUseLen = 0;

                // FMT chunk
                if (compareBytes(FMT_Chunk.WAV_fmt_, 0, chunkData, chunkOff, 4)) {
                    FMT_Chunk chFmt = new FMT_Chunk(chunkData, chunkOff);
                    addChunk(chFmt);
                    chUseLen = chFmt.getSize();
                }
                // VETS chunk
                if (compareBytes(VETS_Chunk.WAV_vets, 0, chunkData, chunkOff, 4)) {
                    VETS_Chunk chVets = new VETS_Chunk(chunkData, chunkOff);
                    addChunk(chVets);
                    chUseLen = chVets.getSize();
                }
                // VEGD chunk
                if (compareBytes(VEGD_Chunk.WAV_vegd, 0, chunkData, chunkOff, 4)) {
                    VEGD_Chunk chVegd = new VEGD_Chunk(chunkData, chunkOff);
                    addChunk(chVegd);
                    chUseLen = chVegd.getSize();
                }
                // VELT chunk
                if (compareBytes(VELT_Chunk.WAV_velt, 0, chunkData, chunkOff, 4)) {
                    VELT_Chunk chVelt = new VELT_Chunk(chunkData, chunkOff);
                    addChunk(chVelt);
                    chUseLen = chVelt.getSize();
                }

                // An unrecognised tag leaves chUseLen at 0 and ends parsing, so that chunk and
                // everything after it is dropped; afterwards chunkData is cut back to WAVE so
                // toBytes does not write the children twice.
                if (chUseLen == 0)
                    break;
                chunkOff += chUseLen;
            }


            //  Entferne chunkData aus eigenem Speicher
            chunkData = copyBytes(WAV_WAVE, 0, 4);
        }

        /// <summary>
        /// Appends without checking for duplicates; the getters return the first chunk of a type.
        /// </summary>
        public void addChunk(Chunk c)
        {
            chunkList.Add(c);
        }

        /// <summary>
        /// Returns the first fmt child or null if none was parsed or added.
        /// </summary>
        public FMT_Chunk getFmtChunk()
        {
            foreach (Chunk c in chunkList)
                if (c is FMT_Chunk)
                    return (FMT_Chunk)c;
            return null;
        }
        public VELT_Chunk getVeltChunk()
        {
            foreach (Chunk c in chunkList)
                if (c is VELT_Chunk)
                    return (VELT_Chunk)c;
            return null;
        }
        public VETS_Chunk getVetsChunk()
        {
            foreach (Chunk c in chunkList)
                if (c is VETS_Chunk)
                    return (VETS_Chunk)c;
            return null;
        }
        public VEGD_Chunk getVegdChunk()
        {
            foreach (Chunk c in chunkList)
                if (c is VEGD_Chunk)
                    return (VEGD_Chunk)c;
            return null;
        }

        /// <summary>
        /// Recomputes dwSize from the children each call so it stays current after edits; the extra
        /// 12 are the 8-byte header plus the 4 WAVE bytes, e.g. children of 24 and 84 bytes give
        /// 120.
        /// </summary>
        public override uint getSize()
        {
            dwSize = 0;
            foreach (Chunk c in chunkList)
                dwSize += c.getSize();

            return dwSize + 12;
        }
        /// <summary>
        /// Base writes RIFF, size (children + 4) and WAVE, then each child's own bytes are
        /// appended.
        /// </summary>
        public override byte[] toBytes()
        {
            byte[] res = base.toBytes();
            foreach (Chunk c in chunkList)
                res = copyBytes(res, c.toBytes());

            return res;
        }
    }

    /// <summary>
    /// WAVE fmt chunk; fields mirror the 16-byte payload and default to PCM, mono, 44100 Hz, 8 bit.
    /// </summary>
    public class FMT_Chunk : Chunk
    {
        public static byte[] WAV_fmt_ = new byte[] { (byte)'f', (byte)'m', (byte)'t',(byte)' ' };

        ushort wFormatTag = 1,
            wChannels = 1;
        uint dwSamplesPerSec = 44100;
        uint dwAvgBytesPerSec = 44100;
        ushort wBlockAlign = 1,
            wBitsPerSample = 8;

        /// <summary>
        /// Default chunk: 16-byte payload filled from the field defaults.
        /// </summary>
        public FMT_Chunk()
        {
            chunkID = copyBytes(WAV_fmt_, 0, 4);
            dwSize = 16;
            chunkData = new byte[dwSize];

            varToData();
        }
        public FMT_Chunk(byte[] data)
            : this(data, 0)
        { 
        }
        /// <summary>
        /// Parses at off, checks the tag and decodes the fields; dataToVar throws for any format
        /// other than PCM mono 8-bit.
        /// </summary>
        public FMT_Chunk(byte[] data, uint off)
            : base(data, off)
        {
            if (!compareBytes(WAV_fmt_, 0, chunkID, 0, 4))
                throw new Exception("Invalid WAV-file-format (fmt chunk)");
            dataToVar();
        }

        /// <summary>
        /// Average byte rate is kept equal to the sample rate, which matches one byte per sample
        /// frame.
        /// </summary>
        public void setSamplesPerSec(uint s)
        {
            dwSamplesPerSec = s;
            dwAvgBytesPerSec = s;
            varToData();
        }
        public uint getSamplesPerSec()
        {
            return (dwSamplesPerSec);
        }

        /// <summary>
        /// Encodes the fields at offsets 0,2,4,8,12,14 (tag, channels, rate, byte rate, block
        /// align, bits), filling the 16-byte payload.
        /// </summary>
        void varToData()
        {
            // Overwrites any parsed byte rate so it always equals the sample rate on output.
            dwAvgBytesPerSec = dwSamplesPerSec;

            uint idx = 0;
            setUSHORT(chunkData, idx, wFormatTag);
            idx += 2;
            setUSHORT(chunkData, idx, wChannels);
            idx += 2;
            setUINT(chunkData, idx, dwSamplesPerSec);
            idx += 4;
            setUINT(chunkData, idx, dwAvgBytesPerSec);
            idx += 4;
            setUSHORT(chunkData, idx, wBlockAlign);
            idx += 2;
            setUSHORT(chunkData, idx, wBitsPerSample);
        }
        /// <summary>
        /// Any channel count other than 1 is reported as stereo.
        /// </summary>
        public string getFormatString()
        {
            return ((wFormatTag == 1) ? "PCM, " : "Kein PCM, ") +
                ((wChannels == 1) ? "mono, " : "stereo, ") +
                wBitsPerSample + " Bit";
        }
        public string getExcpectedFormatString()
        {
            return ("PCM, mono, 8 Bit");
        }
        /// <summary>
        /// Throws with both the expected and the actual format when the tag, channel count or bit
        /// depth differ from PCM, 1, 8.
        /// </summary>
        public void proofFormat()
        {
            if (wFormatTag != 1 || wChannels != 1 || wBitsPerSample != 8)
                throw new Exception("Erwartetes Format: " + getExcpectedFormatString() + "\nFormat der Datei: " + getFormatString());
        }
        /// <summary>
        /// Decodes the same six fields at the same offsets varToData writes, then validates them.
        /// </summary>
        void dataToVar()
        {
            uint idx = 0;
            wFormatTag = getUSHORT(chunkData, idx);
            idx += 2;
            wChannels = getUSHORT(chunkData, idx);
            idx += 2;
            dwSamplesPerSec = getUINT(chunkData, idx);
            idx += 4;
            dwAvgBytesPerSec = getUINT(chunkData, idx);
            idx += 4;
            wBlockAlign = getUSHORT(chunkData, idx);
            idx += 2;
            wBitsPerSample = getUSHORT(chunkData, idx);

            proofFormat();
        }
        /// <summary>
        /// Re-encodes first so changes made through setSamplesPerSec and the like are in the
        /// written bytes.
        /// </summary>
        public override byte[] toBytes()
        {
            varToData();

            return base.toBytes();
        }
    }

    /// <summary>
    /// Custom chunk with three uint16 values, one per track, stored directly in the payload at
    /// offsets 0, 2 and 4.
    /// </summary>
    public class VETS_Chunk : Chunk
    {
        public static byte[] WAV_vets = new byte[] { (byte)'v', (byte)'e', (byte)'t',(byte)'s' };

        const int NUM_VALUES = 3;

        public VETS_Chunk()
        {
            chunkID = copyBytes(WAV_vets, 0, 4);
            dwSize = NUM_VALUES * 2;
            chunkData = new byte[dwSize];

            initVars();
        }
        public VETS_Chunk(byte[] data)
            : this(data, 0)
        {
        }
        /// <summary>
        /// Parsed chunks must have exactly the 6-byte payload, else an exception is thrown.
        /// </summary>
        public VETS_Chunk(byte[] data, uint off)
            : base(data, off)
        {
            if (!compareBytes(WAV_vets, 0, chunkID, 0, 4))
                throw new Exception("Invalid WAV-file-format (vets chunk)");
            if (dwSize != NUM_VALUES * 2)
                throw new Exception("Invalid WAV-file-format (vets chunk)");
        }

        /// <summary>
        /// Starts from a default chunk and then replaces its tag, size and payload with copies of
        /// this one's, so the clone shares no arrays.
        /// </summary>
        public VETS_Chunk Clone()
        {
            VETS_Chunk tmp = new VETS_Chunk();

            tmp.chunkID = copyBytes(this.chunkID, null);
            tmp.dwSize = this.dwSize;
            tmp.chunkData = copyBytes(this.chunkData, null);

            return tmp;
        }

        /// <summary>
        /// Defaults for tracks 0, 1 and 2.
        /// </summary>
        void initVars()
        {
            setMaxSpeed(0, 120);
            setMaxSpeed(1, 180);
            setMaxSpeed(2, 220);
        }
        /// <summary>
        /// Track outside 0..2 is silently ignored; value goes little-endian at byte track*2.
        /// </summary>
        public void setMaxSpeed(int track, ushort value)
        {
            if (0 <= track && track <= 2)
                setUSHORT(chunkData, (uint)(track * 2), value);
        }
        /// <summary>
        /// Returns 0 for a track outside 0..2.
        /// </summary>
        public ushort getMaxSpeed(int track)
        {
            if (0 <= track && track <= 2)
                return getUSHORT(chunkData, (uint)(track * 2));
            return 0;
        }
    }

    /// <summary>
    /// Custom chunk of 24 bytes: five (bound, offset) uint16 pairs at gear*4 and gear*4+2 fill
    /// bytes 0..19, and two time values fill bytes 20..23.
    /// </summary>
    public class VEGD_Chunk: Chunk
    {
        public static byte[] WAV_vegd = new byte[] { (byte)'v', (byte)'e', (byte)'g',(byte)'d' };

        const int NUM_GEARS = 6;

        /// <summary>
        /// Default payload: gear 0 bound 150 and offset 30, gears 1..4 zero, times 500 and 300.
        /// </summary>
        public VEGD_Chunk()
        {
            chunkID = copyBytes(WAV_vegd, 0, 4);
            dwSize = NUM_GEARS * 4;
            chunkData = new byte[dwSize];

            initVars();
        }
        public VEGD_Chunk(byte[] data)
            : this(data, 0)
        {
        }
        /// <summary>
        /// Parsed payload must be exactly 24 bytes.
        /// </summary>
        public VEGD_Chunk(byte[] data, uint off)
            : base(data, off)
        {
            if (!compareBytes(WAV_vegd, 0, chunkID, 0, 4))
                throw new Exception("Invalid WAV-file-format (vegd chunk)");
            if (dwSize != NUM_GEARS * 4)
                throw new Exception("Invalid WAV-file-format (vegd chunk)");
        }

        public VEGD_Chunk Clone()
        {
            VEGD_Chunk tmp = new VEGD_Chunk();

            tmp.chunkID = copyBytes(this.chunkID, null);
            tmp.dwSize = this.dwSize;
            tmp.chunkData = copyBytes(this.chunkData, null);

            return tmp;
        }

        private void initVars()
        {
            setBound(0, 150);
            setOffset(0, 30);
            setBound(1, 0);
            setOffset(1, 0);
            setBound(2, 0);
            setOffset(2, 0);
            setBound(3, 0);
            setOffset(3, 0);
            setBound(4, 0);
            setOffset(4, 0);

            setTime(0, 500);
            setTime(1, 300);
        }
        /// <summary>
        /// Only gears 0..4 are accepted, since the sixth 4-byte slot holds the two time values.
        /// </summary>
        public void setBound(int gear, ushort bound)
        {
            if (0 <= gear && gear < NUM_GEARS - 1)
                setUSHORT(chunkData, (uint)(gear * 4), bound);
        }
        public void setOffset(int gear, ushort off)
        {
            if (0 <= gear && gear < NUM_GEARS - 1)
                setUSHORT(chunkData, (uint)(gear * 4 + 2), off);
        }
        /// <summary>
        /// Index 0 or 1 maps to byte 20 or 22; setTime(1, 300) writes 300 at offset 22. Other
        /// indices are ignored.
        /// </summary>
        public void setTime(int idx, ushort time)
        {
            if (idx == 0 || idx == 1)
                setUSHORT(chunkData, (uint)(NUM_GEARS * 4 - 4 + idx * 2), time);
        }
        /// <summary>
        /// Out-of-range gears read as 0, matching the setters' range.
        /// </summary>
        public ushort getBound(int gear)
        {
            if (0 <= gear && gear < NUM_GEARS - 1)
                return getUSHORT(chunkData, (uint)(gear * 4));
            return 0;
        }
        public ushort getOffset(int gear)
        {
            if (0 <= gear && gear < NUM_GEARS - 1)
                return getUSHORT(chunkData, (uint)(gear * 4 + 2));
            return 0;
        }
        public ushort getTime(int idx)
        {
            if (idx == 0 || idx == 1)
                return getUSHORT(chunkData, (uint)(NUM_GEARS * 4 - 4 + idx * 2));
            return 0;
        }
    }

    /// <summary>
    /// Custom chunk describing four tracks: a speed byte per track, a destination and intro/extro
    /// flags per track and destination, and four sample positions per track.
    /// </summary>
    public class VELT_Chunk : Chunk
    {
        public static byte[] WAV_velt = new byte[] { (byte)'v', (byte)'e', (byte)'l',(byte)'t' };

        /// <summary>
        /// Every array size and payload offset below derives from this count.
        /// </summary>
        const int NUM_TRACKS = 4;

        //  RouteType
        public const int TRUE_DEST = 0;
        /// <summary>
        /// TRUE_DEST, PLAY_INTRO and PLAY_EXTRO are base offsets of three 16-entry blocks in
        /// pathParams, one entry per track/destination pair.
        /// </summary>
        public const int PLAY_INTRO = 16;
        public const int PLAY_EXTRO = 32;
        //  StartPos-Typen
        public const int TRACK_START = 0;
        /// <summary>
        /// TRACK_START..TRACK_END are base offsets of four 4-entry blocks in smplPos, one entry per
        /// track.
        /// </summary>
        public const int LOOP_START = NUM_TRACKS;
        public const int LOOP_END = NUM_TRACKS * 2;
        public const int TRACK_END = NUM_TRACKS * 3;
        byte[] speedCoef = new byte[NUM_TRACKS];
        /// <summary>
        /// Indexed as typ + track*4 + dest; track 2, dest 1, PLAY_INTRO gives 16+8+1 = 25.
        /// </summary>
        byte[] pathParams = new byte[NUM_TRACKS * 3 * NUM_TRACKS];
        uint[] smplPos = new uint[NUM_TRACKS * 4];

        /// <summary>
        /// Payload is 4 speed bytes + 4 destination bytes + 4 intro/extro bytes + 16 uint32
        /// positions = 76 bytes.
        /// </summary>
        public VELT_Chunk()
        {
            chunkID = copyBytes(WAV_velt, 0, 4);
            dwSize = (uint)(
                NUM_TRACKS * 1 +
                NUM_TRACKS * 1 +
                NUM_TRACKS * 1 +
                NUM_TRACKS * 4 * 4
            );
            chunkData = new byte[dwSize];

            initVars();
            varToData();
        }
        public VELT_Chunk(byte[] data)
            : this(data, 0)
        {
        }
        /// <summary>
        /// Parsed payload must be exactly 76 bytes before decoding.
        /// </summary>
        public VELT_Chunk(byte[] data, uint off)
            : base(data, off)
        {
            if (!compareBytes(WAV_velt, 0, chunkID, 0, 4))
                throw new Exception("Invalid WAV-file-format (velt chunk)");
            if (dwSize != NUM_TRACKS * 1 +
                          NUM_TRACKS * 1 +
                          NUM_TRACKS * 1 +
                          NUM_TRACKS * 4 * 4)
                throw new Exception("Invalid WAV-file-format (velt chunk)");

            dataToVar();
        }

        /// <summary>
        /// Defaults: speed 100, each destination pointing to its own index, intro and extro on, all
        /// positions 0.
        /// </summary>
        void initVars()
        {
            for (int t = 0; t < NUM_TRACKS; t++)
                setSpeed(t, 100);

            for (int t = 0; t < NUM_TRACKS; t++) {
                for (int dest = 0; dest < NUM_TRACKS; dest++) {
                    setPathParam(t, dest, TRUE_DEST, (byte)dest);
                    setPathParam(t, dest, PLAY_INTRO, 1);
                    setPathParam(t, dest, PLAY_EXTRO, 1);
                }

                setSmplPos(t, TRACK_START, 0);
                setSmplPos(t, LOOP_START, 0);
                setSmplPos(t, LOOP_END, 0);
                setSmplPos(t, TRACK_END, 0);
            }
            varToData();
        }

        /// <summary>
        /// Expects track 0..3; the array is indexed directly with no range check.
        /// </summary>
        public void setSpeed(int track, byte value)
        {
            speedCoef[track] = value;
        }
        /// <summary>
        /// A track outside 0..3 reads as 100, the default speed.
        /// </summary>
        public byte getSpeed(int track)
        {
            if (0 <= track && track < NUM_TRACKS)
                return speedCoef[track];
            return 100;
        }
        public void setPathParam(int track, int dest, int typ, byte value)
        {
            pathParams[typ + track * NUM_TRACKS + dest] = value;
        }
        public byte getPathParam(int track, int dest, int typ)
        {
            return pathParams[typ + track * NUM_TRACKS + dest];
        }
        public void setSmplPos(int track, int typ, uint pos)
        {
            smplPos[typ + track] = pos;
        }
        public uint getSmplPos(int track, int typ)
        {
            return smplPos[typ + track];
        }

        /// <summary>
        /// Packs the decoded fields into the 76-byte payload in the order the parser expects.
        /// </summary>
        void varToData()
        {
            //  Geschwindigkeitskoeffizienten
            int idx = 0;
            for (int t = 0; t < NUM_TRACKS; t++)
                chunkData[idx + t] = getSpeed(t);
            idx += NUM_TRACKS;

            //  Streckenziele + Intro + Extro
            for (int t = 0; t < NUM_TRACKS; t++) {
                byte tmp = 0;
                // Each destination takes two bits, destination 0 in the lowest; destinations
                // 0,1,2,3 pack to 0xE4. Only values 0..3 round-trip.
                for (int dest = NUM_TRACKS - 1; dest >= 0; dest--) {
                    tmp <<= 2;

                    byte dTmp = getPathParam(t, dest, TRUE_DEST);
                    tmp += dTmp;
                }
                chunkData[idx + t] = tmp;
            }
            idx += NUM_TRACKS;

            // Two bits per destination: bit 2*dest is intro, bit 2*dest+1 is extro, so all flags
            // on gives 0xFF. Flags must be 0 or 1.
            for (int t = 0; t < NUM_TRACKS; t++) {
                byte tmp = 0;
                for (int dest = NUM_TRACKS - 1; dest >= 0; dest--) {
                    tmp <<= 1;
                    tmp += getPathParam(t, dest, PLAY_EXTRO);
                    tmp <<= 1;
                    tmp += getPathParam(t, dest, PLAY_INTRO);
                }
                chunkData[idx + t] = tmp;
            }
            idx += NUM_TRACKS;

            //  SamplePositions
            for (int t = 0; t < NUM_TRACKS; t++) {
                // Positions are grouped by type, not by track: all track starts at 12, loop starts
                // at 28, loop ends at 44, track ends at 60.
                setUINT(chunkData, (uint)idx, getSmplPos(t, TRACK_START));
                idx += 4;
            }
            for (int t = 0; t < NUM_TRACKS; t++) {
                setUINT(chunkData, (uint)idx, getSmplPos(t, LOOP_START));
                idx += 4;
            }
            for (int t = 0; t < NUM_TRACKS; t++) {
                setUINT(chunkData, (uint)idx, getSmplPos(t, LOOP_END));
                idx += 4;
            }
            for (int t = 0; t < NUM_TRACKS; t++) {
                setUINT(chunkData, (uint)idx, getSmplPos(t, TRACK_END));
                idx += 4;
            }
        }

        /// <summary>
        /// Reverses varToData, reading the same offsets and bit positions.
        /// </summary>
        void dataToVar()
        {
            int idx = 0;

            //  Geschwindigkeitskoeffizienten
            for (int t = 0; t < NUM_TRACKS; t++)
                setSpeed(t, chunkData[idx + t]);
            idx += NUM_TRACKS;

            //  Streckenziele + Intro + Extro
            for (int t = 0; t < NUM_TRACKS; t++) {
                byte tmp = chunkData[idx + t];
                // Takes the low two bits for destination 0 and shifts, so 0xE4 unpacks to 0,1,2,3.
                for (int dest = 0; dest < NUM_TRACKS; dest++) {
                    byte dTmp = (byte)(tmp & 0x03);
                    tmp >>= 2;
                    setPathParam(t, dest, TRUE_DEST, dTmp);
                }
            }
            idx += NUM_TRACKS;

            // Low bit of each pair is intro, the next is extro, consumed from destination 0
            // upward.
            for (int t = 0; t < NUM_TRACKS; t++) {
                byte tmp = chunkData[idx + t];
                for (int dest = 0; dest < NUM_TRACKS; dest++) {
                    byte eTmp = (byte)(tmp & 0x01);
                    tmp >>= 1;
                    setPathParam(t, dest, PLAY_INTRO, eTmp);

                    eTmp = (byte)(tmp & 0x01);
                    tmp >>= 1;
                    setPathParam(t, dest, PLAY_EXTRO, eTmp);
                }
            }
            idx += NUM_TRACKS;

            //  SamplePositions
            for (int t = 0; t < NUM_TRACKS; t++) {
                uint sPos = getUINT(chunkData, (uint)idx);
                setSmplPos(t, TRACK_START, sPos);
                idx += 4;
            }
            for (int t = 0; t < NUM_TRACKS; t++) {
                uint sPos = getUINT(chunkData, (uint)idx);
                setSmplPos(t, LOOP_START, sPos);
                idx += 4;
            }
            for (int t = 0; t < NUM_TRACKS; t++) {
                uint sPos = getUINT(chunkData, (uint)idx);
                setSmplPos(t, LOOP_END, sPos);
                idx += 4;
            }
            for (int t = 0; t < NUM_TRACKS; t++) {
                uint sPos = getUINT(chunkData, (uint)idx);
                setSmplPos(t, TRACK_END, sPos);
                idx += 4;
            }
        }

        /// <summary>
        /// Payload is rebuilt from the arrays first because the setters only change the arrays.
        /// </summary>
        public override byte[] toBytes()
        {
            varToData();

            return base.toBytes();
        }
    }

}
