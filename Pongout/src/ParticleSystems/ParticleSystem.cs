using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Pongout.StateManager;

namespace Pongout.ParticleSystems
{
    /// <summary>
    /// A pool of particles drawn from one texture. Each subclass sets its texture, counts and
    /// ranges in InitializeConstants; AddParticles starts one effect at a point in screen space.
    /// The owning screen calls Initialize, LoadContent, Update and Draw itself.
    /// </summary>
    public abstract class ParticleSystem
    {
        #region Fields

        // One generator shared by every system.
        private static Random random = new Random();

        private GameScreen screen;
        private int howManyEffects;

        private Particle[] particles;
        private Queue<Particle> freeParticles;

        private Texture2D texture;
        private Vector2 origin;

        // A batch of its own, since the screen's batch is already begun when Draw is called.
        private SpriteBatch spriteBatch;

        #endregion

        #region Constants set by the subclasses

        protected string textureFilename;

        protected int minNumParticles;
        protected int maxNumParticles;

        protected float minInitialSpeed;
        protected float maxInitialSpeed;

        // Applied along the particle's direction; negative values slow it down.
        protected float minAcceleration;
        protected float maxAcceleration;

        // In seconds.
        protected float minLifetime;
        protected float maxLifetime;

        // Multiples of the texture's size.
        protected float minScale;
        protected float maxScale;

        // In radians per second.
        protected float minRotationSpeed;
        protected float maxRotationSpeed;

        protected BlendState spriteBlendMode;

        #endregion

        #region Initialization

        /// <summary>
        /// Keeps the screen and the size of the pool; nothing is made until Initialize.
        /// </summary>
        /// <param name="screen">The screen whose content and graphics device are used</param>
        /// <param name="howManyEffects">How many effects may be on screen at once</param>
        protected ParticleSystem(GameScreen screen, int howManyEffects)
        {
            this.screen = screen;
            this.howManyEffects = howManyEffects;
        }

        /// <summary>
        /// Reads the subclass's constants and fills the pool with enough particles for
        /// howManyEffects effects of the largest size.
        /// </summary>
        public void Initialize()
        {
            InitializeConstants();

            particles = new Particle[howManyEffects * maxNumParticles];
            freeParticles = new Queue<Particle>(particles.Length);
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i] = new Particle();
                freeParticles.Enqueue(particles[i]);
            }
        }

        protected abstract void InitializeConstants();

        /// <summary>
        /// Loads the texture from the game's shared ContentManager; the screen's ScreenManager is
        /// set by now.
        /// </summary>
        public void LoadContent()
        {
            texture = screen.ScreenManager.Game.Content.Load<Texture2D>(textureFilename);
            origin = new Vector2(texture.Width, texture.Height) / 2;
            spriteBatch = new SpriteBatch(screen.ScreenManager.GraphicsDevice);
        }

        #endregion

        #region Adding particles

        /// <summary>
        /// Starts one effect of white particles at where.
        /// </summary>
        public void AddParticles(Vector2 where)
        {
            AddParticles(where, Color.White);
        }

        /// <summary>
        /// Starts one effect of minNumParticles to maxNumParticles particles of the given colour
        /// at where; when the pool runs out the effect gets fewer.
        /// </summary>
        public void AddParticles(Vector2 where, Color color)
        {
            int numParticles = random.Next(minNumParticles, maxNumParticles + 1);
            for (int i = 0; i < numParticles && freeParticles.Count > 0; i++)
            {
                Particle p = freeParticles.Dequeue();
                p.Color = color;
                InitializeParticle(p, where);
            }
        }

        /// <summary>
        /// Starts a particle at where, moving and accelerating along PickRandomDirection, with a
        /// speed, lifetime, scale and rotation speed picked from the subclass's ranges.
        /// </summary>
        protected virtual void InitializeParticle(Particle p, Vector2 where)
        {
            Vector2 direction = PickRandomDirection();
            p.Initialize(where,
                direction * RandomBetween(minInitialSpeed, maxInitialSpeed),
                direction * RandomBetween(minAcceleration, maxAcceleration),
                RandomBetween(minLifetime, maxLifetime),
                RandomBetween(minScale, maxScale),
                RandomBetween(minRotationSpeed, maxRotationSpeed));
        }

        /// <summary>
        /// A unit vector in any direction.
        /// </summary>
        protected virtual Vector2 PickRandomDirection()
        {
            float angle = RandomBetween(0, MathHelper.TwoPi);
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }

        /// <summary>
        /// A random number in [min, max).
        /// </summary>
        protected static float RandomBetween(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Moves every live particle and returns those whose lifetime has ended to the pool.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            foreach (Particle p in particles)
            {
                if (p.Active)
                {
                    p.Update(dt);
                    if (!p.Active)
                    {
                        freeParticles.Enqueue(p);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the live particles centred on their positions, fading out over their lifetime.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, spriteBlendMode);
            foreach (Particle p in particles)
            {
                if (p.Active)
                {
                    float alpha = 1f - p.TimeSinceStart / p.Lifetime;
                    spriteBatch.Draw(texture, p.Position, null, new Color(p.Color, alpha), p.Rotation, origin,
                        new Vector2(p.ScaleX, p.ScaleY), SpriteEffects.None, 0f);
                }
            }
            spriteBatch.End();
        }

        #endregion
    }
}
