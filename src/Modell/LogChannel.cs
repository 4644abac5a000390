/*
 * Models one output channel of a plug, optionally a sub-channel of a multi-switched plug, which
 * may drive an FSM instance and may take the speed, volume 1, volume 2 or track role. Every setter
 * changes state only when the value differs and then calls notifyListener. Turning a role on also
 * passes this channel to the matching release method of cfg.logChnCfg, and replacing the FSM
 * instance removes the old one from cfg.fsmInstDir before instance IDs are renumbered.
 * ALSAVEX_Memory and ToString read the same state to size device memory and build a list line.
 */
using System;
using System.Windows.Forms;

namespace NorsaTix.Modell
{
	public class LogChannel : ModelItem
	{
		UInt32 _plug;
		UInt32 _logChannel;
		bool _isMultiswitched;
		UInt16 _numPos;
		FsmInstance _FsmInst;
		bool _forSpeed;
		bool _forVolume1;
		bool _forVolume2;
		bool _forTrack;

		public int ALSAVEX_Memory{
			get{
				// Example: an FSM with at least two positions on a channel with numPos 4 adds 12,
				// a speed role adds 4, and the 5 header bytes make 21; a channel with neither
				// needs 0.
				int memory = 0;
				if (FsmInst != null) {
					Fsm fsm = cfg.fsmDir.get(FsmInst.FsmID);
					if (fsm!=null){
						// Uses this channel's own numPos, not the FSM's position count.
						if (fsm.NumPos>=2)
							memory += numPos * 3;
					}
				}
				if (ForSpeed || ForTrack || ForVolume1 || ForVolume2)
					memory += 4;
				if (memory > 0)
					memory += 5; // + charakteristik-kopf + lamptypik
				return memory;
			
			}
		}

		public UInt32 Plug				{ get { return _plug; } }
		public UInt32 LogChn			{ get { return _logChannel; } }
		public bool isMultiswitched		{ get { return _isMultiswitched; } }
		public UInt16 numPos {
			get {
				return _numPos;
			}
			set {
				if (_numPos != value){
					_numPos = value;
					notifyListener();
				}
			}
		}
		public UInt16 FSM_ID			{
			get {
				int FSM_ID;
				if (_FsmInst != null) {
					FSM_ID = _FsmInst.FsmID;
				}
				else {
					// 0xffff marks a channel without an FSM instance; FSMInstID and ToString use
					// the same marker.
					FSM_ID = 0xffff;
				}
				return (UInt16)FSM_ID;
			}
		}
		public FsmInstance FsmInst		{
			get {
				return _FsmInst;
			}
			set {
				if (_FsmInst != value) {
					// Only the outgoing instance is removed from the directory; the new value is
					// just stored here.
					if (_FsmInst != null)
						cfg.fsmInstDir.remove(_FsmInst);
					_FsmInst = value;
					cfg.fsmInstDir.updateInstID();	// Erhält das InstID an dieser Stelle
					notifyListener();
				}
			}
		}

		public UInt16 FSMInstID {
			get {
				if (_FsmInst != null) {
					return _FsmInst.InstID;
				}
				return 0xffff;
			}
		}

		public override string ToString()
		{
			string r = "Anschluss " + Plug.ToString();
			// Tabs and spaces stand in for missing parts so every line keeps the same column
			// layout.
			if (isMultiswitched)
				r += ", Multi-Kanal " + LogChn.ToString();
			else
				r += "\t\t";
			r += "\t(" + numPos.ToString() + " Stufen)";
			
			r += "\t= ";
			if (ForSpeed)		r+="G";
			else				r+=" ";
			if (ForVolume1)		r+="L1";
			else				r+="  ";
			if (ForVolume2)		r+="L2";
			else				r+="  ";
			if (ForTrack)		r+="T";
			else				r+=" ";
			r += "  ";
			if (FSM_ID != 0xffff) 
				r += FsmInst.ToString();
			else
				r += "n/a";

			return r;
		}		

		public string getBezeichner()
		{
			string r = "Anschluss " + Plug.ToString();
			if (isMultiswitched)
				r += ", Multi-Kanal " + LogChn.ToString();
			return r;

		}
		public bool isUsed() {
			return (FsmInst != null || ForSpeed || ForTrack || ForVolume1 || ForVolume2);
		}

		public LogChannel(ALSAVEX_Config cfg, UInt32 plug, bool multi, UInt32 logChn, UInt16 numPos, bool forSpeed, bool forVolume1, bool forVolume2, bool forTrack) : base(cfg)
		{
			_plug = plug;
			_isMultiswitched = multi;
			_logChannel = logChn;
			_numPos = numPos;
			_FsmInst = null;
			_forSpeed	= forSpeed;
			_forVolume1 = forVolume1;
			_forVolume2 = forVolume2;
			_forTrack	= forTrack;
		}

		public LogChannel(ALSAVEX_Config cfg, UInt32 plug, bool multi, UInt32 logChn, UInt16 numPos, bool forSpeed, bool forVolume1, bool forVolume2, bool forTrack, FsmInstance fsmInst)
			: base(cfg)
		{
			_plug = plug;
			_isMultiswitched = multi;
			_logChannel = logChn;
			_numPos = numPos;
			_FsmInst = fsmInst;
			_forSpeed = forSpeed;
			_forVolume1 = forVolume1;
			_forVolume2 = forVolume2;
			_forTrack = forTrack;
		}

		public bool isConfigured() {
			// A channel that is unused or has no FSM instance has nothing left to set and counts
			// as configured.
			if (!isUsed())
				return true;
			if (FsmInst == null)
				return true;
			return FsmInst.isConfiguerd();
		}


		public bool ForSpeed {
			get {
				return _forSpeed;
			}
			set {
				if (_forSpeed != value) {
					_forSpeed = value;
					// Only switching the role on calls the release; switching it off just
					// notifies.
					if (_forSpeed==true) cfg.logChnCfg.releaseSpeed(this);
					notifyListener();
				}
			}
		}

		public bool ForVolume1 {
			get {
				return _forVolume1;
			}
			set {
				if (_forVolume1 != value) {
					_forVolume1 = value;
					if (_forVolume1 == true) cfg.logChnCfg.releaseVolume1(this);
					notifyListener();
				}
			}
		}

		public bool ForVolume2 {
			get {
				return _forVolume2;
			}
			set {
				if (_forVolume2 != value) {
					_forVolume2 = value;
					if (_forVolume2 == true) cfg.logChnCfg.releaseVolume2(this);
					notifyListener();
				}
			}
		}

		public bool ForTrack {
			get {
				return _forTrack;
			}
			set {
				if (_forTrack != value) {
					_forTrack = value;
					if (_forTrack == true) cfg.logChnCfg.releaseTrack(this);
					notifyListener();
				}
			}
		}
	}
}
