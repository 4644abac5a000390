using System;

namespace NorsaTix.Modell
{
    /// <summary>
    /// One sound of the pool: its WAV file, where it came from, where it is written to, and the
    /// changes the module may make while playing it.
    /// </summary>
    public class SndItem : ModelItem
    {
        public WavFile wavFile;
        public string OrgName;
        public string DestFilename;

        bool _speedable;
        bool _autoSpeedable;
        bool _volumeable;
        bool _loopable;
        bool _trackable;
        bool _autoTrackable;

        /// <summary>
        /// A WAV that the user adds. A file that is not 8-bit mono PCM throws from FMT_Chunk.
        /// </summary>
        public SndItem(ALSAVEX_Config cfg, string fName)
            : base(cfg)
        {
            wavFile = new WavFile(fName);
            OrgName = fName;
        }

        /// <summary>
        /// A sound read back from the target folder. withTmpFile copies it at once, so a later
        /// write that renames the files by position cannot overwrite it first.
        /// </summary>
        public SndItem(ALSAVEX_Config cfg, string fName, bool speedable, bool autoSpeedable, bool volumeable, bool loopable, bool trackable, bool autoTrackable, bool withTmpFile)
            : this(cfg, fName)
        {
            _speedable = speedable;
            _autoSpeedable = autoSpeedable;
            _volumeable = volumeable;
            _loopable = loopable;
            _trackable = trackable;
            _autoTrackable = autoTrackable;
            if (withTmpFile)
                wavFile.makeTmpFile();
        }

        public bool Speedable { get { return _speedable; } set { _speedable = value; notifyListener(); } }
        public bool AutoSpeedable { get { return _autoSpeedable; } set { _autoSpeedable = value; notifyListener(); } }
        public bool Volumeable { get { return _volumeable; } set { _volumeable = value; notifyListener(); } }
        public bool Loopable { get { return _loopable; } set { _loopable = value; notifyListener(); } }
        public bool Trackable { get { return _trackable; } set { _trackable = value; notifyListener(); } }
        public bool AutoTrackable { get { return _autoTrackable; } set { _autoTrackable = value; notifyListener(); } }

        /// <summary>
        /// The ID is the position in the pool.
        /// </summary>
        public ushort getID()
        {
            return cfg.sndPool.getID(this);
        }

        /// <summary>
        /// Tells every parameter of every instance that this sound goes away.
        /// </summary>
        public void isToDel()
        {
            for (int i = 0; i < cfg.fsmInstDir.Count(); i++)
            {
                foreach (SndRef r in cfg.fsmInstDir.getAt(i))
                    r.isDeleted(this);
            }
        }

        public override string ToString()
        {
            return System.IO.Path.GetFileName(OrgName);
        }
    }
}
