// Stand-in for XNA's VideoPlayer (Microsoft.Xna.Framework.Media), which MonoGame cannot play on
// DesktopGL. It plays for the video's duration, timed from Play, and shows a blank frame.
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>
    /// Plays a video: Playing for the video's duration after Play, then Stopped.
    /// </summary>
    public class VideoPlayer : IDisposable
    {
        #region Fields

        Video video;
        Texture2D frame;

        // XNA's player has no Update, so the time played is measured from Play; the game runs at a
        // fixed step, so this keeps up with game time.
        Stopwatch playTime = new Stopwatch();

        #endregion

        /// <summary>
        /// Playing until the video's duration has passed since Play, Stopped before Play and after.
        /// </summary>
        public MediaState State
        {
            get { return video != null && playTime.Elapsed < video.Duration ? MediaState.Playing : MediaState.Stopped; }
        }

        /// <summary>
        /// Plays the video from its start.
        /// </summary>
        /// <param name="video">the video to play</param>
        public void Play(Video video)
        {
            this.video = video;
            frame = new Texture2D(video.GraphicsDevice, video.Width, video.Height);
            Color[] pixels = new Color[video.Width * video.Height];
            Array.Fill(pixels, Color.Black);
            frame.SetData(pixels);
            playTime.Restart();
        }

        /// <summary>
        /// Gets the current frame, a blank (black) one of the video's size.
        /// </summary>
        /// <returns>the frame</returns>
        public Texture2D GetTexture()
        {
            return frame;
        }

        /// <summary>
        /// Stops playing and releases the frame.
        /// </summary>
        public void Dispose()
        {
            video = null;
            if (frame != null)
                frame.Dispose();
        }
    }
}
