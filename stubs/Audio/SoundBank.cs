// Stand-in for XNA's XACT SoundBank (Microsoft.Xna.Framework.Audio). It is silent, so the sound
// bank file (.xsb) is not read and every cue name gives a cue.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// A bank of cues, fetched by name.
    /// </summary>
    public class SoundBank
    {
        /// <summary>
        /// Raised with the cue's name each time PlayCue plays one: the only trace a silent bank
        /// leaves of a sound effect (tests listen to it).
        /// </summary>
        internal event Action<string> CuePlayed;

        /// <summary>
        /// Creates a sound bank. The file is not opened.
        /// </summary>
        /// <param name="audioEngine">the engine the bank belongs to</param>
        /// <param name="filename">the path of the .xsb file</param>
        public SoundBank(AudioEngine audioEngine, string filename)
        {
        }

        /// <summary>
        /// Gets a new cue, prepared but not playing.
        /// </summary>
        /// <param name="name">the cue's name</param>
        /// <returns>the cue</returns>
        public Cue GetCue(string name)
        {
            return new Cue(name);
        }

        /// <summary>
        /// Plays a new cue and lets it go (fire and forget).
        /// </summary>
        /// <param name="name">the cue's name</param>
        public void PlayCue(string name)
        {
            new Cue(name).Play();
            if (CuePlayed != null)
                CuePlayed(name);
        }
    }
}
