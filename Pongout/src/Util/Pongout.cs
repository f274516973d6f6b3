/*
 * Collects general Pongout pieces: menu screens, the entry point, per-player bookkeeping, and
 * in-world effects and obstacles. Main runs the game object taken from the static Pongout.Instance
 * property, which BuyMenuScreen also uses to reset the game settings. BuyMenuScreen opens
 * MessageBoxScreen popups through the screen manager and reacts to their Accepted event, which the
 * popup raises just before closing itself. Player builds its score through addToScore, which
 * scales each award by the current multiplier, and its add, remove and cycle methods clamp or wrap
 * the active index into its stored paddle powers. FadingTriangle runs a timed cycle from update:
 * it fades out, waits, then turns to a random facing while fading back in, and it collides only
 * while its alpha is above 150.
 */
namespace Pongout.Util
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Measures the update rate by counting Update calls and dividing by the time they took,
    /// refreshing the reading once per interval rather than every frame.
    /// </summary>
    public class FpsCounter : GameComponent
    {
        /// <summary>
        /// Length of one measuring interval in seconds; a new reading is produced only after more
        /// than this much time has gathered.
        /// </summary>
        private float updateInterval = 1f;
        private float timeSinceLastUpdate;
        private float framecount;
        /// <summary>
        /// Stays 0 until the first interval completes, so early reads of FPS return 0.
        /// </summary>
        private float fps;

        /// <summary>
        /// contains the current fps reading.
        /// </summary>
        public float FPS
        {
            get { return this.fps; }
        }

        public FpsCounter(Game game)
            : base(game)
        {
            // Enabled lets the game call Update for this component once it is in the game's
            // component collection.
            Enabled = true;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            var elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            this.framecount++;
            this.timeSinceLastUpdate += elapsed;
            // The test is strict, so at 60 updates of 1/60 s each the reading comes on the update
            // that pushes the total past 1 s, which float rounding can make the 60th or the 61st.
            if (this.timeSinceLastUpdate > this.updateInterval)
            {
                // Average over the whole interval, e.g. 61 frames over 1.0167 s gives about 60.
                this.fps = this.framecount / this.timeSinceLastUpdate;
                this.framecount = 0;
                // The whole time is used up, since all its frames are counted in this reading.
                this.timeSinceLastUpdate = 0;

                // The event fires only after the new value is stored, so handlers reading FPS see
                // the fresh reading; with no subscribers it is skipped.
                if (Updated != null)
                {
                    this.Updated(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// event for when the fps counter is updated
        /// </summary>
        public event EventHandler<EventArgs> Updated;
    }
}
namespace Pongout.Screens
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using global::Pongout.StateManager;
    using System;

    /// <summary>
    /// Popup screen that shows a centred message on a dark box, optionally with two usage lines,
    /// and closes itself after raising Accepted or Cancelled for the player who answered.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        string message;
        Texture2D gradientTexture;

        /// <summary>
        /// Decides both whether the two usage lines are drawn and whether they count toward the
        /// measured box size.
        /// </summary>
        bool usageText;
        string yesUsage = "A for Yes";
        string noUsage = "B for No";

        #endregion

        #region Event


        /// <summary>
        /// Handlers receive the index of the player whose input closed the box, which may differ
        /// from ControllingPlayer when that is null.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;


        #endregion

        #region Initialization


        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message)
            : this(message, true)
        { }


        /// <summary>
        /// Constructor lets the caller specify whether to include 
        /// the standard "A=ok, B=cancel" usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText)
        {
            this.usageText = includeUsageText;
            this.message = message;

            IsPopup = true;

            // These times drive TransitionAlpha, which Draw uses to fade both the backdrop and the
            // box.
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            // This one texture is stretched over the background rectangle and tinted black in
            // Draw, so its own colour is not seen.
            gradientTexture = content.Load<Texture2D>("blank");
        }




        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // Select is tested first, so if select and cancel both register in one frame only
            // Accepted is raised. The event is raised before ExitScreen so a handler can still
            // act, e.g. add screens or exit the game.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }


        #endregion

        #region Draw


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            // Height grows by one line per usage string, but the width is only widened to fit the
            // yes line; e.g. a 300x20 message with 20-high usage lines measures 300x60.
            Vector2 textSize = font.MeasureString(message);
            if (usageText)
            {
                textSize.Y = textSize.Y + font.MeasureString(yesUsage).Y + font.MeasureString(noUsage).Y;

                textSize.X = MathHelper.Max(textSize.X, font.MeasureString(yesUsage).X);
            }


            // Centres the block: a 1280x720 viewport with a 300x60 block gives position (490,
            // 330).
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            var backgroundRectangle = new Rectangle((int)textPosition.X - 32, (int)textPosition.Y - 16,
                                                    (int)textSize.X + 64, (int)textSize.Y + 32);


            // Fade the popup alpha during transitions.
            Color color = new Color(255, 255, 255, (int)TransitionAlpha);

            // Straight-alpha blending matches the colours built here from plain alpha values.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Draw the background rectangle.
            spriteBatch.Draw(gradientTexture, backgroundRectangle, new Color(Color.Black, color.A));

            // Draw the message box text.
            spriteBatch.DrawString(font, message, textPosition, color);

            if (usageText)
            {
                Vector2 drawPos = textPosition;
                // Usage lines sit one and two LineSpacing steps below the top of the message, each
                // centred on the background; with the rectangle above the centre is 458 + 182 =
                // 640, minus half the line's width.
                drawPos.Y = drawPos.Y + font.LineSpacing;
                drawPos.X = backgroundRectangle.X + (backgroundRectangle.Width / 2) - (font.MeasureString(yesUsage).X / 2);

                spriteBatch.DrawString(font, yesUsage, drawPos, color);
                drawPos.Y = drawPos.Y + font.LineSpacing;
                drawPos.X = backgroundRectangle.X + (backgroundRectangle.Width / 2) - (font.MeasureString(noUsage).X / 2);

                spriteBatch.DrawString(font, noUsage, drawPos, color);
            }



            spriteBatch.End();
        }

        #endregion
    }
}
namespace Pongout
{
    using global::Pongout.Util;
    using System;

    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // The log entry is written before the game object is obtained.
            DebugLog.WriteEntry("Application Begin");
            // The game comes from the static Instance property, so other code reaches this same
            // object; the using block disposes it after Run returns.
            using (Pongout game = Pongout.Instance)
            {
                game.Run();
            }
        }
    }
}
namespace Pongout.Screens
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using global::Pongout.Networking;
    using global::Pongout.StateManager;
    using global::Pongout.Util;
    using Sound;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Purchase menu with Back, Buy and Exit buttons over a background image and menu music; Buy
    /// opens the marketplace and, once the guide closes, the screen hands control back to a fresh
    /// main menu.
    /// </summary>
    class BuyMenuScreen : GoodMenuScreen
    {
        /// <summary>
        /// Set when the marketplace is opened; Update watches it together with Guide.IsVisible to
        /// know when the player has come back.
        /// </summary>
        private bool showMarket;
        private Texture2D bg;

        public override void LoadContent()
        {
            base.LoadContent();
            // Each visit starts from new, non-networked game settings.
            Pongout.Instance.GameSettings = new GameSettings();
            Pongout.Instance.GameSettings.NetworkedGame = false;

            SpriteFont myFont = screenContent.Load<SpriteFont>(@"GUI\smallFont");
            bg = screenContent.Load<Texture2D>(@"GUI\buymenu");
            CreateTrialButtons(myFont);

            SoundEngine.getEngine().setBackgroundMusic(SoundEngine.getEngine().getSoundBank("Music").GetCue("menuMusic"));
            SoundEngine.getEngine().playBackgroundMusic();
        }

        /// <summary>
        /// Lays three buttons in a row at y 585, 316 px apart, then links them left and right for
        /// navigation; Back has no left link and Exit no right link.
        /// </summary>
        private void CreateTrialButtons(SpriteFont myFont)
        {
            //create the menu options
            TextButton cancel = new TextButton(new Vector2(285, 585), "Back", myFont);
            cancel.Selected += OnCancel;
            addComponenet(cancel);
            TextButton buy = new TextButton(new Vector2(601, 585), "Buy", myFont);
            // Buy starts the sign-in or purchase path for whichever player selected it.
            buy.Selected += new EventHandler<PlayerIndexEventArgs>(UnlockFull);
            addComponenet(buy);
            TextButton exit = new TextButton(new Vector2(917, 585), "Exit", myFont);
            exit.Selected += ExitSelected;
            addComponenet(exit);

            cancel.RightConnection = buy;
            buy.RightConnection = exit;
            buy.LeftConnection = cancel;
            exit.LeftConnection = buy;
        }

        public override void UnloadContent()
        {
            // Music is stopped before the base unload releases this screen's content.
            SoundEngine.getEngine().stopBackgroundMusic();
            base.UnloadContent();
        }

        public override void Draw(GameTime gameTime)
        {
            // The background goes in its own batch before base.Draw so the buttons are drawn on
            // top of it.
            base.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            base.ScreenManager.SpriteBatch.Draw(bg, Vector2.Zero, Color.White);
            base.ScreenManager.SpriteBatch.End();

            base.Draw(gameTime);
        }

        private void UnlockFull(object sender, PlayerIndexEventArgs e)
        {
            // SignedInGamers returns null for a controller with no signed-in profile, which sends
            // that player to the sign-in guide instead.
            SignedInGamer myGamer = Gamer.SignedInGamers[e.PlayerIndex];
            if (myGamer == null)
            {
                // Shows one sign-in pane without requiring an online profile.
                Guide.ShowSignIn(1, false);
            }
            else
            {
                if (myGamer.Privileges.AllowPurchaseContent)
                {
                    // Only after opening the marketplace does showMarket turn on, so Update waits
                    // for this guide and not the sign-in one.
                    Guide.ShowMarketplace(myGamer.PlayerIndex);
                    showMarket = true;
                }
                else
                {
                    // The box is built without usage text, so it shows only this sentence and
                    // still closes on select or cancel.
                    string message = myGamer.Gamertag + " does not have the privleges to buy games.";
                    MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message, false);
                    ScreenManager.AddScreen(confirmExitMessageBox, e.PlayerIndex);
                }
            }
        }

        protected void ExitSelected(object sender, PlayerIndexEventArgs e)
        {
            // Exit was selected.  Bring up a confirm exit message box, and wire up an
            // event handler which will exit the game if it is accepted.
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Exit Paddle Baddle?");

            // Only acceptance is handled; cancelling just closes the box and leaves this menu
            // open.
            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, e.PlayerIndex);
        }

        private void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The return from the marketplace and the networking reset run only while this screen
            // has focus.
            if (!otherScreenHasFocus)
            {
                // Once the marketplace guide has closed, this screen is removed, then whichever
                // screen GetScreens lists last after that, and a new main menu is added with no
                // controlling player; the flag is cleared so this runs once.
                if (this.showMarket && !Guide.IsVisible)
                {
                    ScreenManager.RemoveScreen(this);
                    ScreenManager.RemoveScreen(ScreenManager.GetScreens().Last());

                    ScreenManager.AddScreen(new MainMenuScreen(), null);
                    this.showMarket = false;
                }

                NetworkManager manager = NetworkManager.Instance;
                // Forced off on every focused update, so this menu always leaves networking off.
                manager.IsNetworked = false;
            }
        }
    }
}
namespace Pongout {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using global::Pongout.BaddleBlocks;
    using global::Pongout.Input;
    using global::Pongout.Objects;
    using global::Pongout.PaddlePowers;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Per-player state for play, HUD and end-of-round stats: identity, lives, score with a
    /// multiplier, per-opponent counters, and a list of stored paddle powers with one active index.
    /// </summary>
    public class Player {
        private int myId;
        private Gamer gamer;
        /// <summary>
        /// The id constructor leaves myPlayer at its default value PlayerIndex.One and myControler
        /// null; only the PlayerIndex constructor builds a Controler.
        /// </summary>
        public PlayerIndex myPlayer;
        public Controler myControler;

        protected string name;
        private int lives;
        private bool dead;


        #region stuffForHudAndEnd
        public Gamer Gamer
        {
            get
            {
                return this.gamer;
            }
            set
            {
                this.gamer = value;
            }
        }

        /// <summary>
        /// A set Gamer's gamertag takes priority over the name given at construction.
        /// </summary>
        public string Name
        {
            get
            {
                if (this.gamer != null)
                {
                    return this.gamer.Gamertag;
                }
                else
                {
                    return this.name;
                }
            }
        }

        public int Lives
        {
            get
            {
                return this.lives;
            }
            set
            {
                lives = value;
            }
        }

        /// <summary>
        /// Assigning any value, true or false, also clears the active power flag, the active index
        /// and all stored powers.
        /// </summary>
        public Boolean Dead
        {
            get
            {
                return this.dead;
            }
            set
            {
                this.dead = value;
                this.ppOnMe = false;
                this.activePPIndex = -1;
                this.storedPowers.Clear();
            }
        }


        //scoring stuff
        static float SCORE_BUFFER = 47;

        public static float MY_BALL_HIT_SCORE = 1 * SCORE_BUFFER;
        public static float OTHER_BALL_HIT_SCORE = 3 * SCORE_BUFFER;

        public static float BRICK_HIT = 1 * SCORE_BUFFER;
        public static float BRICK_KILLED = 2 * SCORE_BUFFER;

        public static float BALL_PAST_OTHER = 7 * SCORE_BUFFER;

        public static float OTHER_BALL_PAST_ME = -3 * SCORE_BUFFER;
        public static float MY_BALL_PAST_ME = -5 * SCORE_BUFFER;

        public static float TAG_NEUTRAL_BRICK = 1 * SCORE_BUFFER;

        public static float TAG_OTHER_BRICK = 2 * SCORE_BUFFER;

        public static float TAKE_PLAYER_LIFE = 6 * SCORE_BUFFER;

        public static float KNOCK_PLAYER_OUT = 7 * SCORE_BUFFER;
        //Score stuff
        /// <summary>
        /// Current score
        /// </summary>
        public float score = 0;

        /// <summary>
        /// current multiplier
        /// </summary>
        public float multiplier = 1;

        /// <summary>
        /// list of all multipluers that the player has hit
        /// this is for the stats page
        /// </summary>
        public static List<Multipliers> allMultipliers = new List<Multipliers>();


        /// <summary>
        /// total amount that a this player has spun another player's ball for the enitre round
        /// </summary>
        public float totalSpin = 0;

        /// <summary>
        /// Total amount that a this player has moved another player's ball for the enitre round
        /// </summary>
        public float totalMovement = 0;

        /// <summary>
        /// Total amount of bricks that thsi player has hit for the round
        /// </summary>
        public float bricksHit = 0;

        //Just a place to hold the number of balls this player has lost
        private int[] ballsLost = new int[4];
        //just a place to hold the number of kills this player has executed
        private int[] kills = new int[4];

        //just a place to hold the number of balls hit by this player
        private int[] ballsHit = new int[4];

        //Just a place to hold the straight shots this player has hit
        private int[] straightBalls = new int[4];
        public float straightBallsLetOut = 0;

        //Polyomino stuff
        public int tags = 0;
        public int tagsLost = 0;
        public int tagsTaken = 0;
        public int livesTaken = 0;
        public int playersKOed = 0;
        public int mostBallsInOneSteal = 0;
        public int wormHolesUsed = 0;
        public int reversalsUsed = 0;
        public int smokesUsed = 0;
        public int slowMosUsed = 0;
        public int cannonsLoaded = 0;


        //Paddle Power Stuff
        private List<PaddlePower> storedPowers;
        protected int activePPIndex;
        protected Boolean ppOnMe = false;
        protected Boolean reversePP = false;
        protected Boolean slowMoPP = false;
        protected Boolean smokeScreenPP = false;
        protected Boolean magnetPP = false;


        /// <summary>
        /// Returns the live list, so changes made by callers act on this player's powers directly.
        /// </summary>
        public List<PaddlePowers.PaddlePower> StoredPowers
        {
            get
            {
                return this.storedPowers;
            }
        }

        /// <summary>
        /// The setter wraps by the stored count, e.g. 5 with 3 powers gives 2; a negative value
        /// stays negative (-1 % 3 is -1), and with no stored powers the modulo by zero throws
        /// DivideByZeroException.
        /// </summary>
        public int ActivePaddlePowerIndex
        {
            get
            {
                return this.activePPIndex;
            }
            set
            {
                this.activePPIndex = value % this.storedPowers.Count;
            }
        }

        public Boolean PaddlePowerOnMe
        {
            get
            {
                return this.ppOnMe;
            }
            set
            {
                this.ppOnMe = value;
            }
        }

        public Boolean isReversed
        {
            get
            {
                return this.reversePP;
            }
            set
            {
                this.reversePP = value;
            }
        }

        public Boolean isSlowMo
        {
            get
            {
                return this.slowMoPP;
            }
            set
            {
                this.slowMoPP = value;
            }
        }

        public Boolean isSmokeScreen
        {
            get
            {
                return this.smokeScreenPP;
            }
            set
            {
                this.smokeScreenPP = value;
            }
        }

        public Boolean isMagnetized
        {
            get
            {
                return this.magnetPP;
            }
            set
            {
                this.magnetPP = value;
            }
        }

        #endregion

        #region paddle access

        /// <summary>
        /// Automatic property; neither constructor sets it, so it is null until assigned.
        /// </summary>
        public Paddle Paddle
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Both constructors start with 3 lives and an active index of -1, meaning no power is
        /// selected.
        /// </summary>
        public Player(int id, string n) {
            myId = id;
            myControler = null;
            name = n;

            this.storedPowers = new List<PaddlePower>();
            this.activePPIndex = -1;

            lives = 3;
        }

        public Player(PlayerIndex owner) {
            myPlayer = owner;
            myControler = new Controler(myPlayer);
            // PlayerIndex values start at 0, so PlayerIndex.One becomes "Player 1".
            name = "Player " + ((int)myPlayer + 1);
            this.storedPowers = new List<PaddlePower>();
            this.activePPIndex = -1;
            lives = 3;
        }


        /// <summary>
        /// Adds lost ball for myPlayer
        /// </summary>
        /// <param name="player">the player who hit the ball and caused the loss. If none, then pass one which does not exist in game.</param>
        public void addLostBall(PlayerIndex player) {
            // Counted per culprit index; any PlayerIndex fits the four-slot array.
            ballsLost[(int)player]++;
        }

        /// <summary>
        /// Adds a kill for myPlayer
        /// </summary>
        /// <param name="player">the player whom myplayer's ball got past</param>
        public void addKill(PlayerIndex player) {
            kills[(int)player]++;
        }

        /// <summary>
        /// Adds ball hit for myplayer
        /// </summary>
        /// <param name="player">the player who myplayer hit the ball off of</param>
        public void addBallHit(PlayerIndex player) {
            ballsHit[(int)player]++;
        }

        /// <summary>
        /// adds a stalemate for myPlayer
        /// </summary>
        /// <param name="player">the player who skewed myPlayer's ball</param>
        public void addStraightBall(PlayerIndex player) {
            straightBalls[(int)player]++;
        }

        /// <summary>
        /// returns sum of balls stollen
        /// </summary>
        /// <returns>Total balls stollen</returns>
        public int BallsStollen() {
            // Counts hits on other players' balls, skipping this player's own slot; e.g. ballsHit
            // {4, 2, 0, 1} for PlayerIndex.One gives 3.
            int stollen = 0;
            for (int i = 0; i < 4; i++) {
                if (i != (int)myPlayer) //don't add for all balls hit on myself
                    stollen += ballsHit[i];
            }
            return stollen;
        }

        /// <summary>
        /// number of straight hits myplayer has made on balls
        /// </summary>
        /// <returns>Number of straight hits.</returns>
        public int StraightBalls() {
            int num = 0;
            for (int i = 0; i < 4; i++) {
                if (i != (int)myPlayer)
                    num += straightBalls[i];
            }
            return num;
        }

        /// <summary>
        /// Adds to my score
        /// </summary>
        /// <param name="toAdd">amount to score.</param>
        public void addToScore(float toAdd) {
            // Dead players earn and lose nothing.
            if (this.dead) {
                return;
            }
            // Negative awards are scaled too; e.g. BRICK_KILLED (94) at multiplier 2 adds 188, and
            // MY_BALL_PAST_ME (-235) at multiplier 2 takes away 470.
            score += toAdd * multiplier;
        }

        /// <summary>
        /// Adds a power to my active powers.
        /// </summary>
        /// <param name="power">Power being added.</param>
        public void addPaddlePower(PaddlePower power) {
            // Marks the power as stored before keeping it; only the first power added selects
            // itself, later ones leave the current selection alone.
            power.State = PADDLE_POWER_STATE.Stored;
            this.storedPowers.Add(power);
            if (this.storedPowers.Count == 1) {
                this.activePPIndex = 0;
            }
        }

        /// <summary>
        /// Removes a powe rfrom my memeber variable
        /// </summary>
        /// <param name="power">new power being removed.</param>
        public void removePaddlePower(PaddlePower power) {
            // Remove takes the first matching entry; if it was before the active one, the index is
            // not shifted and so points at the next power. The clamp keeps the index in range and
            // makes it -1 once the list empties, e.g. 3 powers with index 2 drops to 1.
            this.storedPowers.Remove(power);
            if (this.activePPIndex >= this.storedPowers.Count) {
                this.activePPIndex = this.storedPowers.Count - 1;
            }
        }

        public void removeActivePaddlePower() {
            // With powers present this relies on activePPIndex being a valid index for RemoveAt.
            if (this.storedPowers.Count == 0)
                return;

            this.storedPowers.RemoveAt(activePPIndex);
            // Removing the last entry moves the selection back to the new last power, and to -1
            // when none remain.
            if (this.activePPIndex >= this.storedPowers.Count) {
                this.activePPIndex = this.storedPowers.Count - 1;
            }
        }

        /// <summary>
        /// Wraps from the last power to the first; with none stored the index is reset to -1.
        /// </summary>
        public void cyclePaddlePowerFoward() {
            if (this.storedPowers.Count <= 0) {
                this.activePPIndex = -1;
                return;
            } else {
                this.activePPIndex++;
                if (this.activePPIndex >= this.storedPowers.Count) {
                    this.activePPIndex = 0;
                }
            }
        }

        /// <summary>
        /// Wraps from the first power to the last; with none stored the index is reset to -1.
        /// </summary>
        public void cyclePaddlePowerBackward() {
            if (this.storedPowers.Count <= 0) {
                this.activePPIndex = -1;
                return;
            } else {
                this.activePPIndex--;
                if (this.activePPIndex < 0) {
                    this.activePPIndex = this.storedPowers.Count - 1;
                }
            }
        }

    }
}
namespace Pongout.ParticleSystems {
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Graphics;
  using global::Pongout.StateManager;
  using System;
  using System.Collections.Generic;
  using System.Linq;


    /// <summary>
    /// Short burst of violet smoke particles that slow to a stop over their lifetime.
    /// </summary>
    public class LifeHitSystem : ParticleSystem
    {
        public LifeHitSystem(GameScreen screen, int howManyEffects)
            : base(screen, howManyEffects)
        {
        }

        /// <summary>
        /// Sets the spread of speed, lifetime, scale, count and spin for each burst; the
        /// acceleration range is zero because InitializeParticle replaces the acceleration anyway.
        /// </summary>
        protected override void InitializeConstants()
        {
            textureFilename = "Particles\\smoke";

            minInitialSpeed = 5;
            maxInitialSpeed = 10;

            minAcceleration = 0.0f;
            maxAcceleration = 0.0f;

            minLifetime = 0.75f;
            maxLifetime = 1.75f;

            minScale = .05f;
            maxScale = .4f;

            minNumParticles = 6;
            maxNumParticles = 12;

            minRotationSpeed = -MathHelper.PiOver2;
            maxRotationSpeed = MathHelper.Pi;


            spriteBlendMode = BlendState.NonPremultiplied;

        }

        protected override void InitializeParticle(Particle p, Vector2 where)
        {
            base.InitializeParticle(p, where);

            // Constant deceleration that brings each particle to rest at the end of its life; e.g.
            // velocity 8 with lifetime 1 s gives acceleration -8.
            p.Acceleration = -p.Velocity / p.Lifetime;
            p.Color = Color.Violet;
        }
    }
}
namespace Pongout.Objects.Obstacles {
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using global::Pongout.Physics;
using global::Pongout.Sound;
using global::Pongout.World;
using System;

    /// <summary>
    /// Triangle obstacle that repeatedly fades out, stays hidden for a random delay, then turns to
    /// a random facing while fading back in, and bounces balls only while mostly opaque.
    /// </summary>
    public class FadingTriangle : Obstacle {

        /// <summary>
        /// Starts fully shown with no fade running, so the first phase change is a fade-out.
        /// </summary>
        bool fadedIn = true, fadingIn = false, fadingOut = false;
        /// <summary>
        /// Alpha change per update; a fade takes about 255 / rateOfFade updates, about 128 at the
        /// default 2.
        /// </summary>
        private byte rateOfFade;
        private int minDelay, maxDelay;
        /// <summary>
        /// The next phase starts at previousTime + phaseChangeTime; both start at zero, so the
        /// first update already begins fading out.
        /// </summary>
        private TimeSpan previousTime, phaseChangeTime;
        private PongoutData.POINT_FACING currentDirection = PongoutData.POINT_FACING.Top, newDirection;
        private double radiansPerUnitTime, currentRotationRad;
        /// <summary>
        /// Running total of completed turns in degrees, used to snap the rotation exactly at the
        /// end of each fade-in.
        /// </summary>
        private double oldDegrees = 0;
        private double deg;

        /// <summary>
        /// Both copy the base tint; only tintIn's alpha is animated, while tintOut gets a fixed
        /// alpha at draw time.
        /// </summary>
        Color tintIn, tintOut;


        public FadingTriangle(Vector2 pos)
            : base(pos, 101, 100, 0, 1) {
            tintIn = tint;
            tintOut = tint;
            this.rateOfFade = 2;
            this.minDelay = 2;
            this.maxDelay = 4;
            poly = new EquilateralTriangle(Width, Height, PongoutData.POINT_FACING.Top);
            // Centres the collision triangle on the middle of the obstacle's bounds.
            this.poly.centerOn(new Vector2(this.Width, this.Height) / 2f + this.Position);
        }

        public FadingTriangle(Vector2 pos, int minDelay, int maxDelay)
            : base(pos, 101, 100, 0, 1) {
            tintIn = tint;
            tintOut = tint;
            this.minDelay = minDelay;
            this.maxDelay = maxDelay;

            this.rateOfFade = 2;

            poly = new EquilateralTriangle(Width, Height, PongoutData.POINT_FACING.Top);
            this.poly.centerOn(new Vector2(this.Width, this.Height) / 2f + this.Position);
            this.setInitDirection();
        }

        public FadingTriangle(Vector2 pos, int minDelay, int maxDelay, byte rateOfFade)
            : base(pos, 101, 100, 0, 1) {
            tintIn = tint;
            tintOut = tint;
            this.minDelay = minDelay;
            this.maxDelay = maxDelay;
            this.rateOfFade = rateOfFade;

            poly = new EquilateralTriangle(Width, Height, PongoutData.POINT_FACING.Top);
            this.poly.centerOn(new Vector2(this.Width, this.Height) / 2f + this.Position);
            this.setInitDirection();
        }

        private void setInitDirection() {
        }

        /// <summary>
        /// Picks a random facing from values 1 to 4 (Next excludes its upper bound), turns the
        /// collision triangle to it, and sets up the turn that the fade-in will animate.
        /// </summary>
        private void findRotation() {
            int topNum = Obstacle.randNum.Next(1, 5);
            this.newDirection = (PongoutData.POINT_FACING)topNum;
            if (topNum == 1) {
                // Value 1 is treated as 5 so the difference from the current facing wraps; e.g.
                // current 2 and new 1 gives 5 - 2 = 3, a 90 degree turn.
                topNum = 5;
            }
            int facingDiff = (topNum - (int)this.currentDirection);
            this.currentDirection = this.newDirection;
            ((EquilateralTriangle)this.poly).PointFacing = this.currentDirection;

            this.deg = 0;
            // Differences of ±2 turn 180, -1 or 3 turn 90, 1 turns -90, and any other value,
            // including no change, gives 0.
            if (facingDiff == 2 || facingDiff == -2) {
                this.deg = 180;
            } else if (facingDiff == -1 || facingDiff == 3) {
                this.deg = 90;
            } else if (facingDiff == 1) {
                this.deg = -90;
            }

            SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("FadeShortRotate");
            // Spreads the turn across the fade-in; at rate 2 a 90 degree turn is 2 * 90 / 255,
            // about 0.71 degrees per update, over about 128 updates.
            double degreesPerUpdate = this.rateOfFade * this.deg / 255d;
            this.radiansPerUnitTime = degreesPerUpdate * Math.PI / 180;
        }

        public override void update(GameTime time) {
            //check if we need to switch from in to out, or vice versa
            if (!this.fadingIn && !this.fadingOut && this.previousTime + this.phaseChangeTime <= time.TotalGameTime) {
                if (this.fadedIn) {
                    this.fadingOut = true;
                } else {
                    this.fadingIn = true;
                    this.findRotation();
                }
            }

            if (this.fadingIn) {
                // The byte values are added as ints, so the limit is tested before the byte could
                // wrap past 255.
                if (this.tintIn.A + this.rateOfFade >= 255) {
                    this.setTime(time);
                    this.tintIn.A = 255;
                    this.fadingIn = false;
                    this.fadedIn = true;
                    radiansPerUnitTime = 0;
                    // Setting the rotation from the accumulated total removes drift left by the
                    // per-update steps.
                    this.oldDegrees = oldDegrees + this.deg;
                    this.currentRotationRad = oldDegrees * Math.PI / 180;
                } else {
                    currentRotationRad += radiansPerUnitTime;
                    this.tintIn.A += this.rateOfFade;
                }
            } else if (this.fadingOut) {
                // Tested as ints, so the alpha is clamped at 0 instead of wrapping below zero.
                if (this.tintIn.A - this.rateOfFade <= 0) {
                    this.setTime(time);
                    this.tintIn.A = 0;
                    this.PhysicalInfo.Collideable = false;
                    this.fadingOut = false;
                    this.fadedIn = false;
                } else {
                    this.tintIn.A -= this.rateOfFade;
                }
            }

            // Run after the phase code each update, so this threshold decides collision,
            // overriding the assignment made when a fade-out ends.
            if (this.tintIn.A > 150) {
                this.PhysicalInfo.Collideable = true;
            } else {
                this.PhysicalInfo.Collideable = false;
            }



            if (!this.fadedIn && !this.fadingOut && !this.fadingIn &&  this.phaseChangeTime > this.previousTime + new TimeSpan(0, 0, 10)) {
                this.fadingOut = true;
            }
        }

        /// <summary>
        /// The delay is a whole number of seconds from minDelay up to but excluding maxDelay, so
        /// the defaults 2 and 4 give 2 or 3 s; equal bounds give minDelay, and minDelay above
        /// maxDelay makes Next throw.
        /// </summary>
        private void setTime(GameTime time) {
            this.phaseChangeTime = new TimeSpan(0, 0, Obstacle.randNum.Next(this.minDelay, this.maxDelay));
            this.previousTime = time.TotalGameTime;
        }

        /// <summary>
        /// Draws the outer frame with the fading tint and the inner frame at a fixed low alpha,
        /// both rotated by the current angle, onto the unshifted bounds.
        /// </summary>
        public override void draw(SpriteBatch sBatch) {
            if (!this.visible) {
                return;
            }
            // The sheet is picked by this obstacle's sprite sheet type.
            var loadedSheet = AnimatedObject.spriteSheetList[(int)this.sSType];

            Rectangle outerSource = loadedSheet.SourceRectangle(0);
            Rectangle innerSource = loadedSheet.SourceRectangle(1);
            Rectangle boundSmall = this.Bounds;
            boundSmall.X = boundSmall.X / 2;
            boundSmall.Y = boundSmall.Y / 2;

            sBatch.Draw(loadedSheet.Texture, // texture
                Bounds, // destination rectangle
                outerSource, // source rectangle in the sheet
                this.tintIn,
                (float)currentRotationRad,
                new Vector2(this.Width / 2f, this.Height / 2f) / 4f,
                SpriteEffects.None,
                0);

            sBatch.Draw(loadedSheet.Texture, // texture
                Bounds, // destination rectangle
                innerSource, // source rectangle in the sheet
                new Color(this.tintOut, (byte)25),
                (float)currentRotationRad,
                new Vector2(this.Width / 2f, this.Height / 2f) / 4f,
                SpriteEffects.None,
                0);
        }

        /// <summary>
        /// Camera version: converts world position to screen by subtracting the camera's world
        /// position and adding its screen position.
        /// </summary>
        public override void draw(SpriteBatch sBatch, Camera cam) {
            if (!this.visible) {
                return;
            }
            var loadedSheet = AnimatedObject.spriteSheetList[(int)this.sSType];

            Rectangle outerSource = loadedSheet.SourceRectangle(0);
            Rectangle innerSource = loadedSheet.SourceRectangle(1);
            Rectangle boundSmall = this.Bounds;
            boundSmall.X = boundSmall.X / 2;
            boundSmall.Y = boundSmall.Y / 2;

            Rectangle dest = this.Bounds;
            dest.X = (int)(this.X - cam.WorldPosition.X + cam.ScreenPosition.X);
            dest.Y = (int)(this.Y - cam.WorldPosition.Y + cam.ScreenPosition.Y);

            Rectangle innerDest = this.Bounds;
            innerDest.X = (int)(this.X - cam.WorldPosition.X + cam.ScreenPosition.X);
            innerDest.Y = (int)(this.Y - cam.WorldPosition.Y + cam.ScreenPosition.Y);

            // SpriteBatch puts the origin at the destination point, so with the origin at the
            // sprite's middle the destination is moved half a size forward to keep the triangle
            // where it stands.
            dest.X += (int)Width / 2;
            dest.Y += (int)Width / 2;

            innerDest.X += (int)Width / 2;
            innerDest.Y += (int)Width / 2;


            sBatch.Draw(loadedSheet.Texture, // texture
                dest, // destination rectangle
                outerSource, // source rectangle in the sheet
                this.tintIn,
                (float)currentRotationRad,
                new Vector2(this.Width / 2f, this.Height / 2f),
                SpriteEffects.None,
                0);

            sBatch.Draw(loadedSheet.Texture, // texture
                innerDest, // destination rectangle
                innerSource, // source rectangle in the sheet
                new Color(this.tintOut, (byte)50),
                (float)currentRotationRad,
                new Vector2(this.Width / 2f, this.Height / 2f ),
                SpriteEffects.None,
                0);
        }

        /// <summary>
        /// Pushes the ball out of the triangle and reflects its velocity about the closest edge's
        /// normal.
        /// </summary>
        public override void doActoin(Ball workingBall, GameTime time, CollisionResult collision) {
            this.poly.getClosestEdge(workingBall.poly.CenterPoint);

            // Rotating the edge direction (x, y) to (y, -x) gives its normal; which side it points
            // to follows the edge's direction.
            Vector2 n = new Vector2(collision.closestEdge.Line.Y, -collision.closestEdge.Line.X);
            Vector2 v = this.poly.getClosestEdge(workingBall.poly.CenterPoint).Line;

            n.Normalize();
            // Near-zero components are snapped to 0 after normalizing so reflections off
            // axis-aligned edges stay exactly axis-aligned.
            if (Math.Abs(n.Y) < .01) {
                n.Y = 0;
            }
            if (Math.Abs(n.X) < .01) {
                n.X = 0;
            }

            // Moves the ball one unit along the normal, before the velocity changes.
            workingBall.moveBy(n);//bring the ball out of the triangle

            // E.g. an edge line (10, 0) gives n = (0, -1), and velocity (3, 4) reflects to (3,
            // -4).
            workingBall.PhysicalInfo.Velocity = Vector2.Reflect(workingBall.PhysicalInfo.Velocity, n);
            workingBall.HadACollision = true;
        }

    }
}
