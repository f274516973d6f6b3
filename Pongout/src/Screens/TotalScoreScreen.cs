/*
 * Shows the standings after a game for up to four player slots: each player's cumulative score, a
 * place ribbon and buttons to go on. The constructor copies cumulative scores into the players and
 * ranks them into winOrder. LoadContent then uses that order to pick ribbons, builds a two-button
 * column and starts menu music, so ranking must come before loading. Draw renders the background,
 * names and scores each frame, while HandleInput routes input to the selected button. Next drops
 * the finished level file and loads gameplay again, Mode Select rebuilds the screens back to game
 * selection with the player setup kept, and Main Menu returns to the main menu.
 */
using System;
using System.Collections.Generic;
using Pongout.StateManager;
using Pongout.Sound;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

namespace Pongout.Screens
{
    /// <summary>
    /// Slots 0 to 3 map to screen quadrants: 0 and 2 on the left, 1 and 3 on the right, 0 and 1 on
    /// top.
    /// </summary>
    class TotalScoreScreen : GoodMenuScreen
    {
        Texture2D bg;
        Texture2D divBar;
        Player[] players;
        /// <summary>
        /// Slot indices of present players, ordered from highest to lowest score; a later slot with
        /// an equal score is placed ahead of an earlier one.
        /// </summary>
        List<int> winOrder;
        List<Trophy> p1Trophies;
        List<Trophy> p2Trophies;
        List<Trophy> p3Trophies;
        List<Trophy> p4Trophies;
        SpriteFont smallFont;
        Random rnd;

        /// <summary>
        /// Each present player's score is replaced with its cumulative total, looked up by the int
        /// value of myPlayer, so both the ranking and the drawn scores use totals.
        /// </summary>
        public TotalScoreScreen(Player[] pList)
        {
            players = pList;
            foreach (Player play in players)
            {
                if (play != null)
                {
                    play.score = Pongout.Instance.cumPlayerScores[(int)play.myPlayer];
                }
            }
            winOrder = new List<int>();
            // Must follow the score copy above and come before LoadContent, whose ribbon lookups
            // read winOrder.
            rankPlayersScore();
            p1Trophies = new List<Trophy>();
            p2Trophies = new List<Trophy>();
            p3Trophies = new List<Trophy>();
            p4Trophies = new List<Trophy>();
            rnd = new Random((int)DateTime.Today.Ticks);
        }

        /// <summary>
        /// Adds an image plate for every empty slot, a two-button column under the heading, one
        /// ribbon per present player, and starts the menu music.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            bg = screenContent.Load<Texture2D>("GUI/gameoverBG");
            divBar = screenContent.Load<Texture2D>("GUI/GameScoreBar");
            smallFont = screenContent.Load<SpriteFont>("GUI/smallFont");

            // Requires players to have at least four entries, since slots 0 to 3 are indexed
            // directly here and in the draw and ribbon methods.
            if (players[0] == null)
            {
                ImagePanel p1ScorePan = new ImagePanel(new Vector2(130, 72), screenContent.Load<Texture2D>("GUI/Plates/gameoverplatep1"));
                addComponenet(p1ScorePan);
            }
            if (players[1] == null)
            {
                ImagePanel p2ScorePan = new ImagePanel(new Vector2(673, 72), screenContent.Load<Texture2D>("GUI/Plates/gameoverplatep2"));
                addComponenet(p2ScorePan);
            }
            if (players[2] == null)
            {
                ImagePanel p3ScorePan = new ImagePanel(new Vector2(130, 393), screenContent.Load<Texture2D>("GUI/Plates/gameoverplatep3"));
                addComponenet(p3ScorePan);
            }
            if (players[3] == null)
            {
                ImagePanel p4ScorePan = new ImagePanel(new Vector2(675, 393), screenContent.Load<Texture2D>("GUI/Plates/gameoverplatep4"));
                addComponenet(p4ScorePan);
            }

            Vector2 pos = new Vector2(640, 360);
            // pos starts 1.5 line spacings above y 360, where Draw puts the heading, and then
            // moves down one spacing. With a 30 px spacing, the heading sits at y 315, the first
            // button at 345 and Main Menu at 375.
            pos.Y -= 1.5f * smallFont.LineSpacing;

            pos.Y += 1 * smallFont.LineSpacing;
            Vector2 pos2 = new Vector2(0, 0);

            TextButton playNextCourse = null;
            TextButton ModSel = null;

            // With more than one level file queued, the first button advances to the next file;
            // otherwise it leads back to mode selection. Exactly one of playNextCourse and ModSel
            // is created.
            if (Pongout.Instance.GameSettings.LevelFiles.Count > 1)
            {
                pos2 = pos;
                // Subtracting half the label width centers each button on x 640.
                pos2.X -= smallFont.MeasureString("Next").X / 2;
                playNextCourse = new TextButton(pos2, "Next", smallFont);
                playNextCourse.Selected += PlayNext;
                addComponenet(playNextCourse);
                pos.Y += 1 * smallFont.LineSpacing;
            } else {
                pos2 = pos;
                pos2.X -= smallFont.MeasureString("Mode Select").X / 2;
                ModSel = new TextButton(pos2, "Mode Select", smallFont);
                ModSel.Selected += ModeSelect;
                addComponenet(ModSel);
                pos.Y += 1 * smallFont.LineSpacing;
            }

            pos2 = pos;
            pos2.X -= smallFont.MeasureString("Main Menu").X / 2;
            TextButton mainMenu = new TextButton(pos2, "Main Menu", smallFont);
            mainMenu.Selected += MainMenu;
            addComponenet(mainMenu);
            pos.Y += 1 * smallFont.LineSpacing;
            // This is the same condition as above, so the button linked here is the one that was
            // created.
            if (Pongout.Instance.GameSettings.LevelFiles.Count > 1)
            {
                playNextCourse.DownConnection = mainMenu;
                mainMenu.UpConnection = playNextCourse;
            }
            else
            {
                ModSel.DownConnection = mainMenu;
                mainMenu.UpConnection = ModSel;
            }

            // Each call returns early for an empty slot, so only present players get a ribbon.
            loadPlayer1Trophies(screenContent);
            loadPlayer2Trophies(screenContent);
            loadPlayer3Trophies(screenContent);
            loadPlayer4Trophies(screenContent);
            #region Sounds

            // The music is started here and stopped in UnloadContent, so it plays for as long as
            // the screen's content is loaded.
            SoundEngine.getEngine().setBackgroundMusic(SoundEngine.getEngine().getSoundBank("Music").GetCue("menuMusic"));
            SoundEngine.getEngine().playBackgroundMusic();
            #endregion
        }

        public override void UnloadContent()
        {
            #region Sounds
            SoundEngine.getEngine().stopBackgroundMusic();
            #endregion
            base.UnloadContent();
        }

        void drawPlayer1()
        {
            if (players[0] == null)
                return;
            Vector2 namePos = new Vector2(364, 86);
            SpriteBatch sBatch = ScreenManager.SpriteBatch;
            // Using half the name width as the origin, with Y zeroed, centers the name
            // horizontally on namePos while its top edge stays at namePos.Y.
            Vector2 nameOffset = (smallFont.MeasureString(players[0].Name) / 2);
            nameOffset.Y = 0;
            sBatch.DrawString(smallFont, players[0].Name, namePos, Color.White,
                                0, nameOffset,
                                1.0f, SpriteEffects.None, 0);

            Vector2 pos = new Vector2(455, 260);
            // Using the full text width as the origin right-aligns the score, so it ends at x 455
            // whatever its digit count.
            Vector2 scorOffset = (smallFont.MeasureString(players[0].score.ToString()));
            scorOffset.Y = 0;
            // In LifeBaddle mode a cumulative score below -1500 is shown as Out instead of a
            // number; -1600 shows Out, while -1500 shows the number.
            if ((Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.LifeBaddle))
            {
                if (players[0].score < -1500)
                {
                    sBatch.DrawString(smallFont, "Out", pos, Color.White,
                                        0, scorOffset,
                                        1.0f, SpriteEffects.None, 0);
                    return;
                }
                else
                {
                    sBatch.DrawString(smallFont, players[0].score.ToString(), pos, Color.White,
                                        0, scorOffset,
                                        1.0f, SpriteEffects.None, 0);
                    return;
                }
            }
            else
            {
                sBatch.DrawString(smallFont, players[0].score.ToString(), pos, Color.White,
                                    0, scorOffset,
                                    1.0f, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Same layout as drawPlayer1, moved to the top right quadrant: the name is centered at x
        /// 909 and the score is right-aligned at x 998.
        /// </summary>
        void drawPlayer2()
        {
            if (players[1] == null)
                return;
            Vector2 namePos = new Vector2(909, 86);
            SpriteBatch sBatch = ScreenManager.SpriteBatch;
            Vector2 nameOffset = (smallFont.MeasureString(players[1].Name) / 2);
            nameOffset.Y = 0;
            sBatch.DrawString(smallFont, players[1].Name, namePos, Color.White,
                                0, nameOffset,
                                1.0f, SpriteEffects.None, 0);

            Vector2 pos = new Vector2(998, 260);
            Vector2 scorOffset = (smallFont.MeasureString(players[1].score.ToString()));
            scorOffset.Y = 0;
            if ((Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.LifeBaddle))
            {
                if (players[1].score < -1500)
                {
                    sBatch.DrawString(smallFont, "Out", pos, Color.White,
                                        0, scorOffset,
                                        1.0f, SpriteEffects.None, 0);
                    return;
                }
                else
                {
                    sBatch.DrawString(smallFont, players[1].score.ToString(), pos, Color.White,
                                        0, scorOffset,
                                        1.0f, SpriteEffects.None, 0);
                    return;
                }
            }
            else
            {
                sBatch.DrawString(smallFont, players[1].score.ToString(), pos, Color.White,
                                    0, scorOffset,
                                    1.0f, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Bottom left quadrant: the name is at y 584 and the score at y 409, with the same x
        /// positions as drawPlayer1.
        /// </summary>
        void drawPlayer3()
        {
            if (players[2] == null)
                return;
            Vector2 namePos = new Vector2(364, 584);
            SpriteBatch sBatch = ScreenManager.SpriteBatch;
            Vector2 nameOffset = (smallFont.MeasureString(players[2].Name) / 2);
            nameOffset.Y = 0;
            sBatch.DrawString(smallFont, players[2].Name, namePos, Color.White,
                                0, nameOffset,
                                1.0f, SpriteEffects.None, 0);

            Vector2 pos = new Vector2(455, 409);
            Vector2 scorOffset = (smallFont.MeasureString(players[2].score.ToString()));
            scorOffset.Y = 0;
            if ((Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.LifeBaddle))
            {
                if (players[2].score < -1500)
                {
                    sBatch.DrawString(smallFont, "Out", pos, Color.White,
                                        0, scorOffset,
                                        1.0f, SpriteEffects.None, 0);
                    return;
                }
                else
                {
                    sBatch.DrawString(smallFont, players[2].score.ToString(), pos, Color.White,
                                        0, scorOffset,
                                        1.0f, SpriteEffects.None, 0);
                    return;
                }
            }
            else
            {
                sBatch.DrawString(smallFont, players[2].score.ToString(), pos, Color.White,
                                    0, scorOffset,
                                    1.0f, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Bottom right quadrant, using drawPlayer2's x positions with drawPlayer3's y positions.
        /// </summary>
        void drawPlayer4()
        {
            if (players[3] == null)
                return;
            Vector2 namePos = new Vector2(909, 584);
            SpriteBatch sBatch = ScreenManager.SpriteBatch;
            Vector2 nameOffset = (smallFont.MeasureString(players[3].Name) / 2);
            nameOffset.Y = 0;
            sBatch.DrawString(smallFont, players[3].Name, namePos, Color.White,
                                0, nameOffset,
                                1.0f, SpriteEffects.None, 0);

            Vector2 pos = new Vector2(998, 409);
            Vector2 scorOffset = (smallFont.MeasureString(players[3].score.ToString()));
            scorOffset.Y = 0;
            if ((Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.LifeBaddle))
            {
                if (players[3].score < -1500)
                {
                    sBatch.DrawString(smallFont, "Out", pos, Color.White,
                                        0, scorOffset,
                                        1.0f, SpriteEffects.None, 0);
                    return;
                }
                else
                {
                    sBatch.DrawString(smallFont, players[3].score.ToString(), pos, Color.White,
                                        0, scorOffset,
                                        1.0f, SpriteEffects.None, 0);
                    return;
                }
            }
            else
            {
                sBatch.DrawString(smallFont, players[3].score.ToString(), pos, Color.White,
                                    0, scorOffset,
                                    1.0f, SpriteEffects.None, 0);
            }
        }



        /// <summary>
        /// Input is handled in three steps. First, an initial selection is picked if none exists.
        /// Next, all input goes to a selected component that is active. Otherwise the selection is
        /// moved and a select press is handled.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (menuComps.Count > 0)
            {
                if (selectedComp == null && menuComps.Count > 0)
                {
                    foreach (MenuComponent comp in menuComps)
                    {
                        // Image and header panels are display only, so the first enabled component
                        // of any other type, in the order added, becomes the selection. Plates and
                        // ribbons are ImagePanels, so this is the first button.
                        if (comp.GetType() != typeof(ImagePanel) && comp.GetType() != typeof(HeaderPanel) && comp.IsEnabled)
                        {
                            selectedComp = comp;
                            comp.IsSelected = true;
                            break;
                        }
                    }
                }
                // An active component keeps the input to itself, and movement and selection are
                // skipped for that frame.
                if (selectedComp.IsActive && selectedComp != null)
                {
                    selectedComp.handleInput(input, ControllingPlayer);
                    return;
                }
                checkMenuMovement(input);
                PlayerIndex playerIndex;
                // Select is checked after movement, and the index of the player who pressed it is
                // passed to OnSelectEntry.
                if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
                {
                    OnSelectEntry(playerIndex);
                }
            }
        }

        /// <summary>
        /// Returns to game selection while keeping the current player setup. The player infos,
        /// player count and player mode are saved before the screens are swapped and written back
        /// afterwards.
        /// </summary>
        void ModeSelect(object sender, PlayerIndexEventArgs e)
        {
            // clear all others
            Spot[] infos = Pongout.Instance.GameSettings.PlayerInfos;
            int numP = Pongout.Instance.GameSettings.NumberOfPlayers;
            PongoutData.Game_Mode simMode = Pongout.Instance.GameSettings.PlayerMode;
            // Clearing LevelFiles empties the queued courses, so a new set starts from game
            // selection.
            Pongout.Instance.GameSettings.LevelFiles.Clear();
            // remove this
            ScreenManager.RemoveScreen(this);
            // add the background menu screen
            ScreenManager.AddScreen(new MainMenuScreen(), e.PlayerIndex);
            // add the player select menu
            ScreenManager.AddScreen(new GoodPlayerSelectScreen(), e.PlayerIndex);
            // now restore our new settings
            Pongout.Instance.GameSettings.PlayerInfos = infos;
            // These values are written back after the main menu and player select screens are
            // added, so the saved values are what remain in the settings, whatever those screens
            // set.
            Pongout.Instance.GameSettings.PlayerMode = simMode;
            Pongout.Instance.GameSettings.NumberOfPlayers = numP;
            ScreenManager.AddScreen(new GameSelectScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Only the main menu is added back, using ControllingPlayer rather than the pressing
        /// player's index.
        /// </summary>
        void MainMenu(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.RemoveScreen(this);
            ScreenManager.AddScreen(new MainMenuScreen(), ControllingPlayer);
        }

        /// <summary>
        /// The Next button is only created when LevelFiles held more than one entry, so removing
        /// the first still leaves a file for the GameplayScreen being loaded.
        /// </summary>
        void PlayNext(object sender, PlayerIndexEventArgs e)
        {
            Pongout.Instance.GameSettings.LevelFiles.RemoveAt(0);
            LoadingScreen.Load(ScreenManager, true,
                        new Nullable<PlayerIndex>(), new GameplayScreen());
        }

        /// <summary>
        /// The background and score bar are drawn first, so the names, scores and heading land on
        /// top in this deferred batch, which is ended before base.Draw runs.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sBatch = ScreenManager.SpriteBatch;
            sBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            sBatch.Draw(bg, Vector2.Zero, Color.White);
            sBatch.Draw(divBar, new Vector2(514, 332), Color.White);
            drawPlayer1();
            drawPlayer2();
            drawPlayer3();
            drawPlayer4();
            // Same starting point as the button column in LoadContent, so the heading sits one
            // line above the first button and is centered on x 640.
            Vector2 pos = new Vector2(640, 360);
            pos.Y -= 1.5f * smallFont.LineSpacing;
            pos.X -= smallFont.MeasureString("Game Score").X / 2;
            sBatch.DrawString(smallFont, "Game Score", pos, Color.White);
            sBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Checks for any trophies that p1 has won.
        /// </summary>
        private void loadPlayer1Trophies(ContentManager content)
        {
            if (players[0] == null)
                return;
            // The place is the player's position in winOrder, 0 meaning 1st; with scores 500, 300,
            // 300, slot 0 gets place 0.
            int idx = winOrder.IndexOf(0);
            // check for ties
            if (idx > 0)
            {
                // Walking back over equal scores gives tied players the best place among them.
                // With scores 500, 300, 300, winOrder is [0, 2, 1], and slot 1 moves from index 2
                // to 1, so slots 1 and 2 both get the 2nd place ribbon.
                while (players[winOrder[idx]].score == players[winOrder[idx - 1]].score)
                {
                    idx--;
                    if (idx == 0)
                        break;
                }
            }
            Texture2D tex = getPlaceRibbon(idx, content);
            ImagePanel pic = new ImagePanel(new Vector2(294, 167), tex);
            addComponenet(pic);
        }

        /// <summary>
        /// Checks for any trophies that p2 has won.
        /// </summary>
        private void loadPlayer2Trophies(ContentManager content)
        {
            if (players[1] == null)
                return;
            int idx = winOrder.IndexOf(1);
            // check for ties
            if (idx > 0)
            {
                while (players[winOrder[idx]].score == players[winOrder[idx - 1]].score)
                {
                    idx--;
                    if (idx == 0)
                        break;
                }
            }
            Texture2D tex = getPlaceRibbon(idx, content);
            // Right-column ribbons are shifted left by their own width so their right edge sits at
            // x 985, while left-column ribbons start at x 294.
            Vector2 posv = new Vector2(985, 167);
            posv.X -= tex.Width;
            ImagePanel pic = new ImagePanel(posv, tex);
            addComponenet(pic);
        }

        /// <summary>
        /// Checks for any trophies that p3 has won.
        /// </summary>
        private void loadPlayer3Trophies(ContentManager content)
        {
            if (players[2] == null)
                return;
            int idx = winOrder.IndexOf(2);
            // check for ties
            if (idx > 0)
            {
                while (players[winOrder[idx]].score == players[winOrder[idx - 1]].score)
                {
                    idx--;
                    if (idx == 0)
                        break;
                }
            }
            Texture2D tex = getPlaceRibbon(idx, content);
            ImagePanel pic = new ImagePanel(new Vector2(294, 492), tex);
            addComponenet(pic);
        }

        /// <summary>
        /// Checks for any trophies that p4 has won.
        /// </summary>
        private void loadPlayer4Trophies(ContentManager content)
        {
            if (players[3] == null)
                return;
            int idx = winOrder.IndexOf(3);
            // check for ties
            if (idx > 0)
            {
                while (players[winOrder[idx]].score == players[winOrder[idx - 1]].score)
                {
                    idx--;
                    if (idx == 0)
                        break;
                }
            }
            Texture2D tex = getPlaceRibbon(idx, content);
            // Bottom right ribbon, right-aligned to x 985 like player 2's but at y 492.
            Vector2 posv = new Vector2(985, 492);
            posv.X -= tex.Width;
            ImagePanel pic = new ImagePanel(posv, tex);
            addComponenet(pic);
        }

        /// <summary>
        /// Maps a 0-based place to its ribbon texture; places above 3 return null.
        /// </summary>
        private Texture2D getPlaceRibbon(int place, ContentManager content)
        {
            // ret high
            if (place == 0)
                return content.Load<Texture2D>("Trophies/1stplace");
            // ret mid
            else if (place == 1)
                return content.Load<Texture2D>("Trophies/2ndplace");
            // ret low
            else if (place == 2)
                return content.Load<Texture2D>("Trophies/3rdplace");
            // ret lowest
            else if (place == 3)
                return content.Load<Texture2D>("Trophies/4thplace");
            else
                return null;
        }

        /// <summary>
        /// Insertion sort by descending score: each present slot is inserted before the first
        /// ranked player whose score it equals or beats, or appended if it beats none. Scores 100,
        /// 300, 200 give [0], then [1, 0], then [1, 2, 0].
        /// </summary>
        private void rankPlayersScore()
        {
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null)
                {
                    if (winOrder.Count == 0)
                        winOrder.Add(i);
                    else
                    {
                        bool done = false;
                        for (int j = 0; j < winOrder.Count; j++)
                        {
                            // Using >= puts a tied later slot ahead of the earlier one, and the
                            // tie walk in the ribbon methods then gives both the same place.
                            if (players[i].score >= players[winOrder[j]].score && !done)
                            {
                                winOrder.Insert(j, i);
                                done = true;
                                break;
                            }
                        }
                        if (!done)
                            winOrder.Add(i);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the lowest index that holds a player, or -1 when every slot is null.
        /// </summary>
        private int getFirstPlayer()
        {
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null)
                    return i;
            }
            return -1;
        }
    }
}
