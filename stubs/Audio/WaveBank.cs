// Stand-in for XNA's XACT WaveBank (Microsoft.Xna.Framework.Audio). It is silent, so the wave
// bank file (.xwb) is not read.
namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// A bank of waves loaded into memory; a silent engine needs none of them.
    /// </summary>
    public class WaveBank
    {
        /// <summary>
        /// Creates an in-memory wave bank. The file is not opened.
        /// </summary>
        /// <param name="audioEngine">the engine the bank belongs to</param>
        /// <param name="nonStreamingWaveBankFilename">the path of the .xwb file</param>
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
        }
    }
}
