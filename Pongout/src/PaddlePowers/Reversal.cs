using System.Linq;
using Pongout.World;
using Microsoft.Xna.Framework;
using Pongout.Sound;

namespace Pongout.PaddlePowers
{
    /// <summary>
    /// This class represents the reversal paddlepower that can affect the
    /// controls for the player it is used on.
    /// </summary>
    class Reversal : PaddlePower
    {
        /// <summary>
        /// Seconds added to the target paddle's ReversalSeconds for each use.
        /// </summary>
        public const int REVERSAL_DURATION = 10;
        
        /// <summary>
        ///  Initializes a new instance of the <see cref="Reversal"/> class.
        /// </summary>
        /// <param name="world">The world.</param>
        /// <param name="state">The enable/disable state's coordinants.</param>
        public Reversal(GameWorld world, PADDLE_POWER_STATE state)
            : base(PongoutData.PADDLE_POWER_TYPE.Reversal, state, world)
        {
           
        }
        
        /// <summary>
        /// Does the effect.
        /// </summary>
        /// <param name="on">The on.</param>
        /// <param name="from">From.</param>
        public override void doEffect(Player on, Player from)
        {
            SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("Reversal");
            // The duration is added rather than assigned, so uses stack: two uses give 20 seconds.
            on.Paddle.ReversalSeconds += Reversal.REVERSAL_DURATION;
            on.isReversed = true;
            // The count goes to the player who used the power, not to the target.
            from.reversalsUsed++;
        }

        /// <summary>
        /// Actives the check.
        /// </summary>
        /// <returns></returns>
        protected override bool ActiveCheck()
        {
            // Active is read from the target's flag, not from the remaining seconds.
            return(this.usedOn.isReversed);
        }

        /// <summary>
        /// Actives the time left.
        /// </summary>
        /// <returns></returns>
        protected override float ActiveTimeLeft()
        {
            // The time left is the target paddle's remaining ReversalSeconds.
            return (this.usedOn.Paddle.ReversalSeconds);
        }
    }
}
