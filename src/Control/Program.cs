using System;
using System.Windows.Forms;
using NorsaTix.Modell;

namespace NorsaTix.Control
{
    static class Program
    {
        /// <summary>
        /// Builds the model, then runs the main window on it.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ALSAVEX_Config cfg = new ALSAVEX_Config();
            Application.Run(new DlgMain(cfg));
        }
    }
}
