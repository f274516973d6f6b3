/*
 * Runs the player-select menu, where up to four seats are filled by gamepads pressing Start, by a
 * keyboard A join, or by AI chosen through a difficulty popup. Each seat is a Spot struct kept in
 * a four-entry array, and gamepads move between that array and a pool of unjoined controllers as
 * players join, leave or unplug. Update recomputes which buttons are enabled from the seats each
 * frame. HandleInput first makes sure some component is selected, then moves the selection,
 * handles joins and leaves, and forwards menu select. Draw renders each seat's box text and also
 * re-centres that seat's AI button. Next copies the seats and player count into the shared game
 * settings before opening the game select screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Pongout.Input;

namespace Pongout.Screens
{
    /// <summary>
    /// One seat on the select screen; as a struct it is copied on read, so edits must be written
    /// back into the spots array.
    /// </summary>
    public struct Spot
    {
        public PongoutData.Player_Choice choice;
        public Gamer gamer;
        public Controler control;
        /// <summary>
        /// Zero-based seat index; drawing adds one for the shown player number and picks the seat
        /// colour from it.
        /// </summary>
        public int SpotNumber;

        /// <summary>
        /// Top-left corner of the seat's background panel; drawBox centres the seat text and AI
        /// button on this panel.
        /// </summary>
        public Vector2 boxTopLeft;
        /// <summary>
        /// The add/remove AI button belonging to this seat, attached in LoadContent.
        /// </summary>
        public TextButton aiBtn;

        /// <summary>
        /// Starts the seat empty, with no gamer, no controller and no button.
        /// </summary>
        public Spot(int num)
        {
            this.choice = PongoutData.Player_Choice.None;
            this.gamer = null;
            this.control = null;
            this.SpotNumber = num;

            this.boxTopLeft = Vector2.Zero;
            this.aiBtn = null;
        }
    }

    class GoodPlayerSelectScreen : GoodMenuScreen
    {
        SpriteFont smallFont;
        SpriteFont bigFont;

        TextButton oneAI;
        TextButton twoAI;
        TextButton threeAI;
        TextButton fourAI;

        BackGroundButton next;
        BackGroundButton back;

        Texture2D StartImage;
        Texture2D PSelectBG;

        //Controllers
        List<Controler> unUsedControllers;

        /// <summary>
        /// Four seats, indexed the same as their SpotNumber.
        /// </summary>
        Spot[] spots;

        public GoodPlayerSelectScreen()
            : base()
        {
            //Set up controllers
            this.spots = new Spot[4];
            unUsedControllers = new List<Controler>();

            // One seat and one controller are made for each of PlayerIndex One to Four, with every
            // controller starting in the unjoined pool.
            for (int i = 0; i < 4; i++)
            {
                this.spots[i] = new Spot(i);
                this.unUsedControllers.Add(new Controler((PlayerIndex)i));
            }

            //1st PLayer
            this.spots[0].boxTopLeft = new Vector2(170, 335);
            //2nd player
            this.spots[1].boxTopLeft = new Vector2(810, 335);
            //3rd Player
            this.spots[2].boxTopLeft = new Vector2(491, 230);
            //4th player
            this.spots[3].boxTopLeft = new Vector2(491, 440);
        }


        public override void LoadContent()
        {
            base.LoadContent();

            StartImage = screenContent.Load<Texture2D>("StartButton");
            PSelectBG = screenContent.Load<Texture2D>("GUI\\Panels\\playerSelect");

            smallFont = screenContent.Load<SpriteFont>("GUI\\smallFont");
            bigFont = screenContent.Load<SpriteFont>("GUI\\mainMenuFont");

            Texture2D headerImg = screenContent.Load<Texture2D>("GUI\\header");
            // Title header centred near the top of the screen.
            HeaderPanel title = new HeaderPanel(new Vector2(600, 95), bigFont, "Player Select", headerImg);
            this.addComponenet(title);

            // A background panel is drawn at each of the four seat positions; the seat text is
            // drawn over it later in Draw.
            ImagePanel playerBg = new ImagePanel(this.spots[0].boxTopLeft, PSelectBG);
            this.addComponenet(playerBg);

            playerBg = new ImagePanel(this.spots[1].boxTopLeft, PSelectBG);
            this.addComponenet(playerBg);

            playerBg = new ImagePanel(this.spots[2].boxTopLeft, PSelectBG);
            this.addComponenet(playerBg);

            playerBg = new ImagePanel(this.spots[3].boxTopLeft, PSelectBG);
            this.addComponenet(playerBg);

            Texture2D btnImg = screenContent.Load<Texture2D>("GUI\\Buttons\\small");
            // Only the first AI button starts enabled, though Update sets all four to enabled on
            // its first pass and disables them again only for seats held by a human.
            oneAI = new TextButton(new Vector2(414, 328), "Add AI", smallFont);
            oneAI.Selected += new EventHandler<PlayerIndexEventArgs>(oneSelect);
            this.addComponenet(oneAI);

            twoAI = new TextButton(new Vector2(714, 328), "Add AI", smallFont);
            twoAI.IsEnabled = false;
            twoAI.Selected += new EventHandler<PlayerIndexEventArgs>(twoSelect);
            this.addComponenet(twoAI);

            threeAI = new TextButton(new Vector2(414, 478), "Add AI", smallFont);
            threeAI.IsEnabled = false;
            threeAI.Selected += new EventHandler<PlayerIndexEventArgs>(threeSelect);
            this.addComponenet(threeAI);

            fourAI = new TextButton(new Vector2(714, 478), "Add AI", smallFont);
            fourAI.IsEnabled = false;
            fourAI.Selected += new EventHandler<PlayerIndexEventArgs>(fourSelect);
            this.addComponenet(fourAI);

            // Linking each seat to its button lets Update, drawBox and menu movement reach a
            // button through its seat.
            spots[0].aiBtn = oneAI;
            spots[1].aiBtn = twoAI;
            spots[2].aiBtn = threeAI;
            spots[3].aiBtn = fourAI;

            back = new BackGroundButton(new Vector2(924, 580), "Back", smallFont, btnImg);
            this.addComponenet(back);
            back.Selected += new EventHandler<PlayerIndexEventArgs>(backSelect);

            next = new BackGroundButton(new Vector2(734, 580), "Next", smallFont, btnImg);
            this.addComponenet(next);
            next.Selected += new EventHandler<PlayerIndexEventArgs>(nextSelect);
            // Next stays disabled until Update finds at least one filled seat.
            next.IsEnabled = false;

            //Layout buttons
            oneAI.RightConnection = twoAI;
            oneAI.DownConnection = threeAI;

            twoAI.LeftConnection = oneAI;
            twoAI.DownConnection = fourAI;

            threeAI.RightConnection = fourAI;
            threeAI.UpConnection = oneAI;
            threeAI.DownConnection = next;

            fourAI.UpConnection = twoAI;
            fourAI.LeftConnection = threeAI;
            fourAI.DownConnection = back;
            fourAI.RightConnection = back;

            back.UpConnection = fourAI;
            back.LeftConnection = next;

            next.UpConnection = twoAI;
            next.RightConnection = back;
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The enabled flags are rebuilt from scratch every frame, so the loop below only has
            // to turn off what the current seats forbid.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            oneAI.IsEnabled = true;
            twoAI.IsEnabled = true;
            threeAI.IsEnabled = true;
            fourAI.IsEnabled = true;
            next.IsEnabled = false;

            // Unjoined pads are updated here so their Start presses can be seen in HandleInput;
            // joined pads are updated through their seat below.
            foreach (Controler c in unUsedControllers)
            {
                c.update();
            }

            for (int i = 0; i < 4; i++)
            {
                // Copy of the struct; changes made to s reach the array only through the
                // write-back at the end of the loop.
                Spot s = this.spots[i];

                if (s.control != null)
                    s.control.update();

                // Any filled seat, human or AI, is enough to allow Next.
                if (s.choice != PongoutData.Player_Choice.None)
                    next.IsEnabled = true;

                // AI seats keep their button enabled so it can be used to remove the AI; only
                // human seats lock it.
                if (s.choice == PongoutData.Player_Choice.Humman)
                {
                    //A human occupies this spot, so no AI can be added here
                    switch (s.SpotNumber)
                    {
                        case 0:
                            oneAI.IsEnabled = false;
                            break;
                        case 1:
                            twoAI.IsEnabled = false;
                            break;
                        case 2:
                            threeAI.IsEnabled = false;
                            break;
                        case 3:
                            fourAI.IsEnabled = false;
                            break;
                    }

                    // An unplugged pad frees its seat and returns to the pool, so plugging it back
                    // in and pressing Start rejoins it as a new player.
                    if (!s.control.isConnected())
                    {
                        //Controller was unplugged -> free the spot
                        unUsedControllers.Add(s.control);
                        s.gamer = null;
                        s.control = null;
                        s.choice = PongoutData.Player_Choice.None;
                    }
                    else
                    {
                        // The signed-in gamer is re-read each frame for the pad's PlayerIndex; if
                        // none is found drawBox falls back to the Player N label.
                        s.gamer = Gamer.SignedInGamers[s.control.Player];
                    }
                }

                // Without this write-back the unplug reset and gamer refresh made on the copy
                // would be lost.
                this.spots[i] = s;
            }
        }

        void backSelect(object sender, PlayerIndexEventArgs e)
        {
            // Back simply closes this screen; seats are not saved.
            this.ExitScreen();
        }

        /// <summary>
        /// Indicates player is ready to go.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void nextSelect(object sender, PlayerIndexEventArgs e)
        {
            // The settings receive the same array object, not a copy, so they hold the seats as
            // they stand at this moment and share later edits made through this screen.
            Pongout.Instance.GameSettings.PlayerInfos = this.spots;

            // Counts every filled seat, AI included.
            int numPlayers = 0;
            // For example a human in seat 0 and a Hard AI in seat 2 counts 2 and gives TwoPlayer
            // mode.
            foreach (Spot s in this.spots)
            {
                if (s.choice != PongoutData.Player_Choice.None)
                    ++numPlayers;
            }

            Pongout.Instance.GameSettings.NumberOfPlayers = numPlayers;
            switch (numPlayers)
            {
                case 0:
                    Pongout.Instance.GameSettings.PlayerMode = PongoutData.Game_Mode.None;
                    break;
                case 1:
                    Pongout.Instance.GameSettings.PlayerMode = PongoutData.Game_Mode.OnePlayer;
                    break;
                case 2:
                    Pongout.Instance.GameSettings.PlayerMode = PongoutData.Game_Mode.TwoPlayer;
                    break;
                case 3:
                    Pongout.Instance.GameSettings.PlayerMode = PongoutData.Game_Mode.ThreePlayer;
                    break;
                case 4:
                    Pongout.Instance.GameSettings.PlayerMode = PongoutData.Game_Mode.FourPlayer;
                    break;
            }
            
            // The game select screen is stacked on top, so backing out of it returns here with the
            // seats unchanged.
            this.ScreenManager.AddScreen(new GameSelectScreen(), ControllingPlayer);
        }

        /// <summary>
        /// Checks whether at least the given number of gamepads is connected
        /// </summary>
        bool EnoughPlayers(int players)
        {
            // Counts how many of the four gamepad indices report a connected pad; for example with
            // pads on One and Three, EnoughPlayers(2) is true and EnoughPlayers(3) is false.
            int valids = 0;

            GamePadState pOne = GamePad.GetState(PlayerIndex.One);
            if (pOne.IsConnected)
                ++valids;

            GamePadState pTwo = GamePad.GetState(PlayerIndex.Two);
            if (pTwo.IsConnected)
                ++valids;

            GamePadState pThree = GamePad.GetState(PlayerIndex.Three);
            if (pThree.IsConnected)
                ++valids;

            GamePadState pFour = GamePad.GetState(PlayerIndex.Four);
            if (pFour.IsConnected)
                ++valids;

            return (valids >= players);
        }

        public override void Draw(GameTime gameTime)
        {
            // The base draws the panels and buttons first, so the seat text below lands on top of
            // them.
            base.Draw(gameTime);

            SpriteBatch sBatch = ScreenManager.SpriteBatch;
            // Non-premultiplied blending is used for the seat text and the Start image drawn in
            // this pass.
            sBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Every seat is drawn, empty ones included, since empty seats show the join prompt.
            foreach (Spot s in spots)
            {
                this.drawBox(s, sBatch);
            }

            sBatch.End();

        }

        /// <summary>
        /// Draws the player info box of the given spot
        /// </summary>
        /// <param name="s">Spot whose box is drawn (box position is its TOP LEFT)</param>
        private void drawBox(Spot s, SpriteBatch sBatch)
        {
            // White is the fallback colour; filled seats take the seat colour, and the default
            // case below turns empty seats back to white.
            Color stringColor = Color.White;
            Vector2 center = s.boxTopLeft;
            // Integer half sizes of the panel texture give its centre, e.g. a 300 by 200 panel at
            // (170, 335) would centre at (320, 435).
            center.X += PSelectBG.Width / 2;
            center.Y += PSelectBG.Height / 2;

            //Colorize and center the add AI text
            int sWidth;
            int sHeight;
            TextButton aiCompItem = s.aiBtn;
            // The AI button is moved every draw so its current text, Add AI or Remove AI, stays
            // centred under the seat label, replacing the position it was given in LoadContent.
            sWidth = (int)this.smallFont.MeasureString(aiCompItem.Text).X;
            sHeight =  (int)this.smallFont.MeasureString(aiCompItem.Text).Y;
            Vector2 pos = center;
            pos.X -= sWidth / 2;
            aiCompItem.Position = pos;
            switch (s.SpotNumber)
            {
                case 0:
                    stringColor = Color.Cyan;
                    break;
                case 1:
                    stringColor = Color.Red;
                    break;
                case 2:
                    stringColor = Color.Yellow;
                    break;
                case 3:
                    stringColor = Color.LimeGreen;
                    break;
            }

            string outString = "kfkfkfk";
            switch (s.choice)
            {
                case PongoutData.Player_Choice.EasyAI:
                    // Labels are one-based, so seat index 2 with Easy AI reads Easy AI 3.
                    outString = "Easy AI " + (s.SpotNumber + 1);
                    break;
                case PongoutData.Player_Choice.MediumAI:
                    outString = "Medium AI " + (s.SpotNumber + 1);
                    break;
                case PongoutData.Player_Choice.HardAI:
                    outString = "Hard AI " + (s.SpotNumber + 1);
                    break;
                case PongoutData.Player_Choice.Humman:
                    // A human with no signed-in gamer is shown by seat number, otherwise by
                    // gamertag.
                    if (s.gamer == null)
                    {
                        outString = "Player " + (s.SpotNumber + 1);
                    }
                    else
                    {
                        outString = s.gamer.Gamertag;
                    }
                    break;
                default:
                    stringColor = Color.White;
                    break;
            }
            

            //Measure the width of the Start text
            sWidth = (int)this.smallFont.MeasureString(outString).X;
            // This height also places the join prompt below, so both branches put their text one
            // line above the panel centre.
            sHeight = (int)this.smallFont.MeasureString(outString).Y;
            
            if (s.choice == PongoutData.Player_Choice.None)
            {
                string one = "Press ";
                string two = "to Join";

                // The prompt is three pieces, the word Press, the Start button image and the words
                // to Join, and their summed width centres the whole line.
                sWidth = (int)this.smallFont.MeasureString(one).X +
                    (int)this.smallFont.MeasureString(two).X +
                    this.StartImage.Width;
                Vector2 start = center;
                start.X -= sWidth / 2;
                start.Y -= sHeight;
                sBatch.DrawString(this.smallFont, one, start, stringColor);
                // Each piece starts where the previous one ended, so the Start image sits between
                // the two words.
                start.X += this.smallFont.MeasureString(one).X;
                sBatch.Draw(this.StartImage, start, Color.White);
                start.X += this.StartImage.Width;
                sBatch.DrawString(this.smallFont, two, start, stringColor);
            }
            else
            {
                Vector2 start = center;
                start.X -= sWidth / 2;
                start.Y -= sHeight;
                sBatch.DrawString(this.smallFont, outString, start, stringColor);
            }
        }

        public override void HandleInput(StateManager.InputState input)
        {
            // A selection must exist before movement runs, since movement decides where to go from
            // the current selection.
            this.guarenteeSelectedComp();
            HandleMenuMovement(input);

            PlayerIndex id;

            //Check for player Joins
            for (int i = 0; i < unUsedControllers.Count; ++i)
            {
                Controler c = this.unUsedControllers[i];

                if (c.firstPressed(Buttons.Start))
                {
                    //Get rid of the player index
                    if (playerJoin(c))
                    {
                        // Removing shifts the later pads down by one, so i is stepped back to test
                        // the pad that moved into this index; e.g. with pads A, B, C, A joins and
                        // B is tested next at index 0.
                        this.unUsedControllers.RemoveAt(i);
                        --i;
                    }
                }
            }

            //Player Join 1 -> reserved for keyboard.
            if (input.IsNewKeyPress(Keys.A, null, out id))
            {
                if (this.unUsedControllers.Count > 0)
                {
                    Controler unused = this.unUsedControllers[0];
                    // playerJoin returns false when all four seats are full, in which case the
                    // controller stays in the pool.
                    if (this.playerJoin(unused))
                    {
                        this.unUsedControllers.Remove(unused);
                        if (this.selectedComp != null)
                            this.selectedComp.IsSelected = false;
                        // Clearing the selection lets guarenteeSelectedComp pick a new one next
                        // frame, after Update has disabled the button of the newly filled seat.
                        this.selectedComp = null;
                    }
                }
            }

            //Player Quit -> Player 1 is reset if 2-4 quit, if we go back to main menu it's not an issue because we create new entry variables
            //anyway (i.e. we don't accidentially remove them from the entry list after we're done.
            if (input.IsNewKeyPress(Keys.B, null, out id) || input.IsNewKeyPress(Keys.Escape, null, out id))
            {
                // Seats are searched from index 3 down and the first human found is taken, so the
                // latest-placed human leaves first; setting i to -1 ends the loop.
                Spot player = new Spot();
                int index = 0;
                for (int i = 3; i >= 0; --i)
                {
                    if (this.spots[i].choice == PongoutData.Player_Choice.Humman)
                    {
                        player = this.spots[i];
                        index = i;
                        i = -1;
                    }
                }

                // With no human seated, B or Escape leaves the screen instead of freeing a seat.
                if (player.choice != PongoutData.Player_Choice.Humman)
                {
                    //Instead of disabling...back out to main screen by making this a blocking input event.
                    OnCancel(id);
                }
                else
                {
                    // The freed seat's controller returns to the pool and can rejoin with Start;
                    // the edited copy is written back to the array below.
                    this.unUsedControllers.Add(player.control);
                    player.gamer = null;
                    player.control = null;
                    player.choice = PongoutData.Player_Choice.None;
                    player.aiBtn.IsSelected = false;
                    this.spots[index] = player;
                }
            }
            else if(input.IsMenuCancel(ControllingPlayer, out id) && this.notPlaying(ControllingPlayer))
            {
                //Instead of disabling...back out to main screen by making this a blocking input event.
                OnCancel(id);
            }

            // A joined pad pressing B frees its own seat and returns to the pool; these edits go
            // straight into the array, so no write-back is needed.
            for (int i = 0; i < this.spots.Length; i++)
            {
                if (this.spots[i].control != null && this.spots[i].control.firstPressed(Buttons.B))
                {
                    unUsedControllers.Add(this.spots[i].control);
                    this.spots[i].gamer = null;
                    this.spots[i].control = null;
                    this.spots[i].choice = PongoutData.Player_Choice.None;
                }
            }


            if (input.IsMenuSelect(ControllingPlayer, out id))
            {
                // Select is passed on as player one regardless of which player pressed it.
                this.OnSelectEntry(PlayerIndex.One);
            }
        }

        /// <summary>
        /// Moves the selection by hand so it only lands on enabled buttons, falling back to Next or
        /// Back when the target is disabled.
        /// </summary>
        private void HandleMenuMovement(StateManager.InputState input)
        {
            TextButton selected = (TextButton)this.selectedComp;
            if (selected == this.fourAI) //On FOURAI BUTTON
            {
                // Down from the fourth AI button goes to Next when it is enabled, otherwise to
                // Back.
                if (input.IsMenuDown(this.ControllingPlayer))
                {
                    if (this.next.IsEnabled)
                    {
                        this.selectComponenet(next);
                    }
                    else
                    {
                        this.selectComponenet(back);
                    }
                }
                else if (input.IsMenuLeft(this.ControllingPlayer) && this.oneAI.IsEnabled)
                {
                    this.selectComponenet(oneAI);
                }
                else if (input.IsMenuRight(this.ControllingPlayer) && this.twoAI.IsEnabled)
                {
                    this.selectComponenet(twoAI);
                }
                else if ( input.IsMenuUp(this.ControllingPlayer) && this.threeAI.IsEnabled)
                {
                     this.selectComponenet(threeAI);
                }
            }
            else if (selected == this.next)
            {
                if (input.IsMenuUp(this.ControllingPlayer))
                {
                    // Up from Next or Back goes to the highest-numbered seat whose AI button is
                    // enabled; if none is enabled the selection stays put.
                    for (int i = spots.Length - 1; i >= 0; --i)
                    {
                        if (this.spots[i].aiBtn.IsEnabled)
                        {
                            this.selectComponenet(this.spots[i].aiBtn);
                            break;
                        }
                    }
                }
                else if (input.IsMenuRight(this.ControllingPlayer))
                {
                    this.selectComponenet(back);
                }
            }
            else if (selected == this.back)
            {
                if (input.IsMenuUp(this.ControllingPlayer))
                {
                    for (int i = spots.Length - 1; i >= 0; --i)
                    {
                        if (this.spots[i].aiBtn.IsEnabled)
                        {
                            this.selectComponenet(this.spots[i].aiBtn);
                            break;
                        }
                    }
                }
                else if (input.IsMenuLeft(this.ControllingPlayer) && this.next.IsEnabled)
                {
                    this.selectComponenet(next);
                }
            }
            else
            {
                //Add button is selected -> goto 4AI button
                if (input.IsMenuDown(this.ControllingPlayer))
                {
                    if (this.fourAI.IsEnabled)
                    {
                        this.selectComponenet(fourAI);
                    }
                    else if (this.next.IsEnabled)
                    {
                        this.selectComponenet(next);
                    }
                    else
                    {
                        this.selectComponenet(back);
                    }
                }
                else if (input.IsMenuLeft(this.ControllingPlayer) && this.oneAI.IsEnabled)
                {
                    this.selectComponenet(oneAI);
                }
                else if (input.IsMenuRight(this.ControllingPlayer) && this.twoAI.IsEnabled)
                {
                    this.selectComponenet(twoAI);
                }
                else if (input.IsMenuUp(this.ControllingPlayer) && this.threeAI.IsEnabled)
                {
                    this.selectComponenet(threeAI);
                }
            }
        }

        /// <summary>
        /// Clearing the old component's flag first keeps only one component marked selected at a
        /// time.
        /// </summary>
        private void selectComponenet(MenuComponent comp)
        {
            if (this.selectedComp != null)
                this.selectedComp.IsSelected = false;

            this.selectedComp = comp;
            this.selectedComp.IsSelected = true;
        }

        private void guarenteeSelectedComp()
        {
            // With nothing selected, the first enabled AI button in seat order is chosen, then
            // Next, then Back as the last fallback.
            if (this.selectedComp == null)
            {
                foreach (Spot s in this.spots)
                {
                    if (s.aiBtn.IsEnabled)
                    {
                        this.selectComponenet(s.aiBtn);
                        break;
                    }
                }

                if (this.selectedComp == null)
                {
                    if (this.next.IsEnabled)
                    {
                        this.selectComponenet(this.next);
                        return;
                    }
                    else
                    {
                        this.selectComponenet(this.back);
                        return;
                    }
                }
            }
            else if (!this.selectedComp.IsEnabled)
            {
                this.selectedComp.IsSelected = false;
                this.selectedComp = null;
            }
        }

        #region Button Callbacks

        /// <summary>
        /// Player 1 hit the add button...popup our choice window
        /// </summary>
        void oneSelect(object sender, PlayerIndexEventArgs e)
        {
            // An empty seat opens the difficulty popup for seat 0, and the choice comes back
            // through aiSelected.
            if (this.spots[0].choice == PongoutData.Player_Choice.None)
            {
                AIDifficultyScreen popup = new AIDifficultyScreen(0);
                this.ScreenManager.AddScreen(popup, this.ControllingPlayer);
                popup.DifficultySelected += new EventHandler<AISelectEventArgs>(aiSelected);
            }
            else
            {
                // A filled seat is cleared instead; while a human holds seat 0 Update disables
                // this button, so this branch normally removes an AI.
                Spot s = this.spots[0];
                s.choice = PongoutData.Player_Choice.None;
                s.gamer = null;
                s.control = null;
                this.spots[0] = s;
                oneAI.Text = "Add AI";
            }
        }

        /// <summary>
        /// Player 2 hit the add button...popup our choice window
        /// </summary>
        void twoSelect(object sender, PlayerIndexEventArgs e)
        {
            if (this.spots[1].choice == PongoutData.Player_Choice.None)
            {
                AIDifficultyScreen popup = new AIDifficultyScreen(1);
                this.ScreenManager.AddScreen(popup, this.ControllingPlayer);
                popup.DifficultySelected += new EventHandler<AISelectEventArgs>(aiSelected);
            }
            else
            {
                Spot s = this.spots[1];
                s.choice = PongoutData.Player_Choice.None;
                s.gamer = null;
                s.control = null;
                this.spots[1] = s;
                twoAI.Text = "Add AI";
            }
        }

        /// <summary>
        /// Player 3 hit the add button...popup our choice window
        /// </summary>
        void threeSelect(object sender, PlayerIndexEventArgs e)
        {
            if (this.spots[2].choice == PongoutData.Player_Choice.None)
            {
                AIDifficultyScreen popup = new AIDifficultyScreen(2);
                this.ScreenManager.AddScreen(popup, this.ControllingPlayer);
                popup.DifficultySelected += new EventHandler<AISelectEventArgs>(aiSelected);
            }
            else
            {
                Spot s = this.spots[2];
                s.choice = PongoutData.Player_Choice.None;
                s.gamer = null;
                s.control = null;
                this.spots[2] = s;
                threeAI.Text = "Add AI";
            }
        }

        /// <summary>
        /// Player 4 hit the add button...popup our choice window
        /// </summary>
        void fourSelect(object sender, PlayerIndexEventArgs e)
        {
            if (this.spots[3].choice == PongoutData.Player_Choice.None)
            {
                AIDifficultyScreen popup = new AIDifficultyScreen(3);
                this.ScreenManager.AddScreen(popup, this.ControllingPlayer);
                popup.DifficultySelected += new EventHandler<AISelectEventArgs>(aiSelected);
            }
            else
            {
                Spot s = this.spots[3];
                s.choice = PongoutData.Player_Choice.None;
                s.gamer = null;
                s.control = null;
                this.spots[3] = s;
                fourAI.Text = "Add AI";
            }
        }

        /// <summary>
        /// Callback from our ai choice popup
        /// </summary>
        void aiSelected(object sender, AISelectEventArgs e)
        {
            // PlayerSpot comes from the index passed to the popup, so it is 0 to 3 here; the seat
            // is copied, filled with the AI choice and written back.
            Spot s = this.spots[e.PlayerSpot];
            s.choice = e.AIChoice;
            s.gamer = null;
            s.control = null;
            this.spots[e.PlayerSpot] = s;

            // The seat's button now offers removal, which its select handler performs because the
            // seat is no longer empty.
            switch (e.PlayerSpot)
            {
                case 0:
                    oneAI.Text = "Remove AI";
                    break;
                case 1:
                    twoAI.Text = "Remove AI";
                    break;
                case 2:
                    threeAI.Text = "Remove AI";
                    break;
                case 3:
                    fourAI.Text = "Remove AI";
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Puts a playerIndex into a spots and takes it out of the OpenIndex list.
        /// </summary>
        bool playerJoin(Controler c)
        {
            //Put the joined player in the players list...we could pre-order these to have playr1 be in slot 1
            //but this SHOULD work just fine (except for when a player joins out of order...but this is only an
            //issue if the players join out of order and even then it's not really going to affect anything (well...maybe
            //if one player joins andleaves, then they'll be playernum - 1.

            int spot = -1;

            // Takes the lowest-indexed empty seat, so a player joining after seat 0 was freed
            // takes seat 0 again.
            for (int i = 0; i < 4; ++i)
            {
                if (this.spots[i].choice == PongoutData.Player_Choice.None)
                {
                    spot = i;
                    break;
                }
            }

            if (spot == -1)
            {
                return false;
            }

            // The gamer is looked up by the controller's PlayerIndex; Update refreshes it every
            // frame afterwards.
            SignedInGamer thisGamer = Gamer.SignedInGamers[c.Player];

            // These assignments go straight into the array element, so no copy-and-write-back is
            // needed here.
            this.spots[spot].choice = PongoutData.Player_Choice.Humman;
            this.spots[spot].control = c;
            this.spots[spot].gamer = thisGamer;

            return true;
        }

        bool notPlaying(PlayerIndex? p)
        {
            //IsMenuUP etc. return false if the player isn't playing (because it's unknown)..
            //however, if the player is not playing it would be valid to navigate menues...so this
            //just checks to make sure that the pArgument is either null or is not in the controller player join queue.
            if (p == null)
                return false;

            foreach (Controler c in unUsedControllers)
            {
                if (c.Player == p)
                    return true;
            }
            return false;
        }

    }
}
