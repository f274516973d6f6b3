using System.Linq;
using Pongout.World;
using Pongout.Sound;
using Pongout.Physics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using PongoutData;
using Microsoft.Xna.Framework;

namespace Pongout.PaddlePowers
{
    /// <summary>
    /// Clouds the victim's side of the field with up to four pairs of coloured smoke puffs, then
    /// stays active until the victim's smoke flag clears.
    /// </summary>
    class SmokeScreen : PaddlePower
    {
        /// <summary>
        /// Milliseconds between puff pairs; with four pairs the last one lands about 1.2 seconds
        /// after the first.
        /// </summary>
        public const int POOF_INTERVAL = 300;

        // duration of the smoke screen in seconds
        public const int SMOKE_SCREEN_DURATION = 10;

        // amount of time since last poof
        float timeSincePoof;

        // amount of poofs that we have rendered
        int poofNumber;

        // the incremental translation vector that is applied
        // to create a more realistic diminish-in poof effect
        Vector2 stepDirAndDist;

        Color poofColor;

        // the center to start all poofs from
        Vector2 center;

        #region constructors

        /// <summary>
        /// creates a new instance of the smoke screen power with the specified
        /// world and state
        /// </summary>
        /// <param name="world">The world.</param>
        /// <param name="state">The state.</param>
        public SmokeScreen(GameWorld world, PADDLE_POWER_STATE state)
            : base(PADDLE_POWER_TYPE.SmokeScreen, state, world)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Does the effect.
        /// </summary>
        /// <param name="on">The on.</param>
        public override void doEffect(Player on, Player from)
        {
            // The sound plays before any state is set, so it is heard even when the victim is
            // already smoked.
            SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("Smoke");

            getColor(from);
            getCenterAndStep(on);
            // The puff sequence restarts at zero, so a repeat hit re-runs all four pairs.
            timeSincePoof = 0;
            poofNumber = 0;

            timeSincePoof = 0;
            on.isSmokeScreen = true;
            // Added to what is left rather than set, so stacked hits extend the smoke, e.g. 4
            // seconds left becomes 14.
            on.Paddle.SmokeScreenSeconds += SMOKE_SCREEN_DURATION;
            from.smokesUsed++;
        }

        /// <summary>
        /// gets the color.
        /// </summary>
        /// <param name="p">The p.</param>
        private void getColor(Player p)
        {
            // The colour follows the attacker; White stays only for an index outside One to Four.
            poofColor = Color.White;
            if (p.myPlayer == PlayerIndex.One)
            {
                poofColor = Color.Cyan;
            }
            else if (p.myPlayer == PlayerIndex.Two)
            {
                poofColor = Color.Red;
            }
            else if (p.myPlayer == PlayerIndex.Three)
            {
                poofColor = Color.Yellow;
            }
            else if (p.myPlayer == PlayerIndex.Four)
            {
                poofColor = Color.LightGreen;
            }
        }

        /// <summary>
        /// Gets the center and step.
        /// </summary>
        /// <param name="p">The p.</param>
        private void getCenterAndStep(Player p)
        {
            // The screen centre is the default, and only the axis across the paddle is overwritten
            // below.
            center = new Vector2(World.Width, World.Height) / 2;
            stepDirAndDist = new Vector2();
            if (p.myPlayer == PlayerIndex.One)
            {
                stepDirAndDist.X = 0;
                // Puffs step along the paddle's axis; an eighth of the height per step, e.g. 90 on
                // a 720-high world.
                stepDirAndDist.Y = World.Height / 8f;

                center.X = p.Paddle.X + p.Paddle.Width + 10f;
            }
            else if (p.myPlayer == PlayerIndex.Two)
            {
                stepDirAndDist.X = 0;
                stepDirAndDist.Y = World.Height / 8f;

                center.X = p.Paddle.X - 10f;
            }
            else if (p.myPlayer == PlayerIndex.Three)
            {
                stepDirAndDist.Y = 0;
                // This also uses Height, not Width, so horizontal paddles get the same step length
                // as vertical ones.
                stepDirAndDist.X = World.Height / 8f;

                center.Y = p.Paddle.Y + p.Paddle.Height + 10f;
            }
            else if (p.myPlayer == PlayerIndex.Four)
            {
                stepDirAndDist.Y = 0;
                stepDirAndDist.X = World.Height / 8f;

                center.Y = p.Paddle.Y - 10f;
            }

            // Shifted by the camera offset because the particles are emitted in screen space.
            center += World.Camera.ScreenPosition;

        }

        #endregion

        #region Private methods

        /// <summary>
        /// Updates the active.
        /// </summary>
        /// <param name="time">The time.</param>
        protected override void updateActive(GameTime time)
        {
            base.updateActive(time);
            timeSincePoof += time.ElapsedGameTime.Milliseconds;
            // At most four pairs are emitted; after that the power just waits for the flag to
            // clear.
            if (timeSincePoof >= POOF_INTERVAL && (poofNumber < 4))
            {
                timeSincePoof = 0;

                Vector2 position = center;

                // i put 0.2 in to spread out the edge poofs a little further from the paddle
                // this brings it into better effect
                position += stepDirAndDist * 0.2f;
                // Each pair spreads outward from the centre in opposite directions, e.g. with a
                // step of 90 the first puff goes to +18, then -72, -162 and -252.
                position -= (stepDirAndDist * poofNumber);

                // render on the correct directions
                if (usedOn.myPlayer == PlayerIndex.One || usedOn.myPlayer == PlayerIndex.Two)
                {
                    World.Screen.emitUpSmokeParticles(position, poofColor);
                }
                else if (usedOn.myPlayer == PlayerIndex.Three || usedOn.myPlayer == PlayerIndex.Four)
                {
                    World.Screen.emitLeftSmokeParticles(position, poofColor);
                }

                // This mirrors the first puff on the other side of the centre.
                position = center;
                position -= stepDirAndDist * 0.2f;
                position += (stepDirAndDist * poofNumber);
                
                if (usedOn.myPlayer == PlayerIndex.Two || usedOn.myPlayer == PlayerIndex.One)
                {
                    World.Screen.emitDownSmokeParticles(position, poofColor);
                }
                else if (usedOn.myPlayer == PlayerIndex.Four || usedOn.myPlayer == PlayerIndex.Three)
                {
                    World.Screen.emitRightSmokeParticles(position, poofColor);
                }
                poofNumber++;
            }
        }

        /// <summary>
        /// Actives the check.
        /// </summary>
        /// <returns></returns>
        protected override bool ActiveCheck()
        {
            // The power counts as active while the victim's flag is set, not while time remains
            // here.
            return usedOn.isSmokeScreen;
        }

        /// <summary>
        /// Actives the time left.
        /// </summary>
        /// <returns></returns>
        protected override float ActiveTimeLeft()
        {
            // The remaining time is read from the victim's paddle, which holds the stacked
            // seconds.
            return usedOn.Paddle.SmokeScreenSeconds;
        }

        #endregion
    }
}
