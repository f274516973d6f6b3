/*
 * Particle settings for the ball trail. Each burst emits 2 to 5 star particles with low starting
 * speed (5 to 10) and negative acceleration. Particles live 0.2 to 0.4 seconds, scale 0.2 to 0.45,
 * and rotate at speeds between -π/4 and π/4. They are drawn with non-premultiplied alpha blending.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Pongout.StateManager;

namespace Pongout.ParticleSystems
{
    public class BallTrailSystem : ParticleSystem
    {
        public BallTrailSystem(GameScreen screen, int howManyEffects)
            : base(screen, howManyEffects)
        {
        }

        protected override void InitializeConstants()
        {
            textureFilename = @"Particles\star";

            minInitialSpeed = 5;
            maxInitialSpeed = 10;

            minAcceleration = -2;
            maxAcceleration = -5;

            minLifetime = 0.2f;
            maxLifetime = 0.4f;

            minScale = 0.2f;
            maxScale = 0.45f;

            minNumParticles = 2;
            maxNumParticles = 5;

            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            spriteBlendMode = BlendState.NonPremultiplied;
        }
    }

}
