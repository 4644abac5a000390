using System.Collections.Generic;
using System.IO;
using NorsaTix.Modell;
using Xunit;

namespace NorsaTix.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void ReadsModelsPropertiesAndSystemSounds()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            Assert.Equal(new List<string> { "Mehrstufig", "Antrieb", "Schalter" }, cfg.fsmDir.propList);
            Assert.Equal(2, cfg.fsmDir.Count());
            Fsm motor = cfg.fsmDir.get(10);
            Assert.Equal("Motor mit Anlauf", motor.Name);
            Assert.Equal(3, motor.NumPos);
            Assert.Single(motor.paramSet.Params);
            Assert.Equal(48, motor.Picture.Width);
            Assert.Equal(2, cfg.sysSnds.Count());
        }

        [Fact]
        public void ChangedByteIsRefusedAndTheGoodPathStaysRemembered()
        {
            ALSAVEX_Config cfg = TestEnv.NewConfig();
            byte[] data = File.ReadAllBytes(TestEnv.FsmFile);
            data[data.Length / 2] ^= 0x01;
            string bad = Path.Combine(TestEnv.NewFolder(), "ALSAVEX_FSM_bad");
            File.WriteAllBytes(bad, data);

            List<string> boxes = TestEnv.Boxes(delegate { cfg.fsmDir.SrcFile = bad; });

            Assert.Contains("Ungültige Datei", boxes);
            Assert.Equal(0, cfg.fsmDir.Count());
            Assert.Equal(TestEnv.FsmFile, new NorsaTix.Properties.Settings().FSMpath);
        }
    }
}
