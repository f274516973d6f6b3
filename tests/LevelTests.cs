/*
 * Tests the content's levels on the one shared game, through GameThread.Run. Each test sets
 * GameSettings, shows screens with GameThread.Show, and reads the resulting screen or world, using
 * reflection for private state. A finally block then restores the settings and shows the main menu
 * again, so the next test starts from the menu. The first test checks the map lists the map select
 * screen offers, the second matches every level entry to the object Load built at its grid cell,
 * and the third hits recolourable bricks and paddle power blocks in Tag levels with player two's
 * ball.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Pongout.BaddleBlocks;
using Pongout.Objects;
using Pongout.Objects.Obstacles;
using Pongout.PaddlePowers;
using Pongout.Physics;
using Pongout.Screens;
using Pongout.Util;
using Pongout.World;
using PongoutData;
using Xunit;

namespace Pongout.Tests
{
    /// <summary>
    /// The levels of the content, read through the game's LevelManager and built by Level.Load in a
    /// GameplayScreen as the map select screen starts it.
    /// </summary>
    public class LevelTests
    {
        /// <summary>
        /// Maps each brick shape to the class Load is expected to build. An entry whose shape is
        /// not listed throws KeyNotFoundException at the lookup, which fails the test.
        /// </summary>
        static readonly Dictionary<BrickType, Type> Shapes = new Dictionary<BrickType, Type>
        {
            { BrickType.Square, typeof(Square) }, { BrickType.Circle, typeof(Circle) }, { BrickType.Triangle, typeof(Triangle) }
        };
        static readonly Dictionary<ObstacleType, Type> Obstacles = new Dictionary<ObstacleType, Type>
        {
            { ObstacleType.Cannon, typeof(Cannon) }, { ObstacleType.FadingTriangle, typeof(FadingTriangle) }, { ObstacleType.WormHole, typeof(WormHole) }
        };
        /// <summary>
        /// PowerupType.None maps to null so that it equals brick.BaddleBlock?.GetType() for a brick
        /// with no baddle block.
        /// </summary>
        static readonly Dictionary<PowerupType, Type> Baddles = new Dictionary<PowerupType, Type>
        {
            { PowerupType.None, null }, { PowerupType.Speedup, typeof(SpeedUpBlock) }, { PowerupType.SizeDouble, typeof(BallGrowBlock) },
            { PowerupType.AddBall, typeof(ExtraBallBlock) }, { PowerupType.PointBonus, typeof(MultiplierBlock) }, { PowerupType.BallKill, typeof(BallKillerBlock) }
        };

        [Fact]
        public void EveryModeAndPlayerCountTheMenusOfferListsMapsThatLoadUnderTheirNames()
        {
            GameThread.Run(game =>
            {
                // By player count alone, each level whose modes allow it.
                Assert.Equal(new[] { "Arrows", "X-Out", "Hourglass" }, LevelManager.Instance.LevelNames(Game_Mode.TwoPlayer));
                GameSettings saved = game.GameSettings;
                try
                {
                    // Guide.IsTrialMode is static state, so the finally block below sets it back
                    // to true whether or not an assertion fails.
                    foreach (bool trial in new[] { false, true })
                    {
                        Guide.IsTrialMode = trial;
                        foreach (Game_Mode players in new[] { Game_Mode.OnePlayer, Game_Mode.TwoPlayer, Game_Mode.ThreePlayer, Game_Mode.FourPlayer })
                        {
                            // Each combination not skipped below must list at least one map. For
                            // example, OnePlayer with TagBaddle is always skipped, and in the
                            // trial ThreePlayer with PointBaddle is also skipped.
                            foreach (Game_Mode mode in new[] { Game_Mode.PointBaddle, Game_Mode.TagBaddle, Game_Mode.LifeBaddle })
                            {
                                // Tag and Life need two players; the trial has no Tag and lists maps for two and four players only.
                                if ((players == Game_Mode.OnePlayer && mode != Game_Mode.PointBaddle) ||
                                    (trial && (mode == Game_Mode.TagBaddle || players == Game_Mode.OnePlayer || players == Game_Mode.ThreePlayer)))
                                    continue;
                                game.GameSettings = new GameSettings { PlayerMode = players, GameMode = mode };
                                // Show clears the screen stack and runs two frames, so the map
                                // select screen has been added and updated before its list is
                                // read.
                                GameThread.Show(new BackgroundScreen(), new MapSelectScreen());
                                // Reads the private field mapScroll by name; renaming that field
                                // makes GetField return null and the test throws.
                                ScrollPanel maps = (ScrollPanel)typeof(MapSelectScreen)
                                    .GetField("mapScroll", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameThread.Top);
                                Assert.True(maps.List.Count > 0, players + " " + mode + (trial ? " (trial)" : ""));
                                foreach (string name in maps.List)
                                {
                                    // A network game sends the level by its index in the manifest.
                                    Level level = LevelManager.Instance.GetLevel(name);
                                    // Round-trips name to Level to manifest index to Level to
                                    // name, the path a network game takes when it sends a level.
                                    Assert.Equal(name, LevelManager.Instance.GetLevel(LevelManager.Instance.LevelIndex(level)).Name);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    Guide.IsTrialMode = true;
                    game.GameSettings = saved;
                    GameThread.Show(new BackgroundScreen(), new MainMenuScreen());
                }
            });
        }

        [Fact]
        public void LevelLoadBuildsEachEntrysBrickBlockOrObstacleAndTheLevelsHoldEveryKind()
        {
            GameThread.Run(game =>
            {
                HashSet<object> seen = new HashSet<object>();
                GameSettings saved = game.GameSettings;
                try
                {
                    foreach (string name in LevelManager.Instance.ContentFile.LevelNames)
                    {
                        GameWorld world = Play(game, name, Game_Mode.PointBaddle);
                        // LevelFiles[0] is the level that Play put into the settings.
                        foreach (var e in game.GameSettings.LevelFiles[0].Entries)
                        {
                            // Converts grid cells to pixels: cell (2,3) gives (128,160). Single
                            // fails if no object, or more than one, lies on that point.
                            BaseObject o = world.OtherObjects.Single(x => x.Position == new Vector2(64 + 32 * e.GridPosition.X, 64 + 32 * e.GridPosition.Y));
                            if (e.PaddlePower != PADDLE_POWER_TYPE.None)
                            {
                                PaddlePowerBlock block = Assert.IsType<PaddlePowerBlock>(o);
                                // Comparing tuples checks all four values in one assertion, and a
                                // failure prints both tuples.
                                Assert.Equal((e.BrickType, e.PaddlePower, e.HP, e.Invulnerable),
                                             (block.Type, block.PaddlePower.Type, block.HitsLeft, block.Invunerable));
                                seen.Add(e.PaddlePower);
                            }
                            else if (e.ObstacleType != ObstacleType.None)
                            {
                                Assert.Equal(Obstacles[e.ObstacleType], o.GetType());
                                seen.Add(e.ObstacleType);
                            }
                            else
                            {
                                Brick brick = Assert.IsAssignableFrom<Brick>(o);
                                Assert.Equal(Shapes[e.BrickType], o.GetType());
                                // Objects that are not triangles give HYP_FACING.None, so such
                                // entries must have no facing either.
                                Assert.Equal((e.BrickType, e.TriangleFacing, e.PowerupType, Baddles[e.PowerupType], e.HP, e.Invulnerable),
                                             (brick.Type, (brick as Triangle)?.HypFacing ?? HYP_FACING.None, brick.ptype,
                                              brick.BaddleBlock?.GetType(), brick.HitsLeft, brick.Invunerable));
                                // Same holds only if the content manager returns its cached
                                // texture for the asset path the entry names.
                                Assert.Same(game.Content.Load<Texture2D>(e.LocalPath), brick.Image);
                                seen.UnionWith(new object[] { e.BrickType, e.TriangleFacing, e.PowerupType, e.Invulnerable });
                                // Only bricks with no power-up record their colour: "Squares\\red"
                                // gives "red".
                                if (e.PowerupType == PowerupType.None)
                                    seen.Add(e.LocalPath.Substring(e.LocalPath.LastIndexOf('\\') + 1));
                            }
                        }
                    }
                }
                finally
                {
                    game.GameSettings = saved;
                    GameThread.Show(new BackgroundScreen(), new MainMenuScreen());
                }
                // Every shape, facing, colour, power-up, obstacle and paddle power, and an invulnerable brick.
                HashSet<object> kinds = new HashSet<object>(new object[] { true, "blue", "red", "yellow", "green", "brown" });
                // Every nonzero member of each enum must appear. The zero member, and false or
                // None values added to seen, are never required.
                foreach (Type t in new[] { typeof(BrickType), typeof(HYP_FACING), typeof(PowerupType), typeof(ObstacleType), typeof(PADDLE_POWER_TYPE) })
                    kinds.UnionWith(Enum.GetValues(t).Cast<object>().Where(v => Convert.ToInt32(v) != 0));
                // Except leaves the kinds never seen, so an empty result means every kind appears
                // in at least one level.
                Assert.Empty(kinds.Except(seen));

                // A texture that is neither content nor a file is an error, and no entry.
                Assert.ThrowsAny<Exception>(() => Level.StringTable.LoadTexture("Squares\\purple", out int purple));
                // The failed load must leave no entry behind, so the lookup gives -1.
                Assert.Equal(-1, Level.StringTable.GetID("Squares\\purple"));
            });
        }

        [Fact]
        public void InTagABallRecoloursEachShapeAsItsOwnBrickAndEachPaddlePowerBlockSendsItsPower()
        {
            GameThread.Run(game =>
            {
                HashSet<object> done = new HashSet<object>();
                GameSettings saved = game.GameSettings;
                try
                {
                    // Only the levels listed for four players in Tag are played.
                    foreach (string name in LevelManager.Instance.LevelNames(Game_Mode.FourPlayer, Game_Mode.TagBaddle))
                    {
                        GameWorld world = Play(game, name, Game_Mode.TagBaddle);
                        // Single fails unless exactly one ball belongs to player two.
                        Ball ball = world.Balls.Single(b => b.Owner.myPlayer == PlayerIndex.Two);
                        // ToList copies the list first, because a hit can add a falling
                        // PaddlePower to OtherObjects.
                        foreach (BaseObject o in world.OtherObjects.ToList())
                        {
                            Brick brick = o as Brick;
                            PaddlePowerBlock block = o as PaddlePowerBlock;
                            // Skips anything that is neither a block nor a brick, and bricks that
                            // hold a baddle block, are invulnerable or are already owned by the
                            // ball's owner.
                            if (block == null && (brick == null || brick.BaddleBlock != null || brick.Invunerable || brick.Owner == ball.Owner))
                                continue;
                            // Counts the powers before the hit, so Skip(powers) below finds only
                            // the one the hit adds, provided it is appended at the end.
                            int powers = world.OtherObjects.OfType<PaddlePower>().Count();

                            // Puts the ball 8 px right of and 20 px above the object, so a
                            // downward move of (0,40) must cross it.
                            ball.moveTo(o.Position + new Vector2(8, -20));
                            CollisionResult hit = ball.PolyBounds.testCollide(o.PolyBounds, new Vector2(0, 40));
                            Assert.True(hit.WillIntersect);
                            // The collision result is given the ball and the object before
                            // handleCollision acts on it.
                            hit.Object1 = ball;
                            hit.Object2 = o;
                            world.physics.handleCollision(new GameTime(), hit);

                            if (block != null)
                            {
                                PaddlePower power = world.OtherObjects.OfType<PaddlePower>().Skip(powers).Single();
                                Assert.Equal((block.PaddlePower.Type, PADDLE_POWER_STATE.Falling), (power.Type, power.State));
                                done.Add(power.Type);
                            }
                            else
                            {
                                // Builds the red texture path the test expects for player two: a
                                // triangle facing TopLeft gives "Triangles\\TopLeft\\red".
                                string path = o is Square ? "Squares\\red" : o is Circle ? "Circles\\red" : "Triangles\\" + ((Triangle)o).HypFacing + "\\red";
                                Assert.Same(ball.Owner, brick.Owner);
                                Assert.Same(game.Content.Load<Texture2D>(path), brick.Image);
                                done.Add(path);
                            }
                        }
                    }
                }
                finally
                {
                    game.GameSettings = saved;
                    GameThread.Show(new BackgroundScreen(), new MainMenuScreen());
                }
                // Set equality requires exactly these ten: each of the six red textures and each
                // of the four paddle powers, and nothing else.
                Assert.Equal(new HashSet<object>(new object[] { "Squares\\red", "Circles\\red", "Triangles\\TopLeft\\red", "Triangles\\TopRight\\red",
                    "Triangles\\BottomLeft\\red", "Triangles\\BottomRight\\red", PADDLE_POWER_TYPE.BallSteal, PADDLE_POWER_TYPE.SmokeScreen,
                    PADDLE_POWER_TYPE.SlowMo, PADDLE_POWER_TYPE.Reversal }), done);
            });
        }

        /// <summary>Starts a match of the level with an Easy AI in each seat, and gives its world.</summary>
        static GameWorld Play(Pongout game, string level, Game_Mode mode)
        {
            // Fills all four seats with Easy AI spots 0 to 3 and plays a single level.
            game.GameSettings = new GameSettings
            {
                GameMode = mode,
                PlayerInfos = Enumerable.Range(0, 4).Select(i => new Spot(i) { choice = Player_Choice.EasyAI }).ToArray(),
                LevelFiles = new List<Level> { LevelManager.Instance.GetLevel(level) }
            };
            // After the two frames Show runs, game.GameWorld is the world the gameplay screen
            // built.
            GameThread.Show(new BackgroundScreen(), new GameplayScreen());
            return game.GameWorld;
        }
    }
}
