/*
 * A paddle power that reassigns moving balls from one player to another and plays a sound cue. Its
 * effect is immediate, so it reports itself as never active and as having no time left.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pongout.World;
using Pongout.Sound;

namespace Pongout.PaddlePowers
{
    class BallSteal : PaddlePower
    {
        private Player newOwner;

        public BallSteal(GameWorld world,PADDLE_POWER_STATE state)
            : base(PongoutData.PADDLE_POWER_TYPE.BallSteal, state, world)
        {
        }

        public override void doEffect(Player on, Player from)
        {
            // Counts the balls taken in this one use, for the record kept on the receiving player.
            int ballSteals = 0;
            SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("BallSteal");
            //power will steal all moving balls owned by the player it is used on
            //and set the ownership to the "from"
            for (int i = 0; i < World.Balls.Count; i++)
            {
                if (World.Balls[i].Owner == usedOn)
                {
                    // Only balls with nonzero velocity are taken; balls at rest keep their owner.
                    if (World.Balls[i].PhysicalInfo.Velocity.Length() > 0)
                    {
                        World.Balls[i].Owner = from;
                        ballSteals++;
                    }
                }
            }

            // Keeps the highest count from any single use. For example, after a steal of 3 and
            // then one of 2 the record stays at 3.
            if(ballSteals > from.mostBallsInOneSteal)
            {
                from.mostBallsInOneSteal = ballSteals;
            }
        }

        protected override bool ActiveCheck()
        {
            return false;
        }

        protected override float ActiveTimeLeft()
        {
            return 0;
        }
    }
}
