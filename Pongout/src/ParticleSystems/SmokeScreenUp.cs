using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Pongout.StateManager;

namespace Pongout.ParticleSystems
{
    /// <summary>
    /// The puffs of the smoke-screen paddle power that drift up along the victim's paddle. The
    /// power lays them in pairs in front of the paddle, so large, slow puffs that live about as
    /// long as the power (10 seconds) cloud that side of the field. SmokeScreenDown, Left and
    /// Right are the same smoke drifting the other ways.
    /// </summary>
    public class SmokeScreenUp : ParticleSystem
    {
        public SmokeScreenUp(GameScreen screen, int howManyEffects)
            : base(screen, howManyEffects)
        {
        }

        protected override void InitializeConstants()
        {
            textureFilename = "Particles\\smoke";

            minInitialSpeed = 4;
            maxInitialSpeed = 10;

            minAcceleration = 0.0f;
            maxAcceleration = 0.0f;

            minLifetime = 8.0f;
            maxLifetime = 10.0f;

            // 80 to 112 pixels across, so neighbouring puffs a step apart overlap.
            minScale = 2.5f;
            maxScale = 3.5f;

            minNumParticles = 4;
            maxNumParticles = 6;

            minRotationSpeed = -MathHelper.PiOver4 / 2.0f;
            maxRotationSpeed = MathHelper.PiOver4 / 2.0f;

            spriteBlendMode = BlendState.NonPremultiplied;
        }

        protected override Vector2 PickRandomDirection()
        {
            return Direction(90.0f);
        }

        /// <summary>
        /// A unit vector within 15 degrees of the given angle; Y is negated so positive angles
        /// turn upward on screen.
        /// </summary>
        protected static Vector2 Direction(float degrees)
        {
            float angle = MathHelper.ToRadians(degrees + RandomBetween(-15.0f, 15.0f));
            return new Vector2((float)Math.Cos(angle), -(float)Math.Sin(angle));
        }
    }
}
