/*
 * Runs the whole game as one lazily created XNA Game object reached through Instance. The
 * constructor sets up the graphics device manager and registers the screen manager as a component.
 * Initialize then fixes a 1280x720 back buffer, starts the sound engine with its effect and music
 * banks, and pushes the background and splash screens. LoadContent runs from base.Initialize and
 * loads the levels and the paddle-power icon sheet. Each frame, Update advances sound, then
 * networking, then the components, and Draw clears the screen before the components draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;

using PongoutData;

using Pongout.Objects;
using Pongout.Objects.Obstacles;
using Pongout.Networking;
using Pongout.PaddlePowers;
using Pongout.Screens;
using Pongout.Sound;
using Pongout.StateManager;
using Pongout.Util;
using Pongout.World;
using Pongout.Input;
using Microsoft.Xna.Framework.Media;

namespace Pongout
{
    // Class representing the main game (super level)
    public class Pongout : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        ScreenManager stateSystem;

        GameSettings gameSettings;

        public int IdCounter;

        Video introMovie;           // loads intro video (splash screen)
        public float[] cumPlayerScores;

        #region Properties
        public GameWorld GameWorld { get; set; }

        /// <summary>
        /// The game object is created on the first read of Instance and then reused. The
        /// constructor is private, so this getter is the only way to create it.
        /// </summary>
        static Pongout m_Instance;
        public static Pongout Instance
        {
          get
            {
               m_Instance = m_Instance ?? new Pongout();
               return m_Instance;
            }
        }

        public GameSettings GameSettings
        {
            get { return gameSettings; }
            set { gameSettings = value; }
        }

        public ScreenManager ScreenManager
        {
            get { return stateSystem; }
        }
        #endregion

        private Pongout()
        {
            //sets it so it doesn't say the trial version has expired in the bottom right corner when running on the 360
            Guide.SimulateTrialMode = true;
            cumPlayerScores = new float[4];

            graphics = new GraphicsDeviceManager(this);
            stateSystem = new ScreenManager(this);

            // Registering the screen manager as a component is what makes base.Update and
            // base.Draw drive it every frame.
            Components.Add(stateSystem);

            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            // ApplyChanges is needed for the preferred 1280x720 size to take effect.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.ApplyChanges();

            //Init soundEngine
            SoundEngine.init("Content\\Audio\\GoodAudio.xgs");
            // These banks are built on the audio engine that SoundEngine.init creates, so init has
            // to run first. Each bank is then registered under the name SoundFx or Music for later
            // lookup.
            WaveBank waveBank = new WaveBank(SoundEngine.getEngine().getAudioEngine(), @"Content\Audio\SoundFx.xwb");
            WaveBank waveBank2 = new WaveBank(SoundEngine.getEngine().getAudioEngine(), @"Content\Audio\Music.xwb");
            SoundBank soundBank = new SoundBank(SoundEngine.getEngine().getAudioEngine(), @"Content\Audio\SoundFx.xsb");
            SoundBank soundBank2 = new SoundBank(SoundEngine.getEngine().getAudioEngine(), @"Content\Audio\Music.xsb");
            SoundEngine.getEngine().addWaveBank("SoundFx", waveBank);
            SoundEngine.getEngine().addWaveBank("Music", waveBank2);
            SoundEngine.getEngine().addSoundBank("SoundFx", soundBank);
            SoundEngine.getEngine().addSoundBank("Music", soundBank2);

            // The background screen is pushed before the splash screen so it sits beneath it. The
            // splash screen is handed a movie screen for the intro video, and that movie screen is
            // handed the main menu screen.
            stateSystem.AddScreen(new BackgroundScreen(),null);

            introMovie = Content.Load<Video>("Movies\\NewIntro");

            MovieScreen ms = new MovieScreen(introMovie, new MainMenuScreen(),false);

            stateSystem.AddScreen(new SplashScreen("GUI\\CreditsScreen", ms), null);

            // add the GamerServicesComponent if we are running on Windows.  this adds
            // methods to the Guide class that let us display invitation windows
            // and other various things like that.  only useful for Xbox LIVE-related
            // multi-player games like online highscores and multiplayer mode.
                this.Components.Add(new GamerServicesComponent(this));
            

            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            LevelManager.Instance.loadLevels(Content);

            PaddlePower.IconSheet = Content.Load<SpriteSheetRuntime.SpriteSheet>("PaddlePowers\\Icons");

            LevelManager.Instance.ContentFile = Content.Load<LevelManagerContent>(@"XmlLevels\manifest");
        }

        protected override void UnloadContent()
        {
        }

        public static float sFxPercent = 0.5f;
        public static float musicPercent = 0.5f;
        /// <summary>
        /// Sound is advanced first, then the network. base.Update runs last, so the screen manager
        /// and other components see whatever NetworkManager.Update left in ReceivedMessages this
        /// frame.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            SoundEngine.getEngine().Update();

            // Clear back messages before updating components
            NetworkManager.Instance.ReceivedMessages.Clear();
            NetworkManager.Instance.Update(gameTime);           // update network stuff
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            base.Draw(gameTime);
        }


    }
}
