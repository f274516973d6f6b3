using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Pongout.Objects;

namespace Pongout.Physics
{
    /// <summary>
    /// this file defines the CollisionReslt struct. This struct contains all
    /// the information needed at the end of a collision test
    /// </summary>
    public struct CollisionResult
    {
        #region Declarations

        /// <summary>
        /// will these two objects intersect in the near future
        /// </summary>
        public bool WillIntersect;

        /// <summary>
        /// do these objects actually intersect
        /// </summary>
        public bool Intersect;

        /// <summary>
        /// The minimum translation vector for axis separation
        /// </summary>
        public Vector2 MinimumTranslationVector;

        /// <summary>
        /// the two objects in the collision
        /// </summary>
        public BaseObject Object1, Object2;

        /// <summary>
        /// The intersection time for moving objcets
        /// </summary>
        public float intersectionTime;

        /// <summary>
        /// The closest edge of the two shapes
        /// </summary>
        public Edge closestEdge;

        #endregion
    }
}
