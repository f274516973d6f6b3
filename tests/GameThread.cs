using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Pongout.Screens;
using Pongout.StateManager;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Pongout.Tests
{
    /// <summary>
    /// The one game of the test process, started as Program.Main starts it, and run on one thread
    /// (its GL context and SDL belong to that thread). Frames step game time at 60 Hz without
    /// waiting for the clock; SDL's event loop is pumped each frame, so keys and the virtual pads
    /// reach MonoGame's Keyboard and GamePad as they do in Game.Run.
    /// </summary>
    static class GameThread
    {
        static readonly BlockingCollection<Action> jobs = new BlockingCollection<Action>();
        static readonly TimeSpan frameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        static Pongout game;
        static TimeSpan total;
        static Action pumpEvents;
        static Action<GameTime> doUpdate, doDraw;
        static List<Keys> keys;

        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_GL_SetSwapInterval(int interval);

        /// <summary>The screens on top, in order, from the start of the game to its main menu.</summary>
        public static readonly List<Type> StartScreens = new List<Type>();

        static GameThread()
        {
            new Thread(() => { foreach (Action job in jobs.GetConsumingEnumerable()) job(); }) { IsBackground = true }.Start();
        }

        /// <summary>Runs a test on the game's thread, once the game has started to its main menu.</summary>
        public static void Run(Action<Pongout> test)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                jobs.Add(() =>
                {
                    try
                    {
                        Start();
                        test(game);
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        static void Start()
        {
            if (game != null)
                return;
            game = Pongout.Instance;
            game.RunOneFrame();
            SDL_GL_SetSwapInterval(0);

            object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            pumpEvents = (Action)Delegate.CreateDelegate(typeof(Action), platform, "SdlRunLoop");
            doUpdate = (Action<GameTime>)Delegate.CreateDelegate(typeof(Action<GameTime>), game, "DoUpdate");
            doDraw = (Action<GameTime>)Delegate.CreateDelegate(typeof(Action<GameTime>), game, "DoDraw");
            keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

            // Splash, intro movie (Enter once it has played), loading, main menu.
            for (int i = 0; i < 60 * 30 && !(Top is MainMenuScreen); i++)
            {
                if (StartScreens.LastOrDefault() != Top.GetType())
                    StartScreens.Add(Top.GetType());
                if (Top is MovieScreen && i % 60 == 59)
                    Press(Keys.Enter);
                else
                {
                    // The intro plays by the wall clock, as a media player does.
                    if (Top is MovieScreen)
                        Thread.Sleep(frameTime);
                    Frame(i % 10 == 0);
                }
            }
            StartScreens.Add(Top.GetType());
        }

        /// <summary>The topmost screen.</summary>
        public static GameScreen Top
        {
            get { return game.ScreenManager.GetScreens().Last(); }
        }

        /// <summary>One frame of 1/60 s: events, update and (drawing being slow here) draw if asked.</summary>
        public static void Frame(bool draw = true)
        {
            pumpEvents();
            total += frameTime;
            GameTime time = new GameTime(total, frameTime);
            doUpdate(time);
            if (draw)
                doDraw(time);
        }

        /// <summary>Frames that draw every tenth time and at the last.</summary>
        public static void Frames(int count)
        {
            for (int i = 1; i <= count; i++)
                Frame(i % 10 == 0 || i == count);
        }

        /// <summary>Presses and releases a key over two frames.</summary>
        public static void Press(Keys key)
        {
            keys.Add(key);
            Frame();
            keys.Remove(key);
            Frame();
        }

        /// <summary>Takes every screen off and shows these, as the menus stack them.</summary>
        public static void Show(params GameScreen[] screens)
        {
            foreach (GameScreen screen in game.ScreenManager.GetScreens())
                game.ScreenManager.RemoveScreen(screen);
            foreach (GameScreen screen in screens)
                game.ScreenManager.AddScreen(screen, null);
            Frames(2);
        }
    }
}
