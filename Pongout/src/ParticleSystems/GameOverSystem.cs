/*
 * Particle system for the game-over screen that emits slow, long-lived smoke puffs drifting left.
 * It only tunes the base ParticleSystem. The constants set speed, lifetime, scale, count and spin.
 * The direction picker aims near 180 degrees, and each particle gets an extra leftward
 * acceleration.
 */
using System;
using Pongout.StateManager;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Pongout.ParticleSystems
{
    public class GameOverSystem : ParticleSystem
    {
        Random rnd;

        public GameOverSystem(GameScreen screen, int howManyEffects)
            : base(screen, howManyEffects)
        {
            rnd = new Random();
        }

        protected override void InitializeConstants()
        {
            textureFilename = "Particles\\smoke";
            minInitialSpeed = 5;
            maxInitialSpeed = 10;
            minAcceleration = 0.0f;
            maxAcceleration = 0.0f;
            minLifetime = 7.0f;
            maxLifetime = 10.0f;
            minScale = 0.4f;
            maxScale = 0.8f;
            minNumParticles = 5;
            maxNumParticles = 7;
            // Spin speed ranges from -pi/8 to pi/8, which is half of PiOver4 each way.
            minRotationSpeed = -MathHelper.PiOver4 / 2.0f;
            maxRotationSpeed = MathHelper.PiOver4 / 2.0f;
            spriteBlendMode = BlendState.NonPremultiplied;
        }

        protected override Vector2 PickRandomDirection()
        {
            // The angle is drawn uniformly from 175 to 185 degrees. For example, a random 0.5
            // gives 180 degrees, where cos is -1 and sin is 0, so the direction is (-1, 0),
            // straight left. The sine is negated so that positive angles point up in screen
            // coordinates, where Y grows downward.
            float angle = MathHelper.ToRadians(MathHelper.Lerp(175.0f, 185.0f,
                (float)rnd.NextDouble()));
            Vector2 dir = Vector2.Zero;
            dir.X = (float)Math.Cos(angle);
            dir.Y = -(float)Math.Sin(angle);
            return dir;
        }

        protected override void InitializeParticle(Particle p, Vector2 where)
        {
            base.InitializeParticle(p, where);
            // Lerp runs from -0.5 at 0 to -1.0 at 1, so every particle gains 0.5 to 1.0 of
            // leftward acceleration on top of whatever the base initialization set.
            p.Acceleration.X += MathHelper.Lerp(-0.5f, -1.0f, (float)rnd.NextDouble());
        }
    }
}
