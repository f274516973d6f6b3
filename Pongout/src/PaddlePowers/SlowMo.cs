/*
 * Paddle power that plays the "SlowMo" cue and adds 10 seconds to the target paddle's
 * SlowMoSeconds, stacking with any time left. It also flags the target as slowed and counts one
 * use for the user. It reports as active while the target's isSlowMo is set, with the paddle's
 * remaining seconds as its time left.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Pongout.World;

namespace Pongout.PaddlePowers
{
    class SlowMo : PaddlePower
    {
        public const int SLOW_MO_DURATION = 10; //default 10
        public const float SLOW_MO_PERCENT = .5f; //default .5

        public SlowMo(GameWorld world, PADDLE_POWER_STATE state)
            : base(PongoutData.PADDLE_POWER_TYPE.SlowMo, state, world)
        { }

        public override void doEffect(Player on, Player from)
        {
            Sound.SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("SlowMo");
            on.Paddle.SlowMoSeconds += SLOW_MO_DURATION;
            on.isSlowMo = true;
            from.slowMosUsed++;
        }

        protected override bool ActiveCheck()
        {
            return usedOn.isSlowMo;
        }

        protected override float ActiveTimeLeft()
        {
            return usedOn.Paddle.SlowMoSeconds;
        }
    }
}
