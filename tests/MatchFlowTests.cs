/*
 * Drives the game through GameThread with keyboard presses and a virtual pad, and reads the
 * private state of screens and game objects by reflection to check a local match from the main
 * menu to the totals, then the scoring and placing rules. The helpers build on one another:
 * SeatPlayers ends on game select, ShortestTimeAndNext leaves setup for map select, and
 * StartPointMatch chains both with a map pick before waiting through LoadMatch and Started. Each
 * test runs inside GameThread.Run and relies on that order of screens and on the menu's focus
 * after each press. Fields are read by name through Get, so a renamed private field makes a test
 * throw MissingFieldException rather than pass quietly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pongout.AI;
using Pongout.Objects;
using Pongout.Screens;
using Pongout.StateManager;
using Pongout.Util;
using Pongout.World;
using PongoutData;
using Xunit;

namespace Pongout.Tests
{
    /// <summary>
    /// A local match as a user plays it from the main menu: player select, game select, setup, map
    /// select, the match (AI seats, a human on a pad), pause, the end and total-score screens; then
    /// the rules they rest on.
    /// </summary>
    public class MatchFlowTests
    {
        /// <summary>
        /// The controller index the human pad reads as; SeatPlayers seats the human with this pad's
        /// Start, and the seating test checks that seat 0's control reports the same index.
        /// </summary>
        const PlayerIndex padIndex = PlayerIndex.One;

        static VirtualPad Pad
        {
            get { return VirtualPad.Of(padIndex); }
        }

        /// <summary>A private field of the game's object (or of its base classes).</summary>
        static T Get<T>(object o, string field)
        {
            // Walks from the runtime type up through each base type because Type.GetField does not
            // return private fields declared on a base class when asked on the derived type.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                // Public is included too, so the helper also reaches public fields by name.
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                    return (T)f.GetValue(o);
            }
            // No type in the chain declares the field, so the test errors here instead of reading
            // a default value.
            throw new MissingFieldException(field);
        }

        static void Press(params Keys[] keys)
        {
            // Keys go in argument order, one GameThread.Press each, so a call such as
            // Press(Keys.Down, Keys.Down, Keys.Enter) reads as a walk through the menu.
            foreach (Keys key in keys)
                GameThread.Press(key);
        }

        /// <summary>The names of the images a menu shows whose name contains the given text.</summary>
        static string[] Images(GameScreen screen, string part)
        {
            // Sorting on the bool Y > 360 puts false first, so panels in the upper part come
            // before the lower ones, each band left to right by X; the names are the textures'
            // asset names, filtered by substring.
            return Get<List<MenuComponent>>(screen, "menuComps").OfType<ImagePanel>()
                .OrderBy(p => Get<Vector2>(p, "position").Y > 360).ThenBy(p => Get<Vector2>(p, "position").X)
                .Select(p => Get<Texture2D>(p, "image").Name).Where(n => n.Contains(part)).ToArray();
        }

        /// <summary>
        /// Main menu, Play Now, then the seats in order: the pad's Start seats a human, an AI is
        /// added from its seat's button with a difficulty from the popup; then Next.
        /// </summary>
        static void SeatPlayers(params Player_Choice[] seats)
        {
            // The background goes under the main menu, and Enter takes the main menu's focused
            // first item.
            GameThread.Show(new BackgroundScreen(), new MainMenuScreen());
            Press(Keys.Enter);
            for (int seat = 0; seat < seats.Length; seat++)
            {
                // Humman is the enum member's own spelling.
                if (seats[seat] == Player_Choice.Humman)
                    Pad.Press(Buttons.Start);
                else
                {
                    // From an AI button, left, right, up and down lead to seats 1, 2, 3 and 4.
                    Press(new[] { Keys.Left, Keys.Right, Keys.Up, Keys.Down }[seat], Keys.Enter);
                    // The number of Down presses is the enum distance from EasyAI to the wanted
                    // choice: none for EasyAI, one for the next member, and so on, so the popup's
                    // list is taken to follow the enum's order.
                    for (Player_Choice c = Player_Choice.EasyAI; c < seats[seat]; c++)
                        Press(Keys.Down);
                    Press(Keys.Enter);
                }
            }
            // Two Downs move focus from the last seat to Next.
            Press(Keys.Down, Keys.Down, Keys.Enter);
        }

        /// <summary>On game setup: the Game Time slider down to its shortest, then Next.</summary>
        static void ShortestTimeAndNext()
        {
            // Three Ups move focus from Next to the Game Time slider.
            Press(Keys.Up, Keys.Up, Keys.Up);
            // Six Left presses with six frames after each bring the slider to its lowest; the
            // setup test checks that this gives a GameDurration of 60.
            for (int i = 0; i < 6; i++)
            {
                Press(Keys.Left);
                GameThread.Frames(6);
            }
            // Three Downs go back to Next.
            Press(Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
        }

        /// <summary>The match on top, once it has loaded (null if it never does).</summary>
        static GameplayScreen LoadMatch()
        {
            // Polls at most 30 times at 10 frames each, 300 frames in all, and stops as soon as
            // the match is on top.
            for (int i = 0; i < 30 && !(GameThread.Top is GameplayScreen); i++)
                GameThread.Frames(10);
            // The as-cast yields null when something else is still on top.
            return GameThread.Top as GameplayScreen;
        }

        /// <summary>Seats the players, Point, the shortest time, the first map the list offers, Play, and the countdown.</summary>
        static GameplayScreen StartPointMatch(params Player_Choice[] seats)
        {
            SeatPlayers(seats);
            // Enter on game select takes the focused mode, Point Baddle, the one the setup test
            // checks.
            Press(Keys.Enter);
            ShortestTimeAndNext();
            // Enter adds the highlighted map to the play list, two Rights move to Play, and Enter
            // starts the match.
            Press(Keys.Enter, Keys.Right, Keys.Right, Keys.Enter);
            // If the match never loads, the null goes on to Started, and the reflection read there
            // throws, so the test fails at this point.
            return Started(LoadMatch());
        }

        /// <summary>Frames until "Go!!" is over and play begins (stepped one by one, drawn every tenth).</summary>
        static GameplayScreen Started(GameplayScreen match)
        {
            // At most 600 frames, and fewer once _WaitingToStart turns false; drawing only on
            // every tenth frame keeps the wait short.
            for (int i = 0; i < 600 && Get<bool>(match, "_WaitingToStart"); i++)
                GameThread.Frame(i % 10 == 0);
            return match;
        }

        static Player[] Players(GameplayScreen match)
        {
            return Get<Player[]>(match, "players");
        }

        static GameWorld World(GameplayScreen match)
        {
            return Get<GameWorld>(match, "world");
        }

        /// <summary>Breaks every brick as a ball of the given player does.</summary>
        static void BreakAllBricks(GameplayScreen match, Player by)
        {
            // ToList copies the bricks before any removal, because removeObject changes
            // OtherObjects while it would otherwise be enumerated; bricks with invun set are left
            // in place.
            foreach (Brick brick in World(match).OtherObjects.OfType<Brick>().Where(b => !b.invun).ToList())
                World(match).removeObject(brick, by);
        }

        /// <summary>Frames until the given screen is on top (at most about a minute and a half of game time).</summary>
        static T FramesUntil<T>() where T : GameScreen
        {
            // At most 550 polls of 10 frames, 5500 frames, which is about 92 seconds at 60 frames
            // a second. Assert.IsType then fails naming whatever screen is on top.
            for (int i = 0; i < 550 && !(GameThread.Top is T); i++)
                GameThread.Frames(10);
            return Assert.IsType<T>(GameThread.Top);
        }

        #region The jobs

        [Fact]
        public void PlayerSelectSeatsAPadsPlayerAndAIPlayersOfEachDifficulty()
        {
            // GameThread.Run hands the test the running game; every step below runs on its thread.
            GameThread.Run(game =>
            {
                SeatPlayers(Player_Choice.Humman, Player_Choice.EasyAI, Player_Choice.MediumAI, Player_Choice.HardAI);

                // After Next, game select is on top.
                Assert.IsType<GameSelectScreen>(GameThread.Top);
                Spot[] seats = game.GameSettings.PlayerInfos;
                Assert.Equal(new[] { Player_Choice.Humman, Player_Choice.EasyAI, Player_Choice.MediumAI, Player_Choice.HardAI },
                             seats.Select(s => s.choice));
                // The human seat's control reads the pad index that pressed Start.
                Assert.Equal(padIndex, seats[0].control.Player);
                Assert.Equal(4, game.GameSettings.NumberOfPlayers);
                // Four seats filled give the four-player mode.
                Assert.Equal(Game_Mode.FourPlayer, game.GameSettings.PlayerMode);
            });
        }

        [Fact]
        public void GameSelectSetupAndMapSelectStartAPointMatchOnATrialMap()
        {
            GameThread.Run(game =>
            {
                SeatPlayers(Player_Choice.EasyAI, Player_Choice.HardAI);
                // Keys are the buttons' texts, so two buttons with the same text would make
                // ToDictionary throw.
                Dictionary<string, bool> modes = Get<List<MenuComponent>>(GameThread.Top, "menuComps").OfType<BackGroundButton>()
                    .ToDictionary(b => b.Text, b => b.IsEnabled);
                // Tag stays disabled while the game is in trial mode (the tagging rule test lifts
                // that lock for its run).
                Assert.Equal(new[] { true, false, true }, new[] { modes["Point Baddle"], modes["Tag Baddle"], modes["Life Baddle"] });

                Press(Keys.Enter);
                Assert.IsType<GameSetupScreen>(GameThread.Top);
                ShortestTimeAndNext();
                Assert.Equal(60, game.GameSettings.GameDurration);
                MapSelectScreen maps = Assert.IsType<MapSelectScreen>(GameThread.Top);
                // For two players, map select lists these two maps in this order.
                Assert.Equal(new[] { "Arrows", "Hourglass" }, Get<ScrollPanel>(maps, "mapScroll").List);

                Press(Keys.Enter, Keys.Right, Keys.Right, Keys.Enter);
                // Only the map that Enter added is on the play list.
                Assert.Equal(new[] { "Arrows" }, Get<ScrollPanel>(maps, "playList").List);
                GameplayScreen match = LoadMatch();
                Assert.NotNull(match);
                Assert.Equal(Game_Mode.PointBaddle, game.GameSettings.GameMode);
                Assert.Equal("Arrows", game.GameSettings.LevelFiles.Single().Name);
                // Seats with no player are null in the array; names carry the seat number, as in
                // "Hard AI 2" for the second seat.
                Assert.Equal(new[] { "Easy AI 1", "Hard AI 2" }, Players(match).Where(p => p != null).Select(p => p.Name));
            });
        }

        [Fact]
        public void AIPlayersOfEachDifficultyPlayAPointMatchToTheEndAndTheTotals()
        {
            GameThread.Run(game =>
            {
                GameplayScreen match = StartPointMatch(Player_Choice.EasyAI, Player_Choice.MediumAI, Player_Choice.HardAI, Player_Choice.EasyAI);
                Player[] players = Players(match);
                // The brick count at the start, used to check that play broke at least one brick.
                int bricks = World(match).BrickCount;
                // The shortest time chosen in setup shows here as 60.
                Assert.Equal(60, Get<int>(match, "timeLeft"));
                Assert.Equal(new[] { "Easy AI 1", "Medium AI 2", "Hard AI 3", "Easy AI 4" }, players.Select(p => p.Name));

                GameEndScreen end = FramesUntil<GameEndScreen>();
                // The timer runs below zero before the end screen replaces the match.
                Assert.True(Get<int>(match, "timeLeft") < 0);
                Assert.True(World(match).BrickCount < bricks);
                // totalMovement above zero shows that each AI paddle moved.
                Assert.All(players, p => Assert.True(p.totalMovement > 0, p.Name + " never moved"));
                Assert.Contains(players, p => p.score != 0);
                // On the first match of a run, the running totals equal this match's scores.
                Assert.Equal(players.Select(p => p.score), game.cumPlayerScores);
                // Four place images, one for each player.
                Assert.Equal(4, Images(end, "place").Length);
                Assert.NotEmpty(Images(end, "Trophies\\Text"));

                Press(Keys.Enter);
                TotalScoreScreen totals = Assert.IsType<TotalScoreScreen>(GameThread.Top);
                // With one map played, the totals offer Mode Select and Main Menu but no Next.
                Assert.Equal(new[] { "Mode Select", "Main Menu" }, Get<List<MenuComponent>>(totals, "menuComps").OfType<TextButton>().Select(b => b.Text));
                // Enter takes Mode Select; game select comes back with the earlier seats kept.
                Press(Keys.Enter);
                Assert.IsType<GameSelectScreen>(GameThread.Top);
                Assert.Equal(4, game.GameSettings.NumberOfPlayers);
                Assert.Equal(Player_Choice.MediumAI, game.GameSettings.PlayerInfos[1].choice);
            });
        }

        [Fact]
        public void APadMovesItsPaddleAndReleasesItsBallThenPausesResumesAndQuits()
        {
            GameThread.Run(game =>
            {
                GameplayScreen match = StartPointMatch(Player_Choice.Humman, Player_Choice.EasyAI);
                BaseObject[] walls = Get<BaseObject[]>(match, "wallObjects");
                // The wall array's entries 14 and 21 are expected to be the whole top and bottom
                // wall images of the map played.
                Assert.Equal(new[] { "Walls\\Top\\Whole", "Walls\\Bottom\\Whole" }, new[] { walls[14], walls[21] }.Select(w => ((ImageObject)w).Image.Name));
                Paddle paddle = Players(match)[0].Paddle;
                // Before release the paddle holds exactly one ball in its queue.
                Ball ball = paddle.BallQueue.Single();

                // Stick Y of +1 is up; after 30 frames the paddle's Y must be below 70, because
                // screen Y decreases upwards.
                Pad.LeftStick(new Vector2(0, 1));
                GameThread.Frames(30);
                Pad.LeftStick(Vector2.Zero);
                // A releases the held ball, which leaves the queue moving right, away from the
                // first seat's side.
                Pad.Press(Buttons.A);
                Assert.True(paddle.Position.Y < 70, "paddle at " + paddle.Position);
                Assert.Empty(paddle.BallQueue);
                Assert.True(ball.PhysicalInfo.Velocity.X > 0);

                // Start on the pad pauses and puts the pause menu on top.
                Pad.Press(Buttons.Start);
                Assert.IsType<PauseMenuScreen>(GameThread.Top);
                int time = Get<int>(match, "timeLeft");
                Vector2 at = ball.Position;
                // 120 frames under the pause menu must change neither the timer nor the ball.
                GameThread.Frames(120);
                Assert.Equal(time, Get<int>(match, "timeLeft"));
                Assert.Equal(at, ball.Position);
                // A resumes; the same match object is on top again, and 10 frames later the ball
                // has moved.
                Pad.Press(Buttons.A);
                Assert.Same(match, GameThread.Top);
                GameThread.Frames(10);
                Assert.NotEqual(at, ball.Position);

                // Start, then DPadDown, then A picks the pause menu's second item, which asks for
                // confirmation; A again confirms, and the game goes back to the main menu.
                Pad.Press(Buttons.Start);
                Pad.Press(Buttons.DPadDown);
                Pad.Press(Buttons.A);
                Assert.IsType<MessageBoxScreen>(GameThread.Top);
                Pad.Press(Buttons.A);
                FramesUntil<MainMenuScreen>();
            });
        }

        [Fact]
        public void TheMapListsTakeAnyPlayersPressesAndKeepTheNewestMapInView()
        {
            GameThread.Run(game =>
            {
                // The test swaps in a fresh two-player Point setup and puts the earlier settings
                // back at its end.
                GameSettings saved = game.GameSettings;
                game.GameSettings = new GameSettings { PlayerMode = Game_Mode.TwoPlayer, GameMode = Game_Mode.PointBaddle };
                GameThread.Show(new BackgroundScreen(), new MapSelectScreen());
                ScrollPanel playList = Get<ScrollPanel>(GameThread.Top, "playList");
                // howManyFit is how many rows the play list shows at once.
                int fit = Get<int>(playList, "howManyFit");
                // Filling the visible rows with Arrows and then adding Hourglass makes the list
                // one longer than fits; with fit = 5 there are six entries, the selection is on
                // index 5, and top becomes 1, so the newest map is in view.
                for (int i = 0; i < fit; i++)
                    Press(Keys.Enter);
                Press(Keys.Down, Keys.Enter);
                Assert.Equal(Enumerable.Repeat("Arrows", fit).Append("Hourglass"), playList.List);
                Assert.Equal(fit, playList.SelectedIndex);
                Assert.Equal(1, Get<int>(playList, "top"));
                game.GameSettings = saved;
            });
        }

        [Fact]
        public void MapSelectOffersAPlayerAloneNoTrialMapAndNothingToPlay()
        {
            GameThread.Run(game =>
            {
                // A single seat is the case where map select has nothing to offer.
                SeatPlayers(Player_Choice.HardAI);
                Press(Keys.Enter);
                ShortestTimeAndNext();
                MapSelectScreen maps = Assert.IsType<MapSelectScreen>(GameThread.Top);
                Assert.Empty(Get<ScrollPanel>(maps, "mapScroll").List);

                // Two Enters with nothing to add leave the same screen on top and the play list
                // empty.
                Press(Keys.Enter, Keys.Enter);
                Assert.Same(maps, GameThread.Top);
                Assert.Empty(Get<ScrollPanel>(maps, "playList").List);
                // Play stays disabled while the play list is empty.
                Assert.False(Get<BackGroundButton>(maps, "playBtn").IsEnabled);
            });
        }

        #endregion

        #region The rules

        [Theory]
        [InlineData(600f, 329f, -141f)]
        [InlineData(-40f, -235f, 0f)]
        public void ABallOutScoresForItsOwnerPastAnotherAndAgainstItOnItsOwnSide(float outAtX, float ownerScore, float otherScore)
        {
            GameThread.Run(game =>
            {
                // A human seat is used so that the ball stays in the queue until A is pressed.
                GameplayScreen match = StartPointMatch(Player_Choice.Humman, Player_Choice.EasyAI);
                Player[] players = Players(match);
                Ball ball = players[0].Paddle.BallQueue.Single();
                // Releasing the ball first puts it in play, so moving it out counts as a ball out.
                Pad.Press(Buttons.A);
                // x 600 is past the far side and x -40 past the serving player's own side; a
                // single frame is then enough for the scoring, and the expected scores are the
                // exact totals after that frame.
                ball.moveTo(new Vector2(outAtX, 280));
                GameThread.Frame();

                Assert.Equal(new[] { ownerScore, otherScore }, new[] { players[0].score, players[1].score });
                // The ball that went out is back in its owner's queue.
                Assert.Contains(ball, players[0].Paddle.BallQueue);
            });
        }

        [Fact]
        public void WithNoBrickLeftAPointMatchEndsThreeSecondsOnAndTheTotalsLeadToTheNextMap()
        {
            GameThread.Run(game =>
            {
                SeatPlayers(Player_Choice.EasyAI, Player_Choice.MediumAI);
                Press(Keys.Enter);
                ShortestTimeAndNext();
                // Enter adds Arrows, Down and Enter add Hourglass, two Rights and Enter start
                // play, so the run covers two maps in that order.
                Press(Keys.Enter, Keys.Down, Keys.Enter, Keys.Right, Keys.Right, Keys.Enter);
                // Only the first two entries are summed, while the totals are compared over all
                // four, so the two empty seats must stay at zero.
                float[] sums = new float[4];
                for (int map = 0; map < 2; map++)
                {
                    GameplayScreen match = Started(LoadMatch());
                    Assert.Equal(new[] { "Arrows", "Hourglass" }[map], game.GameSettings.LevelFiles[0].Name);
                    BreakAllBricks(match, Players(match)[0]);
                    // Once no brick is left the timer is expected to read 3 after 70 frames.
                    GameThread.Frames(70);
                    Assert.Equal(3, Get<int>(match, "timeLeft"));
                    // At zero the game-over frames play, with their smoke.
                    GameThread.Frames(190);
                    // Between five and seven live particles of that name are expected at this
                    // point.
                    Assert.InRange(ParticleTests.Live("gameOverParticles"), 5, 7);
                    FramesUntil<GameEndScreen>();
                    // Each map's scores are added up, so the totals screen can be checked against
                    // the running sum.
                    for (int i = 0; i < 2; i++)
                        sums[i] += Players(match)[i].score;

                    Press(Keys.Enter);
                    TotalScoreScreen totals = Assert.IsType<TotalScoreScreen>(GameThread.Top);
                    // After the first map the totals offer Next, and after the last one, Mode
                    // Select.
                    Assert.Equal(new[] { map == 0 ? "Next" : "Mode Select", "Main Menu" },
                                 Get<List<MenuComponent>>(totals, "menuComps").OfType<TextButton>().Select(b => b.Text));
                    Assert.Equal(sums, game.cumPlayerScores);
                    // After the first map Enter is sent twice; after the last, Down and Enter pick
                    // Main Menu.
                    Press(map == 0 ? Keys.Enter : Keys.Down, Keys.Enter);
                }
                FramesUntil<MainMenuScreen>();
            });
        }

        [Fact]
        public void AnAIMovesToTakeABallSentAlongTheFarEndOfItsSide()
        {
            GameThread.Run(game =>
            {
                GameplayScreen match = StartPointMatch(Player_Choice.Humman, Player_Choice.HardAI);
                Player[] players = Players(match);
                // Its aim is not left to chance (Hard aims true 95 times in 100).
                ((AIPlayer)players[1]).Accuracy = 1f;
                Ball ball = players[0].Paddle.BallQueue.Single();
                // 16 frames of stick up take the paddle near the top, so the ball leaves along the
                // far end of its side, as the Y below 130 check confirms.
                Pad.LeftStick(new Vector2(0, 1));
                GameThread.Frames(16);
                Pad.LeftStick(Vector2.Zero);
                Pad.Press(Buttons.A);
                Assert.True(ball.Position.Y < 130, "ball at " + ball.Position);

                // At most 200 frames; ownership moves to the AI when its paddle returns the ball.
                for (int i = 0; i < 200 && ball.Owner == players[0]; i++)
                    GameThread.Frame(i % 10 == 0);
                Assert.Same(players[1], ball.Owner);
                // The AI's only points are the ones for hitting another player's ball.
                Assert.Equal(Player.OTHER_BALL_HIT_SCORE, players[1].score);
            });
        }

        [Fact]
        public void TheEndScreenPlacesPlayersByScoreAndTiesShareThePlace()
        {
            GameThread.Run(game =>
            {
                // 329 is highest and takes first; the two players on 141 both take second, and -94
                // takes fourth rather than third, because the tie uses up two places.
                float[] scores = { 141, 329, -94, 141 };
                // Players are built directly with a PlayerIndex taken from their position, so no
                // match is needed for the end screen.
                Player[] players = scores.Select((s, i) => new Player((PlayerIndex)i) { score = s }).ToArray();
                GameThread.Show(new BackgroundScreen(), new GameEndScreen(players));

                Assert.Equal(new[] { "Trophies\\2ndplace", "Trophies\\1stplace", "Trophies\\4thplace", "Trophies\\2ndplace" },
                             Images(GameThread.Top, "place"));
            });
        }

        #endregion
    }
}
