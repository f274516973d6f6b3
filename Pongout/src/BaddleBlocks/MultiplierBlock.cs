/*
 * Block effect that raises the ball owner's multiplier by one and adds a Multipliers entry, built
 * from the ball, world and time, to the shared Player.allMultipliers list.
 */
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
    public class MultiplierBlock : BaddleBlock
    {
        public MultiplierBlock()
            : base()
        {

        }

        public override void doEffect(Ball ball, GameWorld world, CollisionResult c, GameTime time)
        {
            ball.Owner.multiplier++;
            Player.allMultipliers.Add(new Multipliers(ball, world, time));
        }
    }
}
