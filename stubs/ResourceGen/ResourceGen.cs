// Stand-in for the sound module maker's resource files, which do not come with this code.
// It writes a small sample of each into <folder>\Resource, where FsmDir and SysSoundBundle look
// for them, and a few WAV files to add as sounds into <folder>\Klaenge.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using NorsaTix.Modell;

namespace NorsaTix.Stubs
{
    public static class ResourceGen
    {
        public const string FSM_FILE = "ALSAVEX_FSM_0.01.0.01";
        public const string SND_FILE = "ALSAVEX_SysSnd_0.01.0.01";

        static void Main(string[] args)
        {
            write(args.Length > 0 ? args[0] : ".");
        }

        /// <summary>
        /// Writes both resource files and the sample sounds below folder.
        /// </summary>
        public static void write(string folder)
        {
            string res = Path.Combine(folder, "Resource");
            string snd = Path.Combine(folder, "Klaenge");
            Directory.CreateDirectory(res);
            Directory.CreateDirectory(snd);

            // The operating-model file: entry 0 the property list, every other entry a model.
            byte[] props = Encoding.ASCII.GetBytes("Mehrstufig\r\nAntrieb\r\nSchalter\r\n");
            byte[] motor = fsm(10, 3, 2, 1, "110", "Motor mit Anlauf", "Antrieb",
                "Motor, der nach einer einstellbaren Anlaufzeit seine Stufen erreicht.", Color.SteelBlue,
                new byte[][] { param(FsmParam.NUMBER, 5, "Anlaufzeit (x 100 ms)") },
                new byte[][] { constraint(0, EnConstraintFunc.LEQ, 50, "Die Anlaufzeit darf höchstens 50 betragen.") });
            byte[] schalter = fsm(20, 2, 1, 0, "101", "Schalter mit Klängen", "Schalter",
                "Spielt beim Einschalten den Startklang, danach den Laufklang.", Color.DarkOrange,
                new byte[][] { param(FsmParam.SOUND, 255, "Startklang"), param(FsmParam.SOUND, 255, "Laufklang") },
                new byte[][] { constraint(0, EnConstraintFunc.LSS, (byte)EnConstraintType.ParamOffset + 1,
                    "Der Startklang muss vor dem Laufklang liegen.") });
            File.WriteAllBytes(Path.Combine(res, FSM_FILE), bundle(new byte[] { 0x56, 0x45, 0x53, 0x46, 0x53, 0x4D },
                new ushort[] { 0, 10, 20 }, new byte[][] { props, motor, schalter }));

            // The system sounds: 8-bit mono PCM WAVs.
            File.WriteAllBytes(Path.Combine(res, SND_FILE), bundle(new byte[] { 0x56, 0x45, 0x53, 0x53, 0x4E, 0x44 },
                new ushort[] { 1, 2 }, new byte[][] { wav(8, 440), wav(8, 880) }));

            File.WriteAllBytes(Path.Combine(snd, "Motor.wav"), wav(8, 220));
            File.WriteAllBytes(Path.Combine(snd, "Hupe.wav"), wav(8, 660));
            File.WriteAllBytes(Path.Combine(snd, "Klang16Bit.wav"), wav(16, 330));
        }

        /// <summary>
        /// ModelItem holds the checksum that the program tests; this lends it.
        /// </summary>
        class CheckSum : ModelItem
        {
            public CheckSum() : base(null) { }
            public ushort of(byte[] data, int len) { return calcCheckSum(data, 0, len, 0); }
        }

        static void word(List<byte> b, int w)
        {
            b.Add((byte)(w & 0xFF));
            b.Add((byte)((w >> 8) & 0xFF));
        }

        static void text(List<byte> b, string s)
        {
            foreach (char c in s)
                b.Add((byte)c);
            b.Add(0);
        }

        /// <summary>
        /// Marker, entry count, 10 bytes per entry (ID, offset, size), the entries, and the
        /// checksum over all bytes before it.
        /// </summary>
        static byte[] bundle(byte[] marker, ushort[] ids, byte[][] entries)
        {
            List<byte> b = new List<byte>(marker);
            word(b, ids.Length);
            int off = marker.Length + 2 + 10 * ids.Length;
            for (int i = 0; i < ids.Length; i++)
            {
                word(b, ids[i]);
                word(b, off & 0xFFFF); word(b, off >> 16);
                word(b, entries[i].Length & 0xFFFF); word(b, entries[i].Length >> 16);
                off += entries[i].Length;
            }
            foreach (byte[] e in entries)
                b.AddRange(e);
            byte[] data = b.ToArray();
            word(b, new CheckSum().of(data, data.Length));
            return b.ToArray();
        }

        static byte[] param(int typ, byte initial, string name)
        {
            List<byte> b = new List<byte>();
            b.Add((byte)typ);
            b.Add(initial);
            text(b, name);
            return b.ToArray();
        }

        static byte[] constraint(byte refID, EnConstraintFunc func, int value, string msg)
        {
            List<byte> b = new List<byte>();
            b.Add(refID);
            b.Add((byte)func);
            b.Add((byte)value);
            text(b, msg);
            return b.ToArray();
        }

        /// <summary>
        /// An operating model as Fsm.takeData reads it, with a small picture at its end.
        /// </summary>
        static byte[] fsm(int id, int numPos, int numSegs, int numAdds, string eigenschaften, string name,
            string kategorie, string beschreibung, Color color, byte[][] pars, byte[][] constraints)
        {
            List<byte> b = new List<byte>();
            word(b, 0);
            word(b, id);
            b.Add((byte)numPos);
            b.Add((byte)numSegs);
            b.Add((byte)numAdds);
            for (int i = 0; i < numSegs * 6 + numAdds * 4; i++)
                b.Add((byte)(i * 7));
            word(b, new CheckSum().of(b.ToArray(), b.Count));
            b.Add((byte)pars.Length);
            b.Add((byte)constraints.Length);
            foreach (byte[] p in pars)
                b.AddRange(p);
            foreach (byte[] c in constraints)
                b.AddRange(c);
            word(b, 100);
            text(b, eigenschaften);
            text(b, name);
            text(b, kategorie);
            text(b, beschreibung);
            using (Bitmap bmp = new Bitmap(48, 32))
            using (MemoryStream ms = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.Clear(color);
                bmp.Save(ms, ImageFormat.Png);
                b.AddRange(ms.ToArray());
            }
            byte[] data = b.ToArray();
            data[0] = (byte)((data.Length - 2) & 0xFF);
            data[1] = (byte)((data.Length - 2) >> 8);
            return data;
        }

        /// <summary>
        /// A tenth of a second of a sine tone at 8000 samples per second, mono PCM.
        /// </summary>
        static byte[] wav(int bits, int freq)
        {
            int n = 800;
            int bytes = bits / 8;
            List<byte> b = new List<byte>(Encoding.ASCII.GetBytes("RIFF"));
            word(b, 36 + n * bytes); word(b, 0);
            b.AddRange(Encoding.ASCII.GetBytes("WAVEfmt "));
            word(b, 16); word(b, 0);
            word(b, 1);                 // PCM
            word(b, 1);                 // mono
            word(b, 8000); word(b, 0);
            word(b, 8000 * bytes); word(b, 0);
            word(b, bytes);
            word(b, bits);
            b.AddRange(Encoding.ASCII.GetBytes("data"));
            word(b, n * bytes); word(b, 0);
            for (int i = 0; i < n; i++)
            {
                double v = Math.Sin(2 * Math.PI * freq * i / 8000.0);
                if (bits == 8)
                    b.Add((byte)(128 + 100 * v));
                else
                    word(b, (short)(20000 * v));
            }
            return b.ToArray();
        }
    }
}
