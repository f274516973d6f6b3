using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace Pongout.Sound
{
	/// <summary>
	/// A singelton class responsible for containing our sound Banks, Cues, as well as AudioEngine to play them.
	/// </summary>
    class SoundEngine
    {
        /// <summary>
        /// A singleton instance
        /// </summary>
        private static SoundEngine instance;

        /// <summary>
		/// My wave banks.
		/// </summary>
		private Dictionary<String, WaveBank> waveBanks;

		/// <summary>
		/// My Sound banks.
		/// </summary>
		private Dictionary<String, SoundBank> soundBanks;

		/// <summary>
		/// My background music
		/// </summary>
		private Cue backgroundMusic;

		/// <summary>
		/// My Audio engine.
		/// </summary>
        private AudioEngine engine;

		/// <summary>
		/// Intializes the instance with settings.
		/// </summary>
		/// <param name="settingsFile">The xgs path relative to Content</param>
		public static void init(string settingsFile)
		{
			// Calling init again replaces the instance, together with its bank maps and audio
			// engine.
			instance = new SoundEngine(settingsFile);
		}

		/// <summary>
		/// Retrieve the SoundEngine object.
		/// </summary>
		/// <returns>a SoundEngine instance</returns>
		public static SoundEngine getEngine()
		{
			// Returns null until init has been called.
			return instance;
		}

		/// <summary>
		/// Stops the background music immediately.
		/// </summary>
		public void turnOff()
		{
            if (backgroundMusic != null)
            {
                backgroundMusic.Stop(AudioStopOptions.Immediate);
            }
		}

		/// <summary>
        /// The constructor for the singleton instance
		/// </summary>
		private SoundEngine(String settingsFile)
		{
			this.engine = new AudioEngine(settingsFile);
			this.waveBanks = new Dictionary<string, WaveBank>();
			this.soundBanks = new Dictionary<string, SoundBank>();
		}

		/// <summary>
        /// Add a sound bank to the collection
		/// </summary>
        /// <param name="name">the name of the bank</param>
        /// <param name="bank">the bank to add</param>
		public void addSoundBank(String name, SoundBank bank)
		{
			// Dictionary.Add throws ArgumentException if the name is already present, so remove
			// the old bank first.
			soundBanks.Remove(name);
			soundBanks.Add(name, bank);
        }

		/// <summary>
        /// Add a wavebank to the collection
		/// </summary>
        /// <param name="name">the name of the bank</param>
        /// <param name="bank">the bank to add</param>
		public void addWaveBank(String name, WaveBank bank)
		{
			waveBanks.Add(name, bank);
		}

		/// <summary>
		/// Delete a sound bank
		/// </summary>
        /// <param name="name">The Sound bank's name</param>
		public void removeSoundBank(String name)
		{
			// A name that is not present is ignored.
			soundBanks.Remove(name);
		}

		/// <summary>
		/// Delete a wave bank
		/// </summary>
        /// <param name="name">The wave bank's name</param>
		public void removeWaveBank(String name)
		{
			waveBanks.Remove(name);
		}

		/// <summary>
		/// Clear all sound banks and wave banks
		/// </summary>
		public void clearAllBanks()
		{
			// Only the references are dropped. The banks are not disposed here.
			waveBanks.Clear();
			soundBanks.Clear();
		}

		/// <summary>
		/// Get a sound bank
		/// </summary>
        /// <param name="name">The name of the bank</param>
        /// <returns>the requested soundbank</returns>
		public SoundBank getSoundBank(String name)
		{
			// An unknown name throws KeyNotFoundException.
			return soundBanks[name];
		}

		/// <summary>
		/// Get a wave bank
		/// </summary>
        /// <param name="name">The name of the bank</param>
        /// <returns>the requested wavebank</returns>
		public WaveBank getWaveBank(String name)
		{
			return waveBanks[name];
		}

		/// <summary>
		/// Get the AudioEngine object we are using
		/// </summary>
        /// <returns>the AudioEngine</returns>
		public AudioEngine getAudioEngine()
		{
			return engine;
		}

		/// <summary>
		/// Set BackgroungMusic <- music
		/// </summary>
		/// <param name="music">the music to be played through the cue</param>
		public void setBackgroundMusic(Cue music)
		{
			// The held cue belongs to this engine. It is stopped and disposed before the new one
			// is kept, and passing null just clears it.
			if (backgroundMusic != null)
			{
				backgroundMusic.Stop(AudioStopOptions.Immediate);
				backgroundMusic.Dispose();
			}
			backgroundMusic = music;
		}

		/// <summary>
		/// Pause the backgound music
		/// </summary>
		public void stopBackgroundMusic()
		{
			// Pausing instead of stopping lets playBackgroundMusic resume from the same point.
			if (backgroundMusic != null && backgroundMusic.IsPlaying)
			{
				backgroundMusic.Pause();
			}
        }

		/// <summary>
		/// Play the background music
		/// </summary>
		public void playBackgroundMusic()
		{
			if (backgroundMusic != null)
			{
				// A paused cue is resumed and a playing one left alone. A cue plays only once, so a
				// stopped one is fetched again from the music bank before it is played.
				if (backgroundMusic.IsPaused)
				{
					backgroundMusic.Resume();
				}
				else if (!backgroundMusic.IsPlaying)
				{
					if (backgroundMusic.IsStopped)
						backgroundMusic = getSoundBank("Music").GetCue(backgroundMusic.Name);
					backgroundMusic.Play();
				}
			}
		}

		/// <summary>
		/// Must be called at the end of the frames game logic, to set any changes to 
		/// AudioInstances for the next frame.
		/// </summary>
		public void Update()
		{
			// Call once per frame so XACT applies the queued cue changes.
			engine.Update();
		}
    }
}
