/*
 * Block effect that spawns an extra ball when a ball hits the brick in the collision, whichever
 * collision slot holds it. The new ball starts 8 units from the old one, along the unit vector
 * pointing from the brick to the ball. It is built with half the old ball's Height and the same
 * owner, and moves with the old velocity reversed and no spin.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Pongout.Objects;
using Pongout.World;
using Pongout.Networking;
using Pongout.Physics;

namespace Pongout.BaddleBlocks
{
    public class ExtraBallBlock : BaddleBlock
    {
        public ExtraBallBlock()
            : base()
        {

        }

        public override void doEffect(Ball ball, GameWorld world, CollisionResult c, GameTime time)
        {
            Brick ball_brick = c.Object1 as Brick;
            if (ball_brick == null)
                ball_brick = c.Object2 as Brick;

            Vector2 new_pos = ball.Position - ball_brick.Position;
            new_pos.Normalize();

            Ball extraball = new Ball(ball.Image, ball.Position + (new_pos * 8), ball.Height / 2, ball.Owner);

            extraball.PhysicalInfo.Velocity = new Vector2(-ball.PhysicalInfo.Velocity.X, -ball.PhysicalInfo.Velocity.Y);
            extraball.PhysicalInfo.Spin = 0.0f;
            world.addObject(extraball);
        }



    }
}
