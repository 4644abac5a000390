/*
 * Pairs a check message text with a number; ToString returns only the text, so list controls show
 * it.
 */
#region Using Directives

using System;
using System.Windows.Forms;

#endregion

namespace NorsaTix.Modell
{
    public class CheckMsg 
    {
        public String msg;
        public int DlgID;

        public CheckMsg(String msg, int DlgID) 
        {
            this.msg = msg;
            this.DlgID = DlgID;
        }

        public override String ToString()
        {
            return msg;
        }


    }
}
