// Stand-in pipeline extension for XNA's video importer: a placeholder video is only its duration
// and frame size, with no frames.
using System;

namespace PongoutPipeline
{
    /// <summary>
    /// A placeholder video at build time.
    /// </summary>
    public class PlaceholderVideoContent
    {
        /// <summary>
        /// How long the video plays.
        /// </summary>
        public TimeSpan Duration;

        /// <summary>
        /// The frame width in pixels.
        /// </summary>
        public int Width;

        /// <summary>
        /// The frame height in pixels.
        /// </summary>
        public int Height;
    }
}
