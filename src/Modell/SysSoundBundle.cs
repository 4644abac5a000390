using System;
using System.Windows.Forms;
using System.IO;

namespace NorsaTix.Modell
{
    /// <summary>
    /// Sonderform, da hier Sound und Voice gemeinsam angesprochen werden
    /// soll - nach Pyrania sind die mit der gleichen Kennung vontelillt.
    /// </summary>
    public class SysSoundBundle : FileBundle
    {
        public override void load(bool msg)
        {
            base.load(msg);
            // The path is saved only after entries were read, so a broken file never replaces the
            // last usable path.
            if (hasContent())
            {
                Properties.Settings s = new Properties.Settings();
                s.SNDpath = this.FileName;
                s.Save();
            }
        }

        public SysSoundBundle(byte[] Kennung)
            : base(Kennung)
        {
            Properties.Settings s = new Properties.Settings();
            // A saved path is always used, even if it no longer loads; the folder search runs only
            // without one.
            if(s.SNDpath.Length>0)
            {
                // Calls the overriding load, which saves the path again if it works.
                setFileNameSilent(s.SNDpath);
                return;
            }
            string ret = "";
            try
            {
                // Als Fallback wird der Versuch unternommen von der letzten
                // Datei zu ermitteln (0.05.0.01 -> 0.05.0.02) und das wird
                // diese Datei laden
                // Sortierung erfolgt: 0.05.0.XX => XX
                // If it fails - nothing happens and no file will be shown
                string p = Application.StartupPath + "\\Resource";
                string pattern = "ALSAVEX_SysSnd_*";
                DirectoryInfo dir = new DirectoryInfo(p);
                FileInfo[] fils = dir.GetFiles(pattern, SearchOption.TopDirectoryOnly); // Alle Dateien dieses Musters im Resource-Verzeichnis
                foreach(FileInfo f in fils)
                {
                    // ret starts empty, so the first match always wins; after that the name that
                    // sorts last under CompareTo is kept.
                    if (f.FullName.CompareTo(ret) > 0) ret = f.FullName;
                }
            }
            catch (Exception)
            {
            }
            if (ret!="")
            {
                setFileNameSilent(ret);
            }
        }
    }
}
