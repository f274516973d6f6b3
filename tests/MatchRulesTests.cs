/*
 * Starts matches straight from the settings that the menus would write, serves balls by hand and
 * steps frames to check powers, baddle blocks, cannons, wormholes, the fading triangle, life bars
 * and tagging in the real world, then checks collision and shape results directly. StartMatch
 * writes into the shared Pongout.Instance.GameSettings and returns Pongout.Instance.GameWorld, so
 * every world read in a test follows that call, and a second call replaces the world. Serve takes
 * a ball out of every paddle's queue and sets it moving; RunUntil then steps frames until a
 * condition holds. The collision and shape tests at the end build AABB, PolyCircle and
 * RightTriangle objects without the game thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pongout.Input;
using Pongout.Objects;
using Pongout.Objects.Obstacles;
using Pongout.PaddlePowers;
using Pongout.Physics;
using Pongout.Screens;
using Pongout.World;
using PongoutData;
using Xunit;

namespace Pongout.Tests
{
    /// <summary>
    /// The rules of a local match, played in the real world: powers, baddle blocks, obstacles,
    /// life bars and tagging, then the collision results they rest on.
    /// </summary>
    public class MatchRulesTests
    {
        /// <summary>The n-th pad of these tests, and the player index it reads as.</summary>
        internal static VirtualPad Pad(int n, out PlayerIndex index)
        {
            index = (PlayerIndex)n;
            return VirtualPad.Of(index);
        }

        /// <summary>
        /// Seats humans in the first spots (spot i on controller index i unless a pad index is given
        /// for it), sets the settings the player select, game select, setup and map select screens
        /// set, and starts GameplayScreen as MapSelectScreen does, through Ready, Set, Go.
        /// </summary>
        internal static GameWorld StartMatch(Game_Mode mode, string level, int seats, params PlayerIndex[] padSeats)
        {
            // Indexes not claimed by a pad, in order; a human spot with no pad index of its own
            // takes the next one. With 4 seats and pads One and Two, spots 2 and 3 get Three and
            // Four; with 2 seats and pad Two alone, spot 0 gets Two and spot 1 gets One.
            List<PlayerIndex> free = Enumerable.Range(0, 4).Select(i => (PlayerIndex)i).Except(padSeats).ToList();
            // All four spots are made, and only the first `seats` are turned into humans; the
            // others keep what Spot(i) gives them.
            Spot[] spots = new Spot[4];
            for (int i = 0; i < 4; i++)
            {
                spots[i] = new Spot(i);
                if (i < seats)
                {
                    spots[i].choice = Player_Choice.Humman;
                    spots[i].control = new Controler(i < padSeats.Length ? padSeats[i] : free[i - padSeats.Length]);
                }
            }
            var settings = Pongout.Instance.GameSettings;
            settings.PlayerInfos = spots;
            settings.NumberOfPlayers = seats;
            // seats picks the mode by seats - 2, so any count outside 2 to 4 throws
            // IndexOutOfRangeException here.
            settings.PlayerMode = new[] { Game_Mode.TwoPlayer, Game_Mode.ThreePlayer, Game_Mode.FourPlayer }[seats - 2];
            settings.GameMode = mode;
            // A fixed 120 seconds and half ball speed and spin, the same for every rule test.
            settings.GameDurration = 120;
            settings.BallSpeedPercent = 0.5f;
            settings.BallSpinPercent = 0.5f;
            // Clearing the list first means exactly one map is played.
            settings.LevelFiles.Clear();
            settings.LevelFiles.Add(LevelManager.Instance.GetLevel(level));
            // Only the gameplay screen is shown, and a fixed 200 frames are run for the countdown;
            // this does not check _WaitingToStart.
            GameThread.Show(new GameplayScreen());
            GameThread.Frames(200);
            return Pongout.Instance.GameWorld;
        }

        /// <summary>Takes the first ball out of the paddle's net and sends it from pos.</summary>
        internal static Ball Serve(Paddle paddle, Vector2 pos, Vector2 velocity)
        {
            // The first entry of the paddle's queue is taken, so the paddle must hold at least one
            // ball.
            return Serve(paddle.BallQueue[0], pos, velocity);
        }

        /// <summary>Sends the ball from pos, out of any net it is in.</summary>
        internal static Ball Serve(Ball ball, Vector2 pos, Vector2 velocity)
        {
            // Every paddle is cleared, since the ball may sit in a queue other than its owner's.
            foreach (Paddle paddle in Pongout.Instance.GameWorld.Paddles)
                paddle.removeBall(ball);
            // Collideable and not Still make physics move the ball again and let it hit things.
            ball.PhysicalInfo.Collideable = true;
            ball.PhysicalInfo.Still = false;
            // The ball is placed first, then given its velocity.
            ball.moveTo(pos);
            ball.PhysicalInfo.Velocity = velocity;
            return ball;
        }

        /// <summary>Runs frames until the condition holds; false if it never did.</summary>
        internal static bool RunUntil(Func<bool> done, int maxFrames)
        {
            // The condition is checked before each frame, and once more after the last one, so a
            // condition met on the final frame still counts; maxFrames of 0 only checks it.
            for (int i = 0; i < maxFrames; i++)
            {
                if (done())
                    return true;
                GameThread.Frame(i % 10 == 0);
            }
            return done();
        }

        static Player PlayerOf(GameWorld world, PlayerIndex index)
        {
            return world.getPlayer(index);
        }

        [Theory]
        [InlineData(PADDLE_POWER_TYPE.BallSteal, 224, 232, 1)]
        [InlineData(PADDLE_POWER_TYPE.Reversal, 320, 232, -1)]
        [InlineData(PADDLE_POWER_TYPE.SlowMo, 224, 328, 1)]
        [InlineData(PADDLE_POWER_TYPE.SmokeScreen, 320, 328, -1)]
        public void APowerCaughtFromItsBlockIsFiredByThePadAtItsTarget(PADDLE_POWER_TYPE type, int x, int y, int dir)
        {
            GameThread.Run(game =>
            {
                PlayerIndex oneIndex, twoIndex;
                // Pads 0 and 1 give controller indexes One and Two to the first two spots.
                VirtualPad onePad = Pad(0, out oneIndex), twoPad = Pad(1, out twoIndex);
                // Four humans: One and Two read these pads, and the other two spots get Three and
                // Four, whose pads stay idle.
                GameWorld world = StartMatch(Game_Mode.LifeBaddle, "Outpost", 4, oneIndex, twoIndex);
                Player one = PlayerOf(world, PlayerIndex.One), two = PlayerOf(world, PlayerIndex.Two);

                // One's ball hits the block; the power falls to One's paddle and is stored.
                Serve(one.Paddle, new Vector2(x - dir * 70, y), new Vector2(dir * 300, 0));
                // At most 300 frames for the power to drop onto One's paddle and be stored.
                Assert.True(RunUntil(() => one.StoredPowers.Count > 0, 300));
                Assert.Equal(type, one.StoredPowers[one.ActivePaddlePowerIndex].Type);

                // B fires it at the player of slot Two.
                Ball twosBall = Serve(two.Paddle, new Vector2(450, 120), new Vector2(-300, 0));
                // Firing uses up the stored power and marks Two as its target.
                onePad.Press(Buttons.B);
                Assert.Empty(one.StoredPowers);
                Assert.True(two.PaddlePowerOnMe);
                switch (type)
                {
                    case PADDLE_POWER_TYPE.BallSteal:
                        Assert.Same(one, twosBall.Owner);
                        break;
                    case PADDLE_POWER_TYPE.Reversal:
                        // Two's stick up now drives the paddle down.
                        twoPad.LeftStick(new Vector2(0, 1));
                        // Without the power, stick up lowers Y; under Reversal, Y must grow over 5
                        // frames.
                        float before = two.Paddle.Y;
                        GameThread.Frames(5);
                        twoPad.LeftStick(Vector2.Zero);
                        Assert.True(two.Paddle.Y > before);
                        break;
                    case PADDLE_POWER_TYPE.SlowMo:
                        Vector2 from = twosBall.Position;
                        GameThread.Frame();
                        // The slowed ball's expected X step in one frame is -2.4 px, checked to
                        // one decimal.
                        Assert.Equal(-2.4f, (twosBall.Position - from).X, 1);
                        // A position update places it exactly all the same.
                        twosBall.moveTo(new Vector2(300, 300));
                        Assert.Equal(new Vector2(300, 300), twosBall.Position);
                        break;
                    case PADDLE_POWER_TYPE.SmokeScreen:
                        // After 30 frames both smoke particle sets must have live particles.
                        GameThread.Frames(30);
                        Assert.True(ParticleTests.Live("upSmokeScreen") > 0 && ParticleTests.Live("downSmokeScreen") > 0);
                        break;
                }
            });
        }

        [Fact]
        public void ShouldersCycleTheStoredPowersBothWays()
        {
            GameThread.Run(game =>
            {
                PlayerIndex oneIndex;
                VirtualPad pad = Pad(0, out oneIndex);
                GameWorld world = StartMatch(Game_Mode.PointBaddle, "Arrows", 2, oneIndex);
                Player one = PlayerOf(world, PlayerIndex.One);
                // Three stored powers, so the index runs from 0 to 2.
                one.addPaddlePower(new SlowMo(world, PADDLE_POWER_STATE.Stored));
                one.addPaddlePower(new Reversal(world, PADDLE_POWER_STATE.Stored));
                one.addPaddlePower(new BallSteal(world, PADDLE_POWER_STATE.Stored));
                List<int> seen = new List<int>();
                foreach (Buttons b in new[] { Buttons.RightShoulder, Buttons.RightShoulder, Buttons.RightShoulder, Buttons.LeftShoulder })
                {
                    pad.Press(b);
                    seen.Add(one.ActivePaddlePowerIndex);
                }
                // From index 0, three right presses give 1, 2 and then wrap to 0, and a left press
                // from 0 wraps back to 2.
                Assert.Equal(new[] { 1, 2, 0, 2 }, seen);
            });
        }

        [Theory]
        [InlineData("Hourglass", 264, 230, 0, -300, "speed up")]
        [InlineData("Hourglass", 296, 230, 0, -300, "ball grow")]
        [InlineData("Hourglass", 264, 320, 0, 300, "multiplier")]
        [InlineData("X-Out", 250, 330, 300, 0, "extra ball")]
        [InlineData("X-Out", 150, 232, 300, 0, "ball killer")]
        public void EachBaddleBlockActsOnTheBallThatHitsIt(string level, int x, int y, int vx, int vy, string block)
        {
            GameThread.Run(game =>
            {
                // Two seats and no pads, so neither paddle is driven by input.
                GameWorld world = StartMatch(Game_Mode.PointBaddle, level, 2);
                Player one = PlayerOf(world, PlayerIndex.One);
                Vector2 velocity = new Vector2(vx, vy);
                Ball ball = Serve(one.Paddle, new Vector2(x, y), velocity);
                // At most 60 frames for the block hit, which shows as any change of velocity.
                Assert.True(RunUntil(() => ball.PhysicalInfo.Velocity != velocity, 60));
                switch (block)
                {
                    case "speed up":
                        // A ball served at 300 px/s comes out at 360, which is 1.2 times as fast.
                        Assert.Equal(360f, ball.PhysicalInfo.Velocity.Length(), 1);
                        break;
                    case "ball grow":
                        // The ball's height of 16 grows by 1.2 to 19.2.
                        Assert.Equal(16 * 1.2f, ball.Height, 2);
                        break;
                    case "multiplier":
                        Assert.Equal(2, one.multiplier);
                        break;
                    case "extra ball":
                        // The extra ball is appended last in the world's list and belongs to the
                        // player whose ball hit the block.
                        Assert.Equal(3, world.Balls.Count);
                        Assert.Same(one, world.Balls.Last().Owner);
                        break;
                    case "ball killer":
                        // Put into a cannon: hidden and held until it is fired.
                        Assert.False(ball.Visible || ball.PhysicalInfo.Collideable);
                        Assert.Equal(Vector2.Zero, ball.PhysicalInfo.Velocity);
                        break;
                }
            });
        }

        [Theory]
        [InlineData("X-Out", 2, 470, 168, -300, 0, false)]
        [InlineData("Outpost", 4, 60, 136, 300, 0, false)]
        [InlineData("Outpost", 4, 60, 136, 300, 0, true)]
        public void CannonsAndWormholesTakeTheBallAndReleaseIt(string level, int seats, int x, int y, int vx, int vy, bool spotsTaken)
        {
            GameThread.Run(game =>
            {
                // Outpost is played as a four-seat Life match, X-Out as a two-seat Point match.
                GameWorld world = StartMatch(level == "Outpost" ? Game_Mode.LifeBaddle : Game_Mode.PointBaddle, level, seats);
                // Something stands on every spot around every wormhole: the ball still comes out.
                if (spotsTaken)
                    foreach (WormHole hole in world.OtherObjects.OfType<WormHole>().ToList())
                        for (int i = 0; i < 9; i++)
                            world.OtherObjects.Add(new ImageObject(game.Content.Load<Texture2D>("Squares\\brown"), hole.Position + new Vector2(i % 3 - 1, i / 3 - 1) * 32, 100)
                                { PhysicalInfo = { Collideable = false } });
                // A ball served to the left comes from Two and one served to the right from One.
                Player server = PlayerOf(world, vx < 0 ? PlayerIndex.Two : PlayerIndex.One);
                Ball ball = Serve(server.Paddle, new Vector2(x, y), new Vector2(vx, vy));
                // Taken in, the ball is hidden, held still and not collideable.
                Assert.True(RunUntil(() => !ball.Visible, 60));
                Assert.True(ball.PhysicalInfo.Still && !ball.PhysicalInfo.Collideable);
                Vector2 taken = ball.Position;
                // At most six seconds of frames for the release.
                Assert.True(RunUntil(() => ball.Visible, 6 * 60));
                // The release keeps the serve's speed of 300 but comes from a different place than
                // where the ball was taken.
                Assert.Equal(Math.Abs(vx), ball.PhysicalInfo.Velocity.Length(), 1);
                Assert.True(ball.PhysicalInfo.Collideable && !ball.PhysicalInfo.Still);
                Assert.NotEqual(taken, ball.Position);
            });
        }

        [Fact]
        public void TheFadingTriangleBouncesTheBallOnlyWhileOpaque()
        {
            GameThread.Run(game =>
            {
                GameWorld world = StartMatch(Game_Mode.PointBaddle, "4 Cross", 4);
                FadingTriangle triangle = world.OtherObjects.OfType<FadingTriangle>().Single();
                Player one = PlayerOf(world, PlayerIndex.One), two = PlayerOf(world, PlayerIndex.Two);
                Ball ball = Serve(one.Paddle, new Vector2(200, 276), new Vector2(300, 0));
                // While the triangle is opaque, One's ball sent right comes back moving left
                // within 30 frames.
                Assert.True(RunUntil(() => ball.PhysicalInfo.Velocity.X < 0, 30));

                // At most 120 frames for the triangle to fade to not collideable.
                Assert.True(RunUntil(() => !triangle.PhysicalInfo.Collideable, 120));
                ball = Serve(two.Paddle, new Vector2(320, 276), new Vector2(-300, 0));
                GameThread.Frames(20);
                // 20 frames on, Two's ball keeps its velocity and lies left of the triangle, so it
                // went through.
                Assert.Equal(new Vector2(-300, 0), ball.PhysicalInfo.Velocity);
                Assert.True(ball.X < triangle.X);
            });
        }

        [Fact]
        public void ALifeBarHitCostsALifeAndTheLastLifeKnocksThePlayerOut()
        {
            GameThread.Run(game =>
            {
                GameWorld world = StartMatch(Game_Mode.LifeBaddle, "Outpost", 4);
                Player two = PlayerOf(world, PlayerIndex.Two);
                LifeBar bar = world.OtherObjects.OfType<LifeBar>().Single(b => b.Owner == two);
                // Set inside the condition below, so each pass serves the ball that was found, and
                // the last one is read after the loop.
                Ball ball = null;
                for (int lives = 2; lives >= 0; lives--)
                {
                    // Another player's ball comes at the bar from behind Two's paddle, while the
                    // bar slides up, then down, then up. Meanwhile the balls that the idle paddles
                    // fire on their own are stopped, so that none of them takes a life.
                    Assert.True(RunUntil(() =>
                    {
                        foreach (Ball loose in world.Balls.Where(b => !b.PhysicalInfo.Still))
                        {
                            loose.PhysicalInfo.Still = true;
                            loose.PhysicalInfo.Collideable = false;
                        }
                        // (Velocity.Y < 0) == (lives != 1) asks for the bar to move up when the
                        // life about to be lost leaves 2 or 0, and down when it leaves 1.
                        return bar.State == LifeState.Active && (bar.PhysicalInfo.Velocity.Y < 0) == (lives != 1) &&
                            (ball = world.Balls.FirstOrDefault(b => b.Owner != two && b.Visible)) != null;
                    }, 10 * 60));
                    // x 566 and 8 px above the bar's centre, moving left, so the ball reaches the
                    // bar from behind Two's paddle.
                    Serve(ball, new Vector2(566, bar.poly.CenterPoint.Y - 8), new Vector2(-300, 0));
                    // Within 10 frames the hit costs a life, and the bar goes to Dying.
                    Assert.True(RunUntil(() => two.Lives == lives, 10));
                    Assert.Equal(LifeState.Dying, bar.State);
                }
                Assert.True(two.Dead);
                // After three lives lost, Two's score is expected to be -4.
                Assert.Equal(-4, two.score);
                // The knock-out goes to the owner of the ball that took the last life.
                Assert.Equal(1, ball.Owner.playersKOed);
                // The knocked-out paddle slides off and leaves the world.
                Assert.True(RunUntil(() => !world.Paddles.Contains(two.Paddle), 8 * 60));
            });
        }

        [Fact]
        public void WhenEveryPlayerIsKnockedOutTheLifeMatchStillPlaysToItsEnd()
        {
            GameThread.Run(game =>
            {
                GameWorld world = StartMatch(Game_Mode.LifeBaddle, "X-Out", 2);
                GameplayScreen match = Assert.IsType<GameplayScreen>(GameThread.Top);
                Player one = PlayerOf(world, PlayerIndex.One), two = PlayerOf(world, PlayerIndex.Two);
                // Both players are knocked out, each call naming the other player as its second
                // argument.
                match.killPlayer(one, two);
                match.killPlayer(two, one);
                // At most 30 seconds for the end screen.
                Assert.True(RunUntil(() => GameThread.Top is GameEndScreen, 30 * 60));
                Assert.Empty(world.Paddles);
                // Enter leads on from the end screen to the totals.
                GameThread.Press(Keys.Enter);
                Assert.IsType<TotalScoreScreen>(GameThread.Top);
            });
        }

        [Fact]
        public void ABallPassesItsOwnersLifeBarWhileTheOtherBallsKeepMoving()
        {
            GameThread.Run(game =>
            {
                GameWorld world = StartMatch(Game_Mode.LifeBaddle, "Outpost", 4);
                Player two = PlayerOf(world, PlayerIndex.Two);
                LifeBar bar = world.OtherObjects.OfType<LifeBar>().Single(b => b.Owner == two);
                // Two's ball goes at Two's bar above the paddle while One's ball crosses the arena.
                Assert.True(RunUntil(() => bar.State == LifeState.Active && bar.poly.CenterPoint.Y < 200, 10 * 60));
                float score = two.score;
                // Two's own ball is served at x 520, 8 px above the bar's centre, moving right at
                // the bar.
                Ball own = Serve(two.Paddle, new Vector2(520, bar.poly.CenterPoint.Y - 8), new Vector2(300, 0));
                Ball other = Serve(PlayerOf(world, PlayerIndex.One).Paddle, new Vector2(200, 100), new Vector2(0, 300));
                GameThread.Frames(30);
                // Passing its owner's bar only adds MY_BALL_PAST_ME to Two's score and leaves all
                // three lives.
                Assert.Equal(score + Player.MY_BALL_PAST_ME, two.score);
                Assert.Equal(3, two.Lives);
                // In the same 30 frames One's ball went down from y 100 to below 220, so other
                // balls kept moving.
                Assert.True(other.Y > 220);
            });
        }

        [Fact]
        public void InTagABallRecoloursAnotherPlayersBrickToItsOwner()
        {
            GameThread.Run(game =>
            {
                // Tag is behind the trial lock: choose it in Game Select as a paid game would.
                Guide.IsTrialMode = false;
                try
                {
                    // Two players are set before game select is shown.
                    Pongout.Instance.GameSettings.NumberOfPlayers = 2;
                    GameThread.Show(new BackgroundScreen(), new GameSelectScreen());
                    // Left and Enter take the Tag mode, as the assert below checks.
                    GameThread.Press(Keys.Left);
                    GameThread.Press(Keys.Enter);
                    Assert.IsType<GameSetupScreen>(GameThread.Top);
                    Assert.Equal(Game_Mode.TagBaddle, Pongout.Instance.GameSettings.GameMode);
                }
                finally
                {
                    Guide.IsTrialMode = true;
                }
                // The match uses the mode that game select wrote into the settings.
                GameWorld world = StartMatch(Pongout.Instance.GameSettings.GameMode, "Arrows", 2);
                Player one = PlayerOf(world, PlayerIndex.One), two = PlayerOf(world, PlayerIndex.Two);
                // The triangle at (352, 256) starts out owned by Two.
                Triangle redTriangle = world.OtherObjects.OfType<Triangle>().Single(t => t.Position == new Vector2(352, 256));
                Assert.Same(two, redTriangle.Owner);

                // One's ball moving left from x 420 hits that triangle and bounces back to the
                // right within 30 frames.
                Ball ball = Serve(one.Paddle, new Vector2(420, 262), new Vector2(-300, 0));
                Assert.True(RunUntil(() => ball.PhysicalInfo.Velocity.X > 0, 30));
                int blue;
                // LoadTexture gives the blue triangle's index in the string table, so the
                // recoloured image can be compared by reference.
                Level.StringTable.LoadTexture("Triangles\\TopLeft\\blue", out blue);
                Assert.Same(one, redTriangle.Owner);
                Assert.Same(Level.StringTable.GetTexture(blue), redTriangle.Image);
                Assert.Equal(2, redTriangle.HitsLeft);
                // A tag scores BRICK_HIT plus TAG_OTHER_BRICK for the ball's owner.
                Assert.Equal(Player.BRICK_HIT + Player.TAG_OTHER_BRICK, one.score);
            });
        }

        [Fact]
        public void ABallLeftInACannonDoesNotCountInTheNextMatch()
        {
            GameThread.Run(game =>
            {
                // The first match ends with a ball held in a cannon.
                GameWorld world = StartMatch(Game_Mode.PointBaddle, "X-Out", 2);
                Ball ball = Serve(PlayerOf(world, PlayerIndex.Two).Paddle, new Vector2(470, 168), new Vector2(-300, 0));
                Assert.True(RunUntil(() => !ball.Visible, 60));

                // In the next, a cannon holding one of two balls waits its time (at least a second).
                world = StartMatch(Game_Mode.PointBaddle, "X-Out", 2);
                ball = Serve(PlayerOf(world, PlayerIndex.Two).Paddle, new Vector2(470, 168), new Vector2(-300, 0));
                Assert.True(RunUntil(() => !ball.Visible, 60));
                // 55 frames is less than one second at 60 frames a second, so the ball must still
                // be hidden.
                GameThread.Frames(55);
                Assert.False(ball.Visible);
            });
        }

        [Theory]
        // Overlapping boxes: this one is pushed back out by the 2 px overlap.
        [InlineData(8, 0, 0, 0, true, false, 0f, -2f)]
        // Moving into a box 10 px away by 20 px: they touch halfway, pushed back along the normal.
        [InlineData(20, 0, 20, 0, false, true, 0.5f, -20f)]
        // Moving past it, or away from it: no hit.
        [InlineData(20, 0, 0, 20, false, false, float.PositiveInfinity, 0f)]
        [InlineData(20, 0, -20, 0, false, false, float.PositiveInfinity, 0f)]
        // Already touching it: not a meeting still to come.
        [InlineData(10, 0, 20, 0, false, false, float.PositiveInfinity, 0f)]
        public void PolygonsReportOverlapOrTheTimeTheyWillMeet(float otherX, float otherY, float moveX, float moveY,
            bool intersect, bool willIntersect, float time, float pushX)
        {
            // The moving shape is the 10 by 10 box at the origin; the other box sits at (otherX,
            // otherY), and only the X of the push is expected to be non-zero.
            CollisionResult r = new AABB(10, 10).testCollide(new AABB(10, 10, new Vector2(otherX, otherY)), new Vector2(moveX, moveY));
            Assert.Equal(intersect, r.Intersect);
            Assert.Equal(willIntersect, r.WillIntersect);
            // intersectionTime is a fraction of the move and stays infinite when no meeting is
            // coming.
            Assert.Equal(time, r.intersectionTime);
            Assert.Equal(pushX, r.MinimumTranslationVector.X, 3);
            Assert.Equal(0f, r.MinimumTranslationVector.Y, 3);
        }

        [Fact]
        public void PhysicsMovesToEachHitOfTheFrameInTurnAndAddsGravityOncePerFrame()
        {
            GameThread.Run(game =>
            {
                // The world comes from a real match, and the physics manager gets its own 10.
                PhysicsManager physics = new PhysicsManager(StartMatch(Game_Mode.PointBaddle, "Arrows", 2), 10);
                Texture2D box = new Texture2D(game.GraphicsDevice, 10, 10);
                // Two boxes moving 16 px a frame: one hits a wall at 6 px, the other one at 12 px.
                ImageObject[] boxes = new[] { new Vector2(0, 0), new Vector2(16, 0), new Vector2(0, 100), new Vector2(22, 100), new Vector2(0, 300) }
                    .Select(at => new ImageObject(box, at, 0) { PolyBounds = new AABB(10, 10, at) }).ToArray();
                boxes[0].PhysicalInfo.Velocity = boxes[2].PhysicalInfo.Velocity = new Vector2(1000, 0);
                boxes[1].PhysicalInfo.Still = boxes[3].PhysicalInfo.Still = true;
                boxes[4].PhysicalInfo.WorldEffected = false;
                WorldProperties props = new WorldProperties { Gravity = new Vector2(0, 10) };
                GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));
                // The same objects are added again before each of the two updates; on the second
                // one the first two boxes are already against their walls and stay there.
                for (int i = 0; i < 2; i++)
                {
                    physics.addImportantObject(boxes[0]);
                    physics.addImportantObject(boxes[2]);
                    physics.addImportantObject(boxes[4]);
                    physics.addBoringObject(boxes[1]);
                    physics.addBoringObject(boxes[3]);
                    physics.update(frame, props);
                }
                // Rounded to three decimals, the two boxes stop at x 6 and x 12.
                Assert.Equal(new[] { 6f, 12f }, new[] { boxes[0].X, boxes[2].X }.Select(x => (float)Math.Round(x, 3)));
                // Gravity (0, 10) is added once per update, so two updates give (0, 20) regardless
                // of the 16 ms frame time.
                Assert.Equal(new Vector2(0, 20), boxes[4].PhysicalInfo.Velocity);
            });
        }

        [Fact]
        public void ShapesRebuiltForANewSizeStayWhereTheyAre()
        {
            PolyCircle circle = new PolyCircle(new Vector2(10, 20), 5);
            // After the new radius the centre stays at (10, 20).
            circle.Radius = 8;
            Assert.Equal(10f, circle.CenterPoint.X, 3);
            Assert.Equal(20f, circle.CenterPoint.Y, 3);
            // A third argument places the circle, so its Center is (30, 40).
            Assert.Equal(new Vector2(30, 40), new PolyCircle(Vector2.Zero, 5, new Vector2(30, 40)).Center);
            RightTriangle triangle = new RightTriangle(10, 10, HYP_FACING.TopLeft, new Vector2(50, 60));
            triangle.Width = 20;
            // The width of 20 grows only to the right: minX and minY stay at 50 and 60, and maxX
            // becomes 50 + 20 = 70.
            Assert.Equal((50f, 60f, 70f), (triangle.minX(), triangle.minY(), triangle.maxX()));
        }

        [Fact]
        public void ABallMeetsACircleAtTheTimeItsEdgeReachesIt()
        {
            // A ball of radius 8 at x 0 moving 40 towards a circle of radius 16 at x 50 touches it
            // after 26 of the 40 (the ten-sided shapes are a little flat at the sides).
            CollisionResult r = new PolyCircle(Vector2.Zero, 8).testCollide(new PolyCircle(new Vector2(50, 0), 16), new Vector2(40, 0));
            Assert.True(r.WillIntersect);
            // intersectionTime is a fraction of the move, so times 40 it is the distance covered:
            // the centres are 50 apart, the radii add up to 24, and that leaves 26.
            Assert.InRange(r.intersectionTime * 40, 26f, 27f);
            // The push is negative in X, back away from the circle.
            Assert.True(r.MinimumTranslationVector.X < 0);
        }
    }
}
