/*
 * Grows a ball that hits this block by 20 percent, rebuilding its collision circle about the same
 * center, then pushes it out along the collision's separation direction.
 */
using System;
using Pongout.Objects;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Pongout.World;
using Pongout.Physics;
using Pongout.Screens;

namespace Pongout.BaddleBlocks
{
    public class BallGrowBlock : BaddleBlock
    {
        public BallGrowBlock()
            : base()
        {
        }

        public override void doEffect(Ball ball, GameWorld world, CollisionResult c, GameTime time)
        {
            float xTrans = 0;

            if (ball.Height * 1.2f < Ball.MAX_SIZE)
            {
                // The push distance equals the added height: height 10 grows to 12 and moves 2
                // units; if the ball cannot grow, xTrans stays 0 and it does not move.
                xTrans = .2f * ball.Height;
                PolyCircle newCircle = new PolyCircle
                    (new Vector2(ball.X+ball.Width/2.0f, ball.Y+ball.Height/2.0f), 1.2f * ball.Width/2.0f);

                ball.poly = newCircle;
                ball.Height *= 1.2f;
                ball.Width *= 1.2f;

            }
            Vector2 translation = c.MinimumTranslationVector;
            translation.Normalize();
            ball.moveBy(translation*(xTrans));
        }
    }
}
