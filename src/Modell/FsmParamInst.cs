using System;
using System.Collections.Generic;

namespace NorsaTix.Modell
{
    /// <summary>
    /// Byte values of the constraint records in the operating-model resource file.
    /// </summary>
    public enum EnConstraintType : byte
    {
        /// <summary> A constraint value from here on names the parameter value - ParamOffset. </summary>
        ParamOffset = 0xF0
    }

    public enum EnConstraintFunc : byte
    {
        EQU = 0,
        GTR = 1,
        GEQ = 2,
        LSS = 3,
        LEQ = 4,
        NEQ = 5
    }

    /// <summary>
    /// The values of all parameters of one operating-model instance.
    /// </summary>
    public class FsmParamInstSet
    {
        public List<FsmParamInst> ParamInst = new List<FsmParamInst>();

        /// <summary>
        /// Every parameter starts with its initial value.
        /// </summary>
        public FsmParamInstSet(FsmParamSet paramSet, SndPool sndPool)
        {
            foreach (FsmParam p in paramSet.Params)
                ParamInst.Add(new FsmParamInst(p, this, sndPool, p.initial));
        }

        /// <summary>
        /// Reads one value byte per parameter from data at start.
        /// </summary>
        public FsmParamInstSet(FsmParamSet paramSet, SndPool sndPool, byte[] data, int start)
        {
            foreach (FsmParam p in paramSet.Params)
                ParamInst.Add(new FsmParamInst(p, this, sndPool, data[start++]));
        }

        /// <summary>
        /// False while any parameter holds 255, the value of a parameter that is not set.
        /// </summary>
        public bool isConfigured()
        {
            foreach (FsmParamInst pi in ParamInst)
                if (pi.Value == 255)
                    return false;
            return true;
        }

        /// <summary>
        /// The first message of a violated constraint, or "" when all hold.
        /// </summary>
        public string proof()
        {
            foreach (FsmParamInst pi in ParamInst)
            {
                string e = pi.Param.proofValue(this, pi.Value);
                if (e != "")
                    return e;
            }
            return "";
        }

        public bool hasReferenceTo(SndItem s)
        {
            foreach (FsmParamInst pi in ParamInst)
                if (pi.Sound == s)
                    return true;
            return false;
        }
    }

    /// <summary>
    /// The value of one parameter. A sound parameter holds the sound itself, so its value, the
    /// sound's position in the pool, follows every move.
    /// </summary>
    public class FsmParamInst : SndRef
    {
        public FsmParam Param;
        public SndItem Sound;
        FsmParamInstSet set;
        SndPool sndPool;
        byte _value;

        public FsmParamInst(FsmParam param, FsmParamInstSet set, SndPool sndPool, byte value)
        {
            Param = param;
            this.set = set;
            this.sndPool = sndPool;
            Value = value;
        }

        public byte Value
        {
            get
            {
                if (Param.typ == FsmParam.SOUND)
                    return Sound == null ? (byte)255 : (byte)Sound.getID();
                return _value;
            }
            set
            {
                if (Param.typ == FsmParam.SOUND)
                    Sound = sndPool.get(value);
                else
                    _value = value;
            }
        }

        public void isDeleted(SndItem si)
        {
            if (Sound == si)
                Sound = null;
        }

        /// <summary>
        /// The value is the sound's position, so a move needs nothing here.
        /// </summary>
        public void isMoved(SndItem si)
        {
        }

        /// <summary>
        /// The constraint's message if this parameter's sound took the ID newID, else "".
        /// </summary>
        public string canMove(SndItem si, byte newID)
        {
            if (Sound != si)
                return "";
            return Param.proofValue(set, newID);
        }
    }
}
