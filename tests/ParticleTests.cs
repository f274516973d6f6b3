using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Pongout.Objects;
using Pongout.ParticleSystems;
using Pongout.Screens;
using Pongout.World;
using PongoutData;
using Xunit;

namespace Pongout.Tests
{
    /// <summary>
    /// The particle effects of a match, and the pool they are drawn from.
    /// </summary>
    public class ParticleTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static int Live(ParticleSystem system)
        {
            return ((Particle[])typeof(ParticleSystem).GetField("particles", Private).GetValue(system)).Count(p => p.Active);
        }

        /// <summary>Live particles of one of the systems of the match on top.</summary>
        internal static int Live(string system)
        {
            return Live((ParticleSystem)typeof(GameplayScreen).GetField(system, Private).GetValue(GameThread.Top));
        }

        [Fact]
        public void BrickBreaksBallTrailsAndLifeBarHitsShowTheirParticles()
        {
            GameThread.Run(game =>
            {
                GameWorld world = MatchRulesTests.StartMatch(Game_Mode.LifeBaddle, "Outpost", 4);
                Assert.Equal(0, Live("brickParticles") + Live("ballParticles") + Live("lifeHitSystem"));

                // One's ball breaks the one-hit blue square at (224, 256) and trails on the way.
                Player one = world.getPlayer(PlayerIndex.One);
                Ball ball = MatchRulesTests.Serve(one.Paddle, new Vector2(150, 264), new Vector2(300, 0));
                Assert.True(MatchRulesTests.RunUntil(() => ball.PhysicalInfo.Velocity.X < 0, 30));
                Assert.True(Live("brickParticles") >= 8);
                Assert.True(Live("ballParticles") >= 2);

                // Three's ball hits Two's life bar from behind.
                LifeBar bar = world.OtherObjects.OfType<LifeBar>().Single(b => b.Owner.myPlayer == PlayerIndex.Two);
                MatchRulesTests.Serve(world.getPlayer(PlayerIndex.Three).Paddle, new Vector2(566, bar.poly.CenterPoint.Y - 8), new Vector2(-300, 0));
                Assert.True(MatchRulesTests.RunUntil(() => bar.Owner.Lives == 2, 10));
                Assert.True(Live("lifeHitSystem") >= 6);
            });
        }

        [Fact]
        public void ThePoolGivesParticlesUpToItsSizeAndTakesThemBackWhenTheirLifetimeEnds()
        {
            // Two effects of at most 14 stars each.
            BrickKillSystem system = new BrickKillSystem(new BackgroundScreen(), 2);
            system.Initialize();
            for (int i = 0; i < 5; i++)
                system.AddParticles(Vector2.Zero);
            Assert.Equal(28, Live(system));

            // Stars live 0.5 to 1 s: after 1.1 s all are back in the pool and can be given again.
            for (int i = 0; i < 11; i++)
                system.Update(new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(0.1)));
            Assert.Equal(0, Live(system));
            system.AddParticles(Vector2.Zero);
            Assert.InRange(Live(system), 8, 14);
        }
    }
}
