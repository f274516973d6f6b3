using Microsoft.Xna.Framework;
using Pongout.Objects;
using Pongout.World;
using Pongout.Physics;

namespace Pongout.BaddleBlocks
{
    public class SpeedUpBlock : BaddleBlock
    {
        public SpeedUpBlock()
            : base()
        {

        }

        /// <summary>
        /// Speeds the ball up by 20 percent, to at most MAX_BALL_SPEED, keeping its direction; for
        /// example 300 becomes 360, and 550 becomes 600.
        /// </summary>
        public override void doEffect(Ball ball, GameWorld world, CollisionResult c, GameTime time)
        {
            Vector2 velocity = ball.PhysicalInfo.Velocity;
            float speed = MathHelper.Min(velocity.Length() * 1.2f, Ball.MAX_BALL_SPEED);
            velocity.Normalize();
            ball.PhysicalInfo.Velocity = velocity * speed;
        }
    }
}
