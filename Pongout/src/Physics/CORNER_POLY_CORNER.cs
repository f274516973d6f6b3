using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Pongout.Physics
{
    /// <summary>
    /// this enum represents which corner of the screen the image should be 
    /// created in
    /// </summary>
    public enum CORNER_POLY_CORNER
    {
        /// <summary>
        /// The poly is created in the top left corner
        /// </summary>
        TopLeft,

        /// <summary>
        /// The poly is created in the top right corner
        /// </summary>
        TopRight, 

        /// <summary>
        /// The poly is created in the bottom left corner
        /// </summary>
        BottomLeft, 

        /// <summary>
        /// The poly is created in the bottom right corner
        /// </summary>
        BottomRight
    }
}
