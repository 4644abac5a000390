/*
 * Builds a RIFF chunk in memory from format, VETS, VEGD and VELT chunks, writes it as a file in a
 * fresh folder, reads it back through WavFile, and checks that each value set before writing is
 * read back the same and that serialising the parsed result gives identical bytes.
 */
using System.IO;
using NorsaTix.Modell;
using Xunit;

namespace NorsaTix.Tests
{
    public class WavTests
    {
        [Fact]
        public void ChunksAreReadAndWrittenBack()
        {
            RIFF_Chunk riff = new RIFF_Chunk();
            FMT_Chunk fmt = new FMT_Chunk();
            fmt.setSamplesPerSec(22050);
            VETS_Chunk vets = new VETS_Chunk();
            vets.setMaxSpeed(2, 333);
            VEGD_Chunk vegd = new VEGD_Chunk();
            vegd.setBound(3, 77);
            vegd.setTime(1, 444);
            VELT_Chunk velt = new VELT_Chunk();
            velt.setSpeed(1, 90);
            velt.setPathParam(2, 1, VELT_Chunk.TRUE_DEST, 3);
            velt.setPathParam(3, 2, VELT_Chunk.PLAY_EXTRO, 0);
            velt.setSmplPos(1, VELT_Chunk.LOOP_END, 123456);
            foreach (Chunk c in new Chunk[] { fmt, vets, vegd, velt })
                riff.addChunk(c);
            byte[] bytes = riff.toBytes();
            string fn = Path.Combine(TestEnv.NewFolder(), "chunks.wav");
            File.WriteAllBytes(fn, bytes);

            RIFF_Chunk back = new WavFile(fn).getRIFFChunk();

            Assert.Equal(22050u, back.getFmtChunk().getSamplesPerSec());
            Assert.Equal(333, back.getVetsChunk().getMaxSpeed(2));
            Assert.Equal(77, back.getVegdChunk().getBound(3));
            Assert.Equal(444, back.getVegdChunk().getTime(1));
            VELT_Chunk v = back.getVeltChunk();
            Assert.Equal(90, v.getSpeed(1));
            Assert.Equal(3, v.getPathParam(2, 1, VELT_Chunk.TRUE_DEST));
            Assert.Equal(0, v.getPathParam(3, 2, VELT_Chunk.PLAY_EXTRO));
            // PLAY_INTRO of path (3, 2) was never set; reading 1 shows that writing PLAY_EXTRO
            // beside it left that value untouched.
            Assert.Equal(1, v.getPathParam(3, 2, VELT_Chunk.PLAY_INTRO));
            Assert.Equal(123456u, v.getSmplPos(1, VELT_Chunk.LOOP_END));
            // The byte-for-byte comparison also catches parsed fields that no assertion above
            // reads.
            Assert.Equal(bytes, back.toBytes());
        }
    }
}
