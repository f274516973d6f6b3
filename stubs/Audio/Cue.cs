// Stand-in for XNA's XACT Cue (Microsoft.Xna.Framework.Audio). It is silent: it goes through the
// states of an XACT cue (prepared, playing, paused, stopped) but makes no sound, so a played cue
// plays until it is stopped.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// One playing instance of a sound bank's cue.
    /// </summary>
    public class Cue : IDisposable
    {
        #region Fields

        bool played;
        bool paused;
        bool stopped;

        #endregion

        #region Properties

        /// <summary>
        /// The cue's name in its sound bank.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// True until the cue is played or stopped.
        /// </summary>
        public bool IsPrepared
        {
            get { return !played && !stopped; }
        }

        /// <summary>
        /// True from Play until Stop; as in XACT, a paused cue is also playing.
        /// </summary>
        public bool IsPlaying
        {
            get { return played && !stopped; }
        }

        /// <summary>
        /// True from Pause until Resume or Stop.
        /// </summary>
        public bool IsPaused
        {
            get { return paused; }
        }

        /// <summary>
        /// True once the cue has been stopped.
        /// </summary>
        public bool IsStopped
        {
            get { return stopped; }
        }

        #endregion

        #region Initialization

        internal Cue(string name)
        {
            Name = name;
        }

        #endregion

        #region Playback

        /// <summary>
        /// Plays the prepared cue. A cue plays only once.
        /// </summary>
        public void Play()
        {
            if (!IsPrepared)
                throw new InvalidOperationException("The cue '" + Name + "' has already been played or stopped.");
            played = true;
        }

        /// <summary>
        /// Pauses a playing cue.
        /// </summary>
        public void Pause()
        {
            if (IsPlaying)
                paused = true;
        }

        /// <summary>
        /// Resumes a paused cue.
        /// </summary>
        public void Resume()
        {
            paused = false;
        }

        /// <summary>
        /// Stops the cue; a silent cue has no authored release, so both options stop it at once.
        /// </summary>
        /// <param name="options">as authored or immediately</param>
        public void Stop(AudioStopOptions options)
        {
            stopped = true;
            paused = false;
        }

        /// <summary>
        /// Releases the cue, stopping it.
        /// </summary>
        public void Dispose()
        {
            Stop(AudioStopOptions.Immediate);
        }

        #endregion
    }
}
