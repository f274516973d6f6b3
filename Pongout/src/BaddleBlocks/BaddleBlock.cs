using Microsoft.Xna.Framework;
using Pongout.Objects;
using Pongout.World;
using Pongout.Physics;

namespace Pongout.BaddleBlocks
{
    /// <summary>
    /// The effect a brick carries: when a ball hits the brick, the block does its effect on that
    /// ball before the ball bounces.
    /// </summary>
    public abstract class BaddleBlock
    {
        /// <summary>
        /// Does the block's effect on the ball that hit its brick, with the collision found by
        /// physics.
        /// </summary>
        public abstract void doEffect(Ball ball, GameWorld world, CollisionResult c, GameTime time);
    }
}
