using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Pongout.StateManager;

namespace Pongout.ParticleSystems
{
    public class BrickKillSystem : ParticleSystem
    {
        public BrickKillSystem(GameScreen screen, int howManyEffects)
            : base(screen, howManyEffects)
        {
        }

        /// <summary>
        /// Settings for a breaking brick: each burst throws 8 to 14 stars out in every direction
        /// from the brick's centre, slowing as they go, for 0.5 to 1 second.
        /// </summary>
        protected override void InitializeConstants()
        {
            textureFilename = @"Particles\star";

            minInitialSpeed = 40;
            maxInitialSpeed = 100;

            // At most 40 per second less, so no star turns back before it dies.
            minAcceleration = -20;
            maxAcceleration = -40;

            minLifetime = 0.5f;
            maxLifetime = 1.0f;

            minScale = 0.2f;
            maxScale = 0.5f;

            minNumParticles = 8;
            maxNumParticles = 14;

            minRotationSpeed = -MathHelper.Pi;
            maxRotationSpeed = MathHelper.Pi;

            spriteBlendMode = BlendState.NonPremultiplied;
        }
    }
}
