using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Pongout.Physics
{
    /// <summary>
    /// this is a struct for a 2-D edge in this game
    /// </summary>
    public struct Edge
    {
        #region Declarations

        /// <summary>
        /// The 2 points forming the end of the edge
        /// </summary>
        public Vector2 startPoint, endPoint;

        /// <summary>
        /// The line the edge is on
        /// </summary>
        public Vector2 Line;

        #endregion
    }
}
