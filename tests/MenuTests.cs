/*
 * Drives the menu screens through GameThread as a player would, by pressing keys or a VirtualPad's
 * buttons, and then asserts on the top screen, the selected entry, pixels read back from the back
 * buffer, or the sound engine's cues. The screens' private fields, and those of SoundEngine and
 * Game, are read through reflection with the Private flags, so a test can see the selection, menu
 * entries, animation frames and the music cue. Tests that change shared static state restore it in
 * a finally block, so the next test starts from the same defaults. This covers trial mode, the
 * volume percentages, the exit flag and the CuePlayed handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Pongout.Objects;
using Pongout.Screens;
using Pongout.Sound;
using Pongout.StateManager;
using Xunit;

namespace Pongout.Tests
{
    /// <summary>
    /// The start, the main menu, the trial's unlock and buy screens, exit, options, help and the
    /// sounds, driven by keys and a pad as a player drives them.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Non-public instance members. Every reflection lookup in this class uses these flags, so
        /// a field that is renamed or made static is no longer found.
        /// </summary>
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>The label of the entry a menu has selected (the top screen by default).</summary>
        internal static string Selected(GameScreen menu = null)
        {
            // Casts GoodMenuScreen's selectedComp to TextButton, so this serves only menus whose
            // selected component is a TextButton. With no argument it reads whichever screen
            // GameThread.Top holds.
            return ((TextButton)typeof(GoodMenuScreen).GetField("selectedComp", Private).GetValue(menu ?? GameThread.Top)).Text;
        }

        /// <summary>The labels of a menu's buttons.</summary>
        static string[] Entries(GameScreen menu)
        {
            // OfType drops components that are not TextButtons, and the labels keep the order of
            // menuComps.
            return ((List<MenuComponent>)typeof(GoodMenuScreen).GetField("menuComps", Private).GetValue(menu)).OfType<TextButton>().Select(b => b.Text).ToArray();
        }

        /// <summary>Draws the screens, without presenting, and reads back what lies in the area.</summary>
        internal static Color[] Drawn(Pongout game, Rectangle area)
        {
            // Clearing to black first means any bright pixel in the area comes from this draw,
            // which the intro test's red-channel checks rely on.
            game.GraphicsDevice.Clear(Color.Black);
            // Drawn once with an empty GameTime. No Present is called here, so the back buffer
            // still holds this frame when it is read.
            game.ScreenManager.Draw(new GameTime());
            // One Color per pixel, row by row. For example, the 480×100 prompt area gives 48,000
            // entries.
            Color[] pixels = new Color[area.Width * area.Height];
            game.GraphicsDevice.GetBackBufferData(area, pixels, 0, pixels.Length);
            return pixels;
        }

        /// <summary>The sound engine's background music cue.</summary>
        static dynamic Music()
        {
            // Returned as dynamic so callers can read Name, IsPlaying, IsPaused and IsStopped
            // directly. Each call reads the field again, so after the music changes it returns the
            // new cue.
            return typeof(SoundEngine).GetField("backgroundMusic", Private).GetValue(SoundEngine.getEngine());
        }

        [Fact]
        public void TheIntroWaitsForAPressOnceItHasPlayedThenTheLoadingAnimationRunsToTheMainMenu()
        {
            GameThread.Run(game =>
            {
                // The game's own intro movie is used so that its real Duration decides how long to
                // wait. Activator.CreateInstance picks the constructor that matches the movie, the
                // screen to follow and false.
                object intro = typeof(Pongout).GetField("introMovie", Private).GetValue(game);
                GameThread.Show((GameScreen)Activator.CreateInstance(typeof(MovieScreen), intro, new MainMenuScreen(), false));
                // The area where the press prompt is expected. Any pixel there with red above 128
                // counts as the prompt being drawn.
                Rectangle prompt = new Rectangle(400, 560, 480, 100);

                // An Enter before the movie has played must neither leave the MovieScreen nor
                // bring up the prompt.
                GameThread.Press(Keys.Enter);
                Assert.IsType<MovieScreen>(GameThread.Top);
                Assert.DoesNotContain(Drawn(game, prompt), c => c.R > 128);

                // Sleeping for the movie's full Duration and then running one frame lets the
                // screen find the movie finished; only then is the prompt expected.
                Thread.Sleep(((dynamic)intro).Duration);
                GameThread.Frame();
                Assert.Contains(Drawn(game, prompt), c => c.R > 128);

                GameThread.Press(Keys.Enter);
                LoadingScreen loading = Assert.IsType<LoadingScreen>(GameThread.Top);
                AnimatedObject animation = (AnimatedObject)typeof(LoadingScreen).GetField("loadAnim", Private).GetValue(loading);
                HashSet<int> frames = new HashSet<int>();
                // Collects CurrentFrame for up to 600 frames and stops as soon as the loading
                // screen leaves the top. Frame gets true on every tenth pass (i = 0, 10, 20, …).
                for (int i = 0; i < 600 && GameThread.Top == loading; i++)
                {
                    frames.Add(animation.CurrentFrame);
                    GameThread.Frame(i % 10 == 0);
                }
                // Adds the frame showing when the loop ends, so the last frame is not missed when
                // the loop stops on the screen change.
                frames.Add(animation.CurrentFrame);
                // The animation must have shown exactly 16 consecutive frames starting at
                // StartFrame. For example, StartFrame 0 needs 0 through 15, and a skipped or extra
                // frame fails the sorted comparison.
                Assert.Equal(Enumerable.Range(animation.StartFrame, 16), frames.OrderBy(f => f));
                Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenuScreen) }, game.ScreenManager.GetScreens().Select(s => s.GetType()));
            });
        }

        [Fact]
        public void TheMainMenuMovesBetweenItsEntriesAndOpensPlayerSelectAndOptions()
        {
            GameThread.Run(game =>
            {
                GameThread.Show(new BackgroundScreen(), new MainMenuScreen());
                Assert.Equal("Play Now", Selected());
                List<string> passed = new List<string>();
                // Five Down presses pass through all five entries and wrap back to Play Now. The
                // Up that follows wraps from Play Now to Exit.
                for (int i = 0; i < 5; i++)
                {
                    GameThread.Press(Keys.Down);
                    passed.Add(Selected());
                }
                Assert.Equal(new[] { "Play Online", "Options & Help", "Unlock Full Game", "Exit", "Play Now" }, passed);
                GameThread.Press(Keys.Up);
                Assert.Equal("Exit", Selected());

                // Down from Exit wraps to Play Now, and Enter on it opens player select.
                GameThread.Press(Keys.Down);
                GameThread.Press(Keys.Enter);
                Assert.IsType<GoodPlayerSelectScreen>(GameThread.Top);

                // A new menu stack starts the second path at Play Now. Two Down presses reach
                // Options & Help, and Space activates the selection just as Enter does.
                GameThread.Show(new BackgroundScreen(), new MainMenuScreen());
                GameThread.Press(Keys.Down);
                GameThread.Press(Keys.Down);
                GameThread.Press(Keys.Space);
                Assert.IsType<OptionsMenuScreen>(GameThread.Top);
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void UnlockingSignsInAndVisitsTheMarketplaceThenTheMenuIsRebuiltStillATrial(bool fromBuyScreen)
        {
            GameThread.Run(game =>
            {
                GameThread.Show(new BackgroundScreen(), new MainMenuScreen());
                // On the buy-screen path, Escape opens the buy screen from the main menu and Right
                // moves to Buy. Otherwise three Down presses reach Unlock Full Game.
                if (fromBuyScreen)
                {
                    GameThread.Press(Keys.Escape);
                    GameThread.Press(Keys.Right);
                }
                else
                {
                    for (int i = 0; i < 3; i++)
                        GameThread.Press(Keys.Down);
                }
                // Kept so the final checks can show that a new menu replaced this one.
                GameScreen menu = GameThread.Top;
                Assert.Equal(fromBuyScreen ? "Buy" : "Unlock Full Game", Selected());

                // With nobody signed in on player One, the first Enter only signs a profile in and
                // leaves the same menu on top. The second Enter then goes on.
                if (Gamer.SignedInGamers[PlayerIndex.One] == null)
                {
                    GameThread.Press(Keys.Enter);
                    Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
                    Assert.Same(menu, GameThread.Top);
                }
                GameThread.Press(Keys.Enter);

                // After the press the stack is a background and a new main menu, trial mode is
                // still on, and the rebuilt menu still lists Unlock Full Game.
                Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenuScreen) }, game.ScreenManager.GetScreens().Select(s => s.GetType()));
                Assert.NotSame(menu, GameThread.Top);
                Assert.True(Guide.IsTrialMode);
                Assert.Contains("Unlock Full Game", Entries(GameThread.Top));
            });
        }

        [Fact]
        public void ExitOpensTheBuyScreenWhoseExitAsksToConfirmAndThenEndsTheGame()
        {
            GameThread.Run(game =>
            {
                GameThread.Show(new BackgroundScreen(), new MainMenuScreen());
                // Escape from the main menu opens the buy screen, and Escape there returns to the
                // menu.
                GameThread.Press(Keys.Escape);
                Assert.IsType<BuyMenuScreen>(GameThread.Top);
                GameThread.Press(Keys.Escape);
                Assert.IsType<MainMenuScreen>(GameThread.Top);

                // Up wraps from Play Now to Exit. Enter on Exit also opens the buy screen, where
                // two Right presses reach that screen's own Exit entry.
                GameThread.Press(Keys.Up);
                GameThread.Press(Keys.Enter);
                Assert.IsType<BuyMenuScreen>(GameThread.Top);
                GameThread.Press(Keys.Right);
                GameThread.Press(Keys.Right);
                Assert.Equal("Exit", Selected());
                GameThread.Press(Keys.Enter);
                Assert.IsType<MessageBoxScreen>(GameThread.Top);

                // Game.Exit only flags the game here (its Tick, which would end it, never runs).
                FieldInfo shouldExit = typeof(Game).GetField("_shouldExit", Private);
                // The flag is cleared in finally even when the assertion fails, so the shared game
                // object does not carry an exit request into later tests.
                try
                {
                    GameThread.Press(Keys.Enter);
                    Assert.True((bool)shouldExit.GetValue(game));
                }
                finally
                {
                    shouldExit.SetValue(game, false);
                }
            });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheTrialDecidesTheMenuLayoutAndWhereCancelLeads(bool trial)
        {
            GameThread.Run(game =>
            {
                // Set for this case and set back to true in finally, the value the unlock test
                // asserts.
                Guide.IsTrialMode = trial;
                try
                {
                    GameThread.Show(new BackgroundScreen(), new MainMenuScreen());
                    // In trial, the menu has Unlock Full Game and Escape opens the buy screen. In
                    // the full game the entry is missing and Escape opens a message box instead.
                    Assert.Equal(trial, Entries(GameThread.Top).Contains("Unlock Full Game"));
                    GameThread.Press(Keys.Escape);
                    Assert.IsType(trial ? typeof(BuyMenuScreen) : typeof(MessageBoxScreen), GameThread.Top);
                }
                finally
                {
                    Guide.IsTrialMode = true;
                }
            });
        }

        [Fact]
        public void APadMovesTheOptionsSlidersWhichSetTheFxAndMusicVolumes()
        {
            GameThread.Run(game =>
            {
                VirtualPad pad = VirtualPad.Of(PlayerIndex.One);
                // Static percentages that outlive the test, so they are saved here and restored in
                // finally.
                float fxPercent = Pongout.sFxPercent, musicPercent = Pongout.musicPercent;
                var audio = SoundEngine.getEngine().getAudioEngine();
                try
                {
                    GameThread.Show(new BackgroundScreen(), new MainMenuScreen());
                    // The D-pad Down press and a one-frame downward stick push each move the
                    // selection, taking it two entries from Play Now to Options & Help.
                    pad.Press(Buttons.DPadDown);
                    pad.LeftStick(new Vector2(0, -1));
                    GameThread.Frame();
                    pad.LeftStick(Vector2.Zero);
                    GameThread.Frame();
                    Assert.Equal("Options & Help", Selected());
                    pad.Press(Buttons.A);
                    Assert.IsType<OptionsMenuScreen>(GameThread.Top);

                    // Ten frames of right raise the first slider by 0.1. After moving down, twenty
                    // frames of left lower the music slider by 0.2.
                    pad.Hold(Buttons.DPadRight, true);
                    GameThread.Frames(10);
                    pad.Hold(Buttons.DPadRight, false);
                    GameThread.Frame();
                    pad.Press(Buttons.DPadDown);
                    pad.Hold(Buttons.DPadLeft, true);
                    GameThread.Frames(20);
                    pad.Hold(Buttons.DPadLeft, false);
                    GameThread.Frame();

                    Assert.Equal(fxPercent + 0.1f, Pongout.sFxPercent, 3);
                    // Each category volume is twice its stored percent; for example, an Fx percent
                    // of 0.6 gives a volume of 1.2. All four checks compare to three decimal
                    // places.
                    Assert.Equal(2 * Pongout.sFxPercent, audio.GetCategory("Fx").Volume, 3);
                    Assert.Equal(musicPercent - 0.2f, Pongout.musicPercent, 3);
                    Assert.Equal(2 * Pongout.musicPercent, audio.GetCategory("Music").Volume, 3);
                    pad.Press(Buttons.B);
                    Assert.IsType<MainMenuScreen>(GameThread.Top);
                }
                finally
                {
                    Pongout.sFxPercent = fxPercent;
                    Pongout.musicPercent = musicPercent;
                }
            });
        }

        [Fact]
        public void TheHelpPageFollowsTheSelectedTabAndBackLeaves()
        {
            GameThread.Run(game =>
            {
                // From the options menu, two Down presses and Enter open the help screen.
                GameThread.Show(new BackgroundScreen(), new OptionsMenuScreen());
                GameThread.Press(Keys.Down);
                GameThread.Press(Keys.Down);
                GameThread.Press(Keys.Enter);
                Assert.IsType<HelpMenuScreen>(GameThread.Top);

                List<string> tabs = new List<string> { Selected() };
                // Reduces a page to one number: start at 17, and for each pixel multiply by 31 and
                // add its PackedValue. For example, pixels a then b give (17·31 + a)·31 + b.
                List<long> pages = new List<long> { Drawn(game, new Rectangle(150, 160, 980, 380)).Aggregate(17L, (h, c) => h * 31 + c.PackedValue) };
                for (int i = 0; i < 5; i++)
                {
                    GameThread.Press(Keys.Right);
                    tabs.Add(Selected());
                    pages.Add(Drawn(game, new Rectangle(150, 160, 980, 380)).Aggregate(17L, (h, c) => h * 31 + c.PackedValue));
                }
                Assert.Equal(new[] { "Controls", "Modes", "Baddle Blocks", "Paddle Powers", "Obstacles", "Back" }, tabs);
                // Six distinct hashes mean every tab, Back included, draws a different picture in
                // that area.
                Assert.Equal(6, pages.Distinct().Count());

                // Enter on Back returns to the options menu.
                GameThread.Press(Keys.Enter);
                Assert.IsType<OptionsMenuScreen>(GameThread.Top);
            });
        }

        [Fact]
        public void CuesAndMusicPlayAsScreensComeOnAndTheSelectionMoves()
        {
            GameThread.Run(game =>
            {
                // Each cue played on the SoundFx bank is recorded through CuePlayed. The handler
                // is removed in finally so later tests do not add to this list.
                var effects = SoundEngine.getEngine().getSoundBank("SoundFx");
                List<string> heard = new List<string>();
                Action<string> listen = heard.Add;
                effects.CuePlayed += listen;
                try
                {
                    // A splash screen coming on plays menuChange and then TitleScreen, and no
                    // other cue.
                    GameThread.Show(new SplashScreen("GUI\\CreditsScreen", new MainMenuScreen()));
                    Assert.Equal(new[] { "menuChange", "TitleScreen" }, heard);

                    heard.Clear();
                    GameThread.Show(new BackgroundScreen(), new MainMenuScreen());
                    dynamic menuMusic = Music();
                    Assert.True(menuMusic.Name == "menuMusic" && menuMusic.IsPlaying && !menuMusic.IsPaused);
                    // The menu coming on, Down and Escape give the three cues; Left on the main
                    // menu adds none.
                    GameThread.Press(Keys.Down);
                    GameThread.Press(Keys.Left);
                    GameThread.Press(Keys.Escape);
                    Assert.Equal(new[] { "menuChange", "selectChange", "menuChange" }, heard);

                    // The menu's cue is stopped while this one plays, so the buy screen started a
                    // new menuMusic cue object.
                    dynamic buyMusic = Music();
                    Assert.True(menuMusic.IsStopped);
                    Assert.True(buyMusic.Name == "menuMusic" && buyMusic.IsPlaying && !buyMusic.IsPaused);

                    // Played again while it plays, and after it was turned off, the music plays on;
                    // a bank added again under its name replaces the old one.
                    SoundEngine.getEngine().playBackgroundMusic();
                    SoundEngine.getEngine().turnOff();
                    SoundEngine.getEngine().playBackgroundMusic();
                    Assert.True(Music().Name == "menuMusic" && Music().IsPlaying);
                    SoundEngine.getEngine().addSoundBank("SoundFx", effects);
                }
                finally
                {
                    effects.CuePlayed -= listen;
                }
            });
        }
    }
}
