/*
 * Times one level of a score multiplier. The constructor records the current game time and the
 * ball's owner. checkToKill then lowers that owner's multiplier by one once 10000 ms of game time
 * have passed.
 */
using Microsoft.Xna.Framework;
using Pongout.Util;
using Pongout.World;
using Pongout.Physics;
using Microsoft.Xna.Framework.Audio;

namespace Pongout.BaddleBlocks
{
    public class Multipliers
    {
        private const float multiplierTime = 10000;
        private float initTime = 0;
        private Player owner;

        public Multipliers(Objects.Ball ball, GameWorld world, GameTime time)
        {
            initTime = (float)time.TotalGameTime.TotalMilliseconds;
            owner = ball.Owner;
        }

        public bool checkToKill(GameTime time)
        {
            bool ret = false;
            // Only a multiplier above 1 is lowered, and the call returns true only when it does
            // so.
            if(this.owner.multiplier > 1)
            {
                if(this.initTime + multiplierTime <= time.TotalGameTime.TotalMilliseconds)
                {
                    this.owner.multiplier--;
                    ret = true;
                }
            }

            return ret;
        }
    }
}
