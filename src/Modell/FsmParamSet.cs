using System;
using System.Collections.Generic;

namespace NorsaTix.Modell {

	/// <summary>
	/// Holds all Parameters of the APP_FSM
	/// </summary>
	public class FsmParamSet {
		/// <summary> List of Parameters of the APP_FSM </summary>
		public List<FsmParam> Params = new List<FsmParam>();
		
		/// <summary>
		/// Constructor
		/// </summary>
		public FsmParamSet() {
		}
		
		/// <summary>
		/// adds a FsmParam to the ParamSet
		/// </summary>
		/// <param name="p"> the new Parameter </param>
		public void addParam(FsmParam p) {
			// A parameter's position in this list is the id that constraints refer to.
			Params.Add(p);
		}
		
		/// <summary>
		/// The given constraint will be addet to the Param
		/// to wich it belongs.
		/// </summary>
		/// <param name="c">the constraint</param>
		public void addConstraint(FsmConstraint c) {
			// refID is used directly as a list index. The referenced parameter must already be
			// added, in the order the ids assume.
			Params[c.refID].addConstraint(c);
		}
	}
	
	/// <summary>
	/// Holds information about one parameter of the APP_FSM
	/// </summary>
	public class FsmParam {
	
		public const int NUMBER = 1;
		public const int SOUND  = 2;
		
		/// size of the Param in the Blob
		public int DataSize {
			get { return _dataSize; }
		}
		private int    _dataSize;
		
		/// type of the parameter
		public byte typ {
			get { return _typ; }
		}
		private byte   _typ;
		
		/// initial value of the parameter
		public byte initial {
			get { return _initial; }
		}
		private byte   _initial;
		
		/// Name of the parameter
		public string name {
			get { return _name; }
		}
		private string _name;
		
		/// Constraints on the parameter
		List<FsmConstraint> constraints = new List<FsmConstraint>();
		
		/// <summary>
		///  Constructor
		/// </summary>
		/// <param name="data"> The Blob (Byte-Array) </param>
		/// <param name="start"> Position of the Parameter in the Blob </param>
		public FsmParam(byte[] data, int start) {
			takeData(data, start);
		}
		
		/// <summary>
		/// builds the parameter based on the byte-array
		/// </summary>
		/// <param name="data"> The Blob </param>
		/// <param name="start"> Position of the Parameter in the Blob </param>
		private void takeData(byte[] data, int start) {
			int pos = start;
			
			// Layout: type byte, initial byte, then the name up to a zero byte.
			_typ = data[pos++];
			_initial = data[pos++];
			char[] t = new char[256];
			int i = 0;
			//... get the name
			while (pos < data.Length && data[pos] != 0) {
				// Each byte is mapped directly to one char, with no text decoding.
				t[i++] = (char)data[pos++];
			}
			_name = new string(t, 0, i);
			// Counts type, initial, name and terminating zero. Example: start 10, name "Vol" ends
			// with zero at 15, so size is 15 - 10 + 1 = 6.
			_dataSize = pos - start + 1;
		}

		/// <summary>
		/// adds a constraint to the Parameter.
		/// </summary>
		/// <param name="c"> the constraint </param>
		public void addConstraint(FsmConstraint c) {
			constraints.Add(c);
		}

		/// <summary>
		/// proofs all Constraints.
		/// </summary>
		/// <param name="set"> 
		///    the set of all parameters to which this parameter belongs
		/// </param>
		/// <param name="b1">
		///    the value of this parameter. (as it is displayed on the screen) 
		/// </param>
		/// <returns>
		///    an empty string if no constraint is violated
		///    otherwise a message about the violated constraint.
		/// </returns>
		public string proofValue(FsmParamInstSet set, byte b1) {
			// Constraints are checked in the order added. Only the first violation is reported.
			foreach (FsmConstraint c in constraints) {
				string e = c.proofValue(set, b1);
				if (e != "")
					return e;
			}
			return "";
		}
	} // class FSMParam
	
} // namespace NorsaTix.Modell
