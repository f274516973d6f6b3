// Stand-in for XNA's XACT AudioCategory (Microsoft.Xna.Framework.Audio): a silent category that
// keeps the volume it is given.
namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// A named group of sounds whose volume is set together.
    /// </summary>
    public class AudioCategory
    {
        /// <summary>
        /// The volume last set, 1 (as authored) until then.
        /// </summary>
        public float Volume { get; private set; } = 1f;

        /// <summary>
        /// Sets the volume of every sound in the category.
        /// </summary>
        /// <param name="volume">the volume, 0 silent, 1 as authored</param>
        public void SetVolume(float volume)
        {
            Volume = volume;
        }
    }
}
