using Microsoft.Xna.Framework.Graphics;

namespace Pongout.Screens
{
    /// <summary>
    /// this struct describes the trophy. This is simply and Image and 
    /// file describing the current leader of a data set
    /// </summary>
    public struct Trophy
    {
        /// <summary>
        /// A default Trophy has a null image and a null file name.
        /// </summary>
        public Texture2D TrophyImage;
        public string TrophyTextFile;
    }
}
