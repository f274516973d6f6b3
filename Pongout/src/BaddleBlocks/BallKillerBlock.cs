/*
 * Hands a ball that hits this block to a cannon picked at random from the world's other objects.
 * If the world holds no cannon, the hit has no effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pongout.Physics;
using Pongout.World;
using Pongout.Networking;
using Pongout.Objects;
using Pongout.Objects.Obstacles;

namespace Pongout.BaddleBlocks
{
    public class BallKillerBlock : BaddleBlock
    {
        public BallKillerBlock()
            : base()
        { }

        public override void doEffect(Objects.Ball ball, GameWorld world, CollisionResult c, GameTime time)
        {
            List<Cannon> world_cannons = new List<Cannon>();
            foreach (BaseObject obj in world.OtherObjects)
            {
                Cannon _cannon = obj as Cannon;
                if (_cannon != null)
                {
                    world_cannons.Add(_cannon);
                }
            }

            if (world_cannons.Count > 0)
            {
                // The seed is only the whole-seconds part of the total game time (0 to 59). At
                // 75.4 s it is 15, so hits within the same second pick the same cannon index.
                Random r = new Random(time.TotalGameTime.Seconds);
                int cannon_index = r.Next(0, world_cannons.Count);
                // The cannon gets the ball, the time and the collision result unchanged and
                // decides what to do with them.
                world_cannons[cannon_index].doActoin(ball, time, c);
            }
        }
    }
}
