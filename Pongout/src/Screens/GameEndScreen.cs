/*
 * Shows the results of a finished round for up to four player slots and then hands off to a
 * total-score screen. The constructor adds each round score to the game-wide cumulative totals,
 * first multiplying positive scores by remaining lives in LifeBaddle mode, and ranks the seated
 * slots into winOrder. LoadContent loads the textures and runs each award check to fill the
 * per-slot trophy lists. It then turns place ribbons and up to three randomly drawn trophies per
 * slot into image panels. Draw paints the background, names and scores over those panels each
 * frame, and the Next button removes this screen and passes the same Player objects on.
 */
using System;
using System.Collections.Generic;
using Pongout;
using Pongout.StateManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PongoutData;
using Pongout.Sound;

namespace Pongout.Screens
{
    /// <summary>
    /// A menu screen built on GoodMenuScreen's component list and selection. Plates, ribbons,
    /// trophies, trophy captions and the Next button are added as components, while the background,
    /// names, scores and the "Game Score" label are drawn directly in Draw.
    /// </summary>
    class GameEndScreen:GoodMenuScreen
    {
        Texture2D bg;
        Texture2D divBar;
        /// <summary>
        /// Indexed by slot 0 to 3, with null meaning an empty slot. LoadContent reads index 3
        /// directly, so the array needs at least four entries.
        /// </summary>
        Player[] players;
        /// <summary>
        /// Slot indices of the non-null players, ordered from highest score to lowest. It is filled
        /// once in the constructor and read by the ribbon and last-place checks.
        /// </summary>
        List<int> winOrder;
        /// <summary>
        /// Trophies awarded to slot 0. The load methods remove entries as they draw them, so after
        /// layout these lists hold only the trophies that were not shown. The three lists below
        /// follow the same pattern for slots 1 to 3.
        /// </summary>
        List<Trophy> p1Trophies;
        List<Trophy> p2Trophies;
        List<Trophy> p3Trophies;
        List<Trophy> p4Trophies;
        SpriteFont smallFont;
        /// <summary>
        /// The twelve award images that getRandomTrophy chooses from. They must be loaded before
        /// awardTrophies runs, and gold's width and height also set the trophy spacing for every
        /// slot.
        /// </summary>
        Texture2D bronze,silver,gold;
        Texture2D bronzePlack,silverPlack,goldPlack;
        Texture2D bronzeWall,silverWall,goldWall;
        Texture2D bronzeBall,silverBall,goldBall;
        /// <summary>
        /// Shared by trophy image picks and trophy draws, so every call consumes from one sequence.
        /// </summary>
        Random rnd;

        public GameEndScreen(Player[] pList)
        {
            // The array is stored as given, so the score changes below are made on the caller's
            // Player objects and are what Next later passes on.
            players = pList;
            foreach (Player p in players)
            {
                if (p != null)
                {
                    // In LifeBaddle a positive score is multiplied by the lives left and written
                    // back into p.score before it is added. For example, a score of 150 with 3
                    // lives becomes 450 both on screen and in the cumulative total. A score of
                    // zero or below is left unchanged and adds nothing.
                    if (Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.LifeBaddle)
                    {
                        if (p.score > 0)
                        {
                            p.score *= p.Lives;
                            // The cumulative table is indexed by the player's myPlayer value cast
                            // to int, not by its position in the players array.
                            Pongout.Instance.cumPlayerScores[(int)p.myPlayer] += p.score;
                        }
                        else
                        {
                            Pongout.Instance.cumPlayerScores[(int)p.myPlayer] += 0;
                        }
                    }
                    else
                    {
                        // Other modes add the round score unchanged.
                        Pongout.Instance.cumPlayerScores[(int)p.myPlayer] += p.score;
                    }
                }
            }
            // Ranking runs after the scoring loop so that it sees the lives-multiplied scores.
            winOrder = new List<int>();
            rankPlayersScore();
            p1Trophies = new List<Trophy>();
            p2Trophies = new List<Trophy>();
            p3Trophies = new List<Trophy>();
            p4Trophies = new List<Trophy>();

            // The seed comes from today's ticks cast to int, and only the calendar day changes it.
            // Screens created on the same day therefore start from the same random sequence.
            rnd = new Random((int)DateTime.Today.Ticks);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            bg = screenContent.Load<Texture2D>(@"GUI\gameoverBG");
            divBar = screenContent.Load<Texture2D>(@"GUI\GameScoreBar");
            smallFont = screenContent.Load<SpriteFont>(@"GUI\smallFont");
            // Each empty slot gets its plate image at that quadrant's position. Filled slots get a
            // name and score in Draw, plus a ribbon and trophies in the load methods.
            if (players[0] == null)
            {
                Texture2D p1 = screenContent.Load<Texture2D>(@"GUI\Plates\gameoverplatep1");
                ImagePanel p1Panel = new ImagePanel(new Vector2(130, 72), p1);
                addComponenet(p1Panel);
            }

            if (players[1] == null)
            {
                Texture2D p2 = screenContent.Load<Texture2D>(@"GUI\Plates\gameoverplatep2");
                ImagePanel p2Panel = new ImagePanel(new Vector2(673, 72), p2);
                addComponenet(p2Panel);
            }

            if (players[2] == null)
            {
                Texture2D p3 = screenContent.Load<Texture2D>(@"GUI\Plates\gameoverplatep3");
                ImagePanel p3Panel = new ImagePanel(new Vector2(130, 393), p3);
                addComponenet(p3Panel);
            }

            if (players[3] == null)
            {
                Texture2D p4 = screenContent.Load<Texture2D>(@"GUI\Plates\gameoverplatep4");
                ImagePanel p4Panel = new ImagePanel(new Vector2(675, 393), p4);
                addComponenet(p4Panel);
            }
            // Centres the Next button horizontally on x 640 by subtracting half its measured
            // width, and raises it half a line above y 360. The "Game Score" label in Draw sits
            // 1.5 lines up, which places it one line above the button.
            float lineHeight = 1f;
            Vector2 buttonPos = new Vector2(640, 360);
            buttonPos.Y -= (lineHeight / 2) * smallFont.LineSpacing;

            Vector2 textPos = new Vector2(0, 0);

            TextButton goBut = null;
            textPos = buttonPos;
            textPos.X -= smallFont.MeasureString("Next").X / 2;
            goBut = new TextButton(textPos, "Next", smallFont);
            // Selecting the button runs Next, which leaves this screen.
            goBut.Selected += Next;

            addComponenet(goBut);
            buttonPos.Y += (smallFont.LineSpacing);
            // These must load before awardTrophies, because getRandomTrophy returns these fields
            // and the layout in the load methods measures gold.
            gold = screenContent.Load<Texture2D>(@"Trophies\gold");
            silver = screenContent.Load<Texture2D>(@"Trophies\silver");
            bronze = screenContent.Load<Texture2D>(@"Trophies\bronze");

            goldPlack = screenContent.Load<Texture2D>(@"Trophies\plakgold");
            silverPlack = screenContent.Load<Texture2D>(@"Trophies\plaksilver");
            bronzePlack = screenContent.Load<Texture2D>(@"Trophies\plakbronze");

            goldWall = screenContent.Load<Texture2D>(@"Trophies\wallgold");
            silverWall = screenContent.Load<Texture2D>(@"Trophies\wallsilver");
            bronzeWall = screenContent.Load<Texture2D>(@"Trophies\wallbronze");
            
            goldBall = screenContent.Load<Texture2D>(@"Trophies\largeballgold");
            silverBall = screenContent.Load<Texture2D>(@"Trophies\largeballsilver");
            bronzeBall = screenContent.Load<Texture2D>(@"Trophies\largeballbronze");


            // Awards fill the four lists first, and each load method then consumes its slot's
            // list. Every call to getRandomTrophy advances rnd, so the order of the award checks
            // affects which images come up.
            awardTrophies();
            loadPlayer1Trophies(screenContent);
            loadPlayer2Trophies(screenContent);
            loadPlayer3Trophies(screenContent);
            loadPlayer4Trophies(screenContent);
            // Starts the menu music cue from the "Music" sound bank as background music.
            // UnloadContent stops it again.
            SoundEngine.getEngine().setBackgroundMusic(SoundEngine.getEngine().getSoundBank("Music").GetCue("menuMusic"));
            SoundEngine.getEngine().playBackgroundMusic();
        }

        public override void UnloadContent()
        {
            // Stops the music before base.UnloadContent runs.
            SoundEngine.getEngine().stopBackgroundMusic();
            base.UnloadContent();
        }

        /// <summary>
        /// Draws slot 0's name and score in the top-left quadrant. The name's origin is half its
        /// measured width with Y zeroed, so the text is centred on x 364 with its top at y 86. The
        /// score's origin is its full width, so it ends at x 455. For example, if "1200" measures
        /// 48 pixels wide, it spans x 407 to 455.
        /// </summary>
        void drawPlayer1()
        {
            if (players[0] != null)
            {
                Vector2 namePos = new Vector2(364, 86);
                SpriteBatch batch = ScreenManager.SpriteBatch;
                Vector2 nameOffset = smallFont.MeasureString(players[0].Name) / 2;
                nameOffset.Y = 0;
                batch.DrawString(smallFont, players[0].Name, namePos, Color.White, 0, nameOffset, 1, SpriteEffects.None, 0);

                Vector2 scorePos = new Vector2(455, 260);
                Vector2 scoreOffset = smallFont.MeasureString(players[0].score + "");
                scoreOffset.Y = 0;
                if (Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.LifeBaddle)
                {
                    // A LifeBaddle player with no lives left shows "Out" instead of a number. It
                    // is shifted left by the width of "ut", while the origin is still the measured
                    // width of the score digits.
                    if (players[0].Lives <= 0)
                    {
                        scorePos.X -= smallFont.MeasureString("ut").X;
                        batch.DrawString(smallFont, "Out", scorePos, Color.White, 0, scoreOffset, 1, SpriteEffects.None, 0);
                    }
                    else
                        batch.DrawString(smallFont, "" + players[0].score, scorePos, Color.White, 0, scoreOffset, 1, SpriteEffects.None, 0);
                }
                else
                    batch.DrawString(smallFont, "" + players[0].score, scorePos, Color.White, 0, scoreOffset, 1, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Same layout as drawPlayer1 for slot 1, using the top-right coordinates.
        /// </summary>
        void drawPlayer2()
        {
            if (players[1] != null)
            {
                Vector2 namePos = new Vector2(909, 86);
                SpriteBatch batch = ScreenManager.SpriteBatch;
                Vector2 nameOffset = smallFont.MeasureString(players[1].Name) / 2;
                nameOffset.Y = 0;
                batch.DrawString(smallFont, players[1].Name, namePos, Color.White, 0, nameOffset, 1, SpriteEffects.None, 0);

                Vector2 scorePos = new Vector2(998, 260);
                Vector2 scoreOffset = smallFont.MeasureString(players[1].score + "");
                scoreOffset.Y = 0;
                if (Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.LifeBaddle)
                {
                    if (players[1].Lives <= 0)
                    {
                        scorePos.X -= smallFont.MeasureString("ut").X;
                        batch.DrawString(smallFont, "Out", scorePos, Color.White, 0, scoreOffset, 1, SpriteEffects.None, 0);
                    }
                    else
                        batch.DrawString(smallFont, "" + players[1].score, scorePos, Color.White, 0, scoreOffset, 1, SpriteEffects.None, 0);
                }
                else
                    batch.DrawString(smallFont, "" + players[1].score, scorePos, Color.White, 0, scoreOffset, 1, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Same layout as drawPlayer1 for slot 2. The name sits at y 584 and the score at y 409.
        /// </summary>
        void drawPlayer3()
        {
            if (players[2] != null)
            {
                Vector2 namePos = new Vector2(364, 584);
                SpriteBatch batch = ScreenManager.SpriteBatch;
                Vector2 nameOffset = smallFont.MeasureString(players[2].Name) / 2;
                nameOffset.Y = 0;
                batch.DrawString(smallFont, players[2].Name, namePos, Color.White, 0, nameOffset, 1, SpriteEffects.None, 0);

                Vector2 scorePos = new Vector2(455, 409);
                Vector2 scoreOffset = smallFont.MeasureString(players[2].score + "");
                scoreOffset.Y = 0;
                if (Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.LifeBaddle)
                {
                    if (players[2].Lives <= 0)
                    {
                        scorePos.X -= smallFont.MeasureString("ut").X;
                        batch.DrawString(smallFont, "Out", scorePos, Color.White, 0, scoreOffset, 1, SpriteEffects.None, 0);
                    }
                    else
                        batch.DrawString(smallFont, "" + players[2].score, scorePos, Color.White, 0, scoreOffset, 1, SpriteEffects.None, 0);
                }
                else
                    batch.DrawString(smallFont, "" + players[2].score, scorePos, Color.White, 0, scoreOffset, 1, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Same layout as drawPlayer1 for slot 3, using the bottom-right coordinates.
        /// </summary>
        void drawPlayer4()
        {
            if (players[3] != null)
            {
                Vector2 namePos = new Vector2(909, 584);
                SpriteBatch batch = ScreenManager.SpriteBatch;
                Vector2 nameOffset = smallFont.MeasureString(players[3].Name) / 2;
                nameOffset.Y = 0;
                batch.DrawString(smallFont, players[3].Name, namePos, Color.White, 0, nameOffset, 1, SpriteEffects.None, 0);

                Vector2 scorePos = new Vector2(998, 409);
                Vector2 scoreOffset = smallFont.MeasureString(players[3].score + "");
                scoreOffset.Y = 0;
                if (Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.LifeBaddle)
                {
                    if (players[3].Lives <= 0)
                    {
                        scorePos.X -= smallFont.MeasureString("ut").X;
                        batch.DrawString(smallFont, "Out", scorePos, Color.White, 0, scoreOffset, 1, SpriteEffects.None, 0);
                    }
                    else
                        batch.DrawString(smallFont, "" + players[3].score, scorePos, Color.White, 0, scoreOffset, 1, SpriteEffects.None, 0);
                }
                else
                    batch.DrawString(smallFont, "" + players[3].score, scorePos, Color.White, 0, scoreOffset, 1, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Routes input to the selected component, or otherwise to menu navigation.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (menuComps.Count > 0)
            {
                // When nothing is selected, the first enabled component that is neither an
                // ImagePanel nor a HeaderPanel is selected. Among the components this screen adds,
                // only the Next TextButton qualifies.
                if (selectedComp == null && menuComps.Count > 0)
                {
                    foreach (MenuComponent m in menuComps)
                        if (m.GetType() != typeof(ImagePanel) && (m.GetType() != typeof(HeaderPanel)) && m.IsEnabled)
                        {
                            selectedComp = m;
                            m.IsSelected = true;
                            break;//I know I don't usually use breaks, it makes me feel like I don't know what I'm doing, but in this case we need to stop, because we found our component
                        }
                }

                // An active component receives the input and the method returns, so menu movement
                // and selection are skipped for that frame.
                if (selectedComp.IsActive && selectedComp != null)
                {
                    selectedComp.handleInput(input, ControllingPlayer);
                    return;
                }

                checkMenuMovement(input);

                PlayerIndex playerIndex;

                // A menu-select press passes the index of the player who pressed it to
                // OnSelectEntry.
                if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
                {
                    OnSelectEntry(playerIndex);
                }
            }
        }

        #region Handle Input

        /// <summary>
        /// Clears the chosen level files, then replaces this screen with the main menu, player
        /// select and game select screens, added in that order with the pressing player's index.
        /// </summary>
        void ModeSelect(object sender, PlayerIndexEventArgs e)
        {
            Pongout.Instance.GameSettings.LevelFiles.Clear();
            ScreenManager.RemoveScreen(this);
            ScreenManager.AddScreen(new MainMenuScreen(), e.PlayerIndex);
            ScreenManager.AddScreen(new GoodPlayerSelectScreen(), e.PlayerIndex);
            ScreenManager.AddScreen(new GameSelectScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Returns to the main menu on behalf of ControllingPlayer rather than the player index
        /// carried by the event.
        /// </summary>
        void MainMenu(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.RemoveScreen(this);
            ScreenManager.AddScreen(new MainMenuScreen(), ControllingPlayer);
        }

        /// <summary>
        /// Passes the same players array, holding the scores as adjusted in the constructor, to the
        /// total-score screen.
        /// </summary>
        void Next(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.RemoveScreen(this);
            ScreenManager.AddScreen(new TotalScoreScreen(players), ControllingPlayer);
        }

        #endregion


        /// <summary>
        /// Draws the background, divider bar, the four slots and the "Game Score" label in one
        /// sprite batch.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            SpriteBatch batch = ScreenManager.SpriteBatch;
            // Uses deferred sorting with non-premultiplied alpha blending.
            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            batch.Draw(bg, Vector2.Zero, Color.White);
            batch.Draw(divBar, new Vector2(514, 332), Color.White);

            drawPlayer1();
            drawPlayer2();
            drawPlayer3();
            drawPlayer4();

            // Centres "Game Score" on x 640, 1.5 line spacings above y 360.
            Vector2 scoreTextPos = new Vector2(640, 360);
            scoreTextPos.Y -= 1.5f * smallFont.LineSpacing;
            scoreTextPos.X -= smallFont.MeasureString("Game Score").X / 2;
            batch.DrawString(smallFont, "Game Score", scoreTextPos, Color.White);

            // The batch ends before base.Draw, so whatever the base class draws is outside this
            // batch.
            batch.End();
            base.Draw(gameTime);
        }

        #region awarding trophies

        /// <summary>
        /// Adds slot 0's place ribbon and up to three trophies with captions as image panels. The
        /// method returns early when the slot is empty.
        /// </summary>
        void loadPlayer1Trophies(ContentManager content)
        {
            if (players[0] == null)
                return;

            // The place starts as the slot's position in winOrder. The loop then climbs while the
            // slot's score equals the score one position up, so tied players share the better
            // place. For example, with winOrder [1,2,0] and scores 8, 5 and 5 for slots 1, 2 and
            // 0, slot 0 climbs from 2 to 1 and gets the 2nd place ribbon.
            int place = winOrder.IndexOf(0);
            if (place > 0)//need to check and make sure that it hasn't tied, 4th will never be able to tie, 1st will never be able to tie higher
            {
                while (players[winOrder[place]].score == players[winOrder[place - 1]].score)
                {
                    place--;
                    if (place == 0)
                        break;
                }
            }

            Texture2D ribbon = getPlaceRibbon(place, content);

            Vector2 ribbonPos = new Vector2(130, 254);
            ImagePanel ribbonPanel = new ImagePanel(ribbonPos, ribbon);
            addComponenet(ribbonPanel);

            // At most three trophies are shown. The count is a float so that halving it keeps
            // fractions.
            float numTrophies = p1Trophies.Count;
            if (numTrophies > 3)
                numTrophies = 3;

            // Starts the row so it centres on x 374, with each trophy two gold widths apart. For
            // example, with 3 trophies and a gold texture 40 pixels wide, x starts at 374 - 120 +
            // 20 = 274, then moves to 354 and 434.
            Vector2 trophyPos = new Vector2(374, 139);
            trophyPos.X -= (numTrophies / 2) * (gold.Width * 2);
            trophyPos.X += gold.Width / 2;
            // Each pass picks a random remaining entry and removes it afterwards, so the same list
            // entry is never shown twice.
            for (int i = 0; i < numTrophies; i++)
            {
                //we want to use random to get three random trophies.
                int index = rnd.Next(0, p1Trophies.Count);
                Trophy t = p1Trophies[index];
                ImagePanel trophy = new ImagePanel(trophyPos, t.TrophyImage);
                Vector2 textPos = trophyPos;
                Texture2D trophyText = content.Load<Texture2D>(t.TrophyTextFile);
                // The caption sits 5 pixels below the trophy, centred under the gold texture's
                // width.
                textPos.Y += gold.Height + 5;
                textPos.X += gold.Width / 2;
                textPos.X -= trophyText.Width / 2;
                ImagePanel text = new ImagePanel(textPos, trophyText);
                addComponenet(trophy);
                addComponenet(text);

                trophyPos.X += 2 * gold.Width;

                p1Trophies.RemoveAt(index);
            }
        }

        /// <summary>
        /// Same as loadPlayer1Trophies for slot 1. Here the ribbon is right-aligned to x 1146 by
        /// subtracting its width, and the trophy row centres on x 912.
        /// </summary>
        void loadPlayer2Trophies(ContentManager content)
        {
            if (players[1] == null)
                return;

            int place = winOrder.IndexOf(1);
            if (place > 0)//need to check and make sure that it hasn't tied, 4th will never be able to tie, 1st will never be able to tie higher
            {
                while (players[winOrder[place]].score == players[winOrder[place - 1]].score)
                {
                    place--;
                    if (place == 0)
                        break;
                }
            }

            Texture2D ribbon = getPlaceRibbon(place, content);
            Vector2 ribbonPos = new Vector2(1146, 254);
            ribbonPos.X -= ribbon.Width;
            ImagePanel ribbonPanel = new ImagePanel(ribbonPos, ribbon);
            addComponenet(ribbonPanel);

            float numTrophies = p2Trophies.Count;
            if (numTrophies > 3)
                numTrophies = 3;

            Vector2 trophyPos = new Vector2(912, 139);
            trophyPos.X -= (numTrophies / 2) * (gold.Width * 2);
            trophyPos.X += gold.Width / 2;
            for (int i = 0; i < numTrophies; i++)
            {
                //we want to use random to get three random trophies.
                int index = rnd.Next(0, p2Trophies.Count);
                Trophy t = p2Trophies[index];
                ImagePanel trophy = new ImagePanel(trophyPos, t.TrophyImage);
                Vector2 textPos = trophyPos;
                Texture2D trophyText = content.Load<Texture2D>(t.TrophyTextFile);
                textPos.Y += gold.Height + 5;
                textPos.X += gold.Width / 2;
                textPos.X -= trophyText.Width / 2;
                ImagePanel text = new ImagePanel(textPos, trophyText);
                addComponenet(trophy);
                addComponenet(text);

                trophyPos.X += 2 * gold.Width;

                p2Trophies.RemoveAt(index);
            }
        }

        /// <summary>
        /// Same as loadPlayer1Trophies for slot 2, using the lower row's y positions.
        /// </summary>
        void loadPlayer3Trophies(ContentManager content)
        {
            if (players[2] == null)
                return;

            int place = winOrder.IndexOf(2);
            if (place > 0)//need to check and make sure that it hasn't tied, 4th will never be able to tie, 1st will never be able to tie higher
            {
                while (players[winOrder[place]].score == players[winOrder[place - 1]].score)
                {
                    place--;
                    if (place == 0)
                        break;
                }
            }

            Texture2D ribbon = getPlaceRibbon(place, content);

            Vector2 ribbonPos = new Vector2(130, 402);
            ImagePanel ribbonPanel = new ImagePanel(ribbonPos, ribbon);
            addComponenet(ribbonPanel);

            float numTrophies = p3Trophies.Count;
            if (numTrophies > 3)
                numTrophies = 3;

            Vector2 trophyPos = new Vector2(374, 466);
            trophyPos.X -= (numTrophies / 2) * (gold.Width * 2);
            trophyPos.X += gold.Width / 2;
            for (int i = 0; i < numTrophies; i++)
            {
                //we want to use random to get three random trophies.
                int index = rnd.Next(0, p3Trophies.Count);
                Trophy t = p3Trophies[index];
                ImagePanel trophy = new ImagePanel(trophyPos, t.TrophyImage);
                Vector2 textPos = trophyPos;
                Texture2D trophyText = content.Load<Texture2D>(t.TrophyTextFile);
                textPos.Y += gold.Height + 5;
                textPos.X += (gold.Width / 2);
                textPos.X -= trophyText.Width / 2;
                ImagePanel text = new ImagePanel(textPos, trophyText);
                addComponenet(trophy);
                addComponenet(text);

                trophyPos.X += 2 * gold.Width;

                p3Trophies.RemoveAt(index);
            }
        }

        /// <summary>
        /// Same as loadPlayer2Trophies for slot 3, using the lower row's y positions.
        /// </summary>
        void loadPlayer4Trophies(ContentManager content)
        {
            if (players[3] == null)
                return;

            int place = winOrder.IndexOf(3);
            if (place > 0)//need to check and make sure that it hasn't tied, 4th will never be able to tie, 1st will never be able to tie higher
            {
                while (players[winOrder[place]].score == players[winOrder[place - 1]].score)
                {
                    place--;
                    if (place == 0)
                        break;
                }
            }
            Texture2D ribbon = getPlaceRibbon(place, content);


            Vector2 ribbonPos = new Vector2(1146, 402);
            ribbonPos.X -= ribbon.Width;
            ImagePanel ribbonPanel = new ImagePanel(ribbonPos, ribbon);
            addComponenet(ribbonPanel);

            float numTrophies = p4Trophies.Count;
            if (numTrophies > 3)
                numTrophies = 3;

            Vector2 trophyPos = new Vector2(912, 466);
            trophyPos.X -= (numTrophies / 2) * (gold.Width * 2);
            trophyPos.X += gold.Width / 2;
            for (int i = 0; i < numTrophies; i++)
            {
                //we want to use random to get three random trophies.
                int index = rnd.Next(0, p4Trophies.Count);
                Trophy t = p4Trophies[index];
                ImagePanel trophy = new ImagePanel(trophyPos, t.TrophyImage);
                Vector2 textPos = trophyPos;
                Texture2D trophyText = content.Load<Texture2D>(t.TrophyTextFile);
                textPos.Y += gold.Height + 5;
                textPos.X += gold.Width / 2;
                textPos.X -= trophyText.Width / 2;
                ImagePanel text = new ImagePanel(textPos, trophyText);
                addComponenet(trophy);
                addComponenet(text);

                trophyPos.X += 2 * gold.Width;

                p4Trophies.RemoveAt(index);
            }
        }

        /// <summary>
        /// Runs all nineteen award checks. A slot can collect several trophies this way, and the
        /// load methods show at most three of them.
        /// </summary>
        void awardTrophies()
        {
            mostBallSteals();
            mostPaddleMovement();
            mostSpin();
            mostBricksHit();
            leastPaddleMovement();
            straightBaller();
            straightBalled();
            livesFIrstPlayerOut();
            mostKOs();
            mostLivesTaken();
            mostTags();
            mostTagsTaken();
            mostTagsLost();
            mostBallsInOneSteal();
            mostCannonsLoaded();
            mostReversalsUsed();
            mostSmokeUsed();
            mostWormHoles();
            mostSlowMos();
        }

        /// <summary>
        /// Maps a slot index from 0 to 3 onto its trophy list. Any other index adds nothing.
        /// </summary>
        void giveTrophyToPlayer(Trophy t, int index)
        {
            if (index == 0)
                p1Trophies.Add(t);
            if (index == 1)
                p2Trophies.Add(t);
            if (index == 2)
                p3Trophies.Add(t);
            if (index == 3)
                p4Trophies.Add(t);
        }

        /// <summary>
        /// Awards the thief trophy using the pattern shared by the "most" checks. The leader starts
        /// at the first seated slot and is replaced on any equal or higher count, so it ends at a
        /// maximum. A maximum of zero or below gives no award. Otherwise one Trophy with one random
        /// image goes to every slot that matches the maximum. For example, with steals of 3, 5 and
        /// 5, the two slots with 5 share the same trophy object.
        /// </summary>
        void mostBallSteals()
        {
            int firstPlayer = getFirstPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && firstPlayer != i)
                {
                    if (players[i].BallsStollen() >= players[firstPlayer].BallsStollen())
                        firstPlayer = i;
                }
            }

            if (players[firstPlayer].BallsStollen() <= 0)
                return;//cant get these awards if you didnt steal any balls

            Trophy t = new Trophy();
            t.TrophyImage = getRandomTrophy();
            t.TrophyTextFile = @"Trophies\Text\thief";

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && players[i].BallsStollen() == players[firstPlayer].BallsStollen())
                {
                    giveTrophyToPlayer(t, i);
                }
            }
        }

        /// <summary>
        /// Most total paddle movement earns the twitchy trophy. It is skipped when the maximum is
        /// zero or below.
        /// </summary>
        void mostPaddleMovement()
        {
            int firstPlayer = getFirstPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && firstPlayer != i)
                {
                    if (players[i].totalMovement >= players[firstPlayer].totalMovement)
                        firstPlayer = i;
                }
            }

            if (players[firstPlayer].totalMovement <= 0)
                return;

            Trophy t = new Trophy();
            t.TrophyImage = getRandomTrophy();
            t.TrophyTextFile = @"Trophies\Text\twitchy";

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && players[i].totalMovement == players[firstPlayer].totalMovement)
                {
                    giveTrophyToPlayer(t, i);
                }
            }
        }

        /// <summary>
        /// Highest totalSpin earns spinmaster, and all tied slots receive it.
        /// </summary>
        void mostSpin()
        {
            int firstPlayer = getFirstPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && firstPlayer != i)
                {
                    if (players[i].totalSpin >= players[firstPlayer].totalSpin)
                        firstPlayer = i;
                }
            }

            if (players[firstPlayer].totalSpin <= 0)
                return;

            Trophy t = new Trophy();
            t.TrophyImage = getRandomTrophy();
            t.TrophyTextFile = @"Trophies\Text\spinmaster";

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && players[i].totalSpin == players[firstPlayer].totalSpin)
                {
                    giveTrophyToPlayer(t, i);
                }
            }
        }

        /// <summary>
        /// Highest bricksHit earns blockbreaker.
        /// </summary>
        void mostBricksHit()
        {
            int firstPlayer = getFirstPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && firstPlayer != i)
                {
                    if (players[i].bricksHit >= players[firstPlayer].bricksHit)
                        firstPlayer = i;
                }
            }

            if (players[firstPlayer].bricksHit <= 0)
                return;

            Trophy t = new Trophy();
            t.TrophyImage = getRandomTrophy();
            t.TrophyTextFile = @"Trophies\Text\blockbreaker";

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && players[i].bricksHit == players[firstPlayer].bricksHit)
                {
                    giveTrophyToPlayer(t, i);
                }
            }
        }

        /// <summary>
        /// Highest tagsLost earns thegift.
        /// </summary>
        void mostTagsLost()
        {
            int firstPlayer = getFirstPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && firstPlayer != i)
                {
                    if (players[i].tagsLost >= players[firstPlayer].tagsLost)
                        firstPlayer = i;
                }
            }

            if (players[firstPlayer].tagsLost <= 0)
                return;

            Trophy t = new Trophy();
            t.TrophyImage = getRandomTrophy();
            t.TrophyTextFile = @"Trophies\Text\thegift";

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && players[i].tagsLost == players[firstPlayer].tagsLost)
                {
                    giveTrophyToPlayer(t, i);
                }
            }
        }

        /// <summary>
        /// Highest tags earns sirtagalot.
        /// </summary>
        void mostTags()
        {
            int firstPlayer = getFirstPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && firstPlayer != i)
                {
                    if (players[i].tags >= players[firstPlayer].tags)
                        firstPlayer = i;
                }
            }

            if (players[firstPlayer].tags <= 0)
                return;

            Trophy t = new Trophy();
            t.TrophyImage = getRandomTrophy();
            t.TrophyTextFile = @"Trophies\Text\sirtagalot";

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && players[i].tags == players[firstPlayer].tags)
                {
                    giveTrophyToPlayer(t, i);
                }
            }
        }

        /// <summary>
        /// Highest tagsTaken earns chameleon.
        /// </summary>
        void mostTagsTaken()
        {
            int firstPlayer = getFirstPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && firstPlayer != i)
                {
                    if (players[i].tagsTaken >= players[firstPlayer].tagsTaken)
                        firstPlayer = i;
                }
            }

            if (players[firstPlayer].tagsTaken <= 0)
                return;

            Trophy t = new Trophy();
            t.TrophyImage = getRandomTrophy();
            t.TrophyTextFile = @"Trophies\Text\chameleon";

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && players[i].tagsTaken == players[firstPlayer].tagsTaken)
                {
                    giveTrophyToPlayer(t, i);
                }
            }
        }

        /// <summary>
        /// Only in LifeBaddle mode. The last entry of winOrder is the lowest score, and among tied
        /// lowest scores rankPlayersScore puts the lowest slot index last. This needs winOrder to
        /// be non-empty.
        /// </summary>
        void livesFIrstPlayerOut()
        {
            if (Pongout.Instance.GameSettings.GameMode != PongoutData.Game_Mode.LifeBaddle)
                return;

            Player frstPlcKil = players[winOrder[winOrder.Count - 1]];

            // The trophy is given only if that player has no lives left. It goes to the list
            // chosen by myPlayer cast to int, not by the array position.
            if (frstPlcKil.Lives <= 0)
            {
                Trophy t = new Trophy();
                t.TrophyImage = getRandomTrophy();
                t.TrophyTextFile = @"Trophies\Text\powerfailure";
                giveTrophyToPlayer(t, (int)frstPlcKil.myPlayer);
            }
        }

        /// <summary>
        /// Highest playersKOed earns kaptainko.
        /// </summary>
        void mostKOs()
        {
            int firstPlayer = getFirstPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && firstPlayer != i)
                {
                    if (players[i].playersKOed >= players[firstPlayer].playersKOed)
                        firstPlayer = i;
                }
            }

            if (players[firstPlayer].playersKOed <= 0)
                return;

            Trophy t = new Trophy();
            t.TrophyImage = getRandomTrophy();
            t.TrophyTextFile = @"Trophies\Text\kaptainko";

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && players[i].playersKOed == players[firstPlayer].playersKOed)
                {
                    giveTrophyToPlayer(t, i);
                }
            }
        }

        /// <summary>
        /// Highest cannonsLoaded earns cannoneer.
        /// </summary>
        void mostCannonsLoaded()
        {
            int firstPlayer = getFirstPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && firstPlayer != i)
                {
                    if (players[i].cannonsLoaded >= players[firstPlayer].cannonsLoaded)
                        firstPlayer = i;
                }
            }

            if (players[firstPlayer].cannonsLoaded <= 0)
                return;

            Trophy t = new Trophy();
            t.TrophyImage = getRandomTrophy();
            t.TrophyTextFile = @"Trophies\Text\cannoneer";

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && players[i].cannonsLoaded == players[firstPlayer].cannonsLoaded)
                {
                    giveTrophyToPlayer(t, i);
                }
            }
        }

        /// <summary>
        /// Highest slowMosUsed earns megamo.
        /// </summary>
        void mostSlowMos()
        {
            int firstPlayer = getFirstPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && firstPlayer != i)
                {
                    if (players[i].slowMosUsed >= players[firstPlayer].slowMosUsed)
                        firstPlayer = i;
                }
            }

            if (players[firstPlayer].slowMosUsed <= 0)
                return;

            Trophy t = new Trophy();
            t.TrophyImage = getRandomTrophy();
            t.TrophyTextFile = @"Trophies\Text\megamo";

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && players[i].slowMosUsed == players[firstPlayer].slowMosUsed)
                {
                    giveTrophyToPlayer(t, i);
                }
            }
        }

        /// <summary>
        /// Highest smokesUsed earns peacepipe.
        /// </summary>
        void mostSmokeUsed()
        {
            int firstPlayer = getFirstPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && firstPlayer != i)
                {
                    if (players[i].smokesUsed >= players[firstPlayer].smokesUsed)
                        firstPlayer = i;
                }
            }

            if (players[firstPlayer].smokesUsed <= 0)
                return;

            Trophy t = new Trophy();
            t.TrophyImage = getRandomTrophy();
            t.TrophyTextFile = @"Trophies\Text\peacepipe";

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && players[i].smokesUsed == players[firstPlayer].smokesUsed)
                {
                    giveTrophyToPlayer(t, i);
                }
            }
        }

        /// <summary>
        /// Highest reversalsUsed earns lasrever.
        /// </summary>
        void mostReversalsUsed()
        {
            int firstPlayer = getFirstPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && firstPlayer != i)
                {
                    if (players[i].reversalsUsed >= players[firstPlayer].reversalsUsed)
                        firstPlayer = i;
                }
            }

            if (players[firstPlayer].reversalsUsed <= 0)
                return;

            Trophy t = new Trophy();
            t.TrophyImage = getRandomTrophy();
            t.TrophyTextFile = @"Trophies\Text\lasrever";

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && players[i].reversalsUsed == players[firstPlayer].reversalsUsed)
                {
                    giveTrophyToPlayer(t, i);
                }
            }
        }

        /// <summary>
        /// Largest single steal earns gamechanger. A maximum of zero means no one stole any balls.
        /// </summary>
        void mostBallsInOneSteal()
        {
            int firstPlayer = getFirstPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && firstPlayer != i)
                {
                    if (players[i].mostBallsInOneSteal >= players[firstPlayer].mostBallsInOneSteal)
                        firstPlayer = i;
                }
            }

            if (players[firstPlayer].mostBallsInOneSteal <= 0)
                return;//cant get these awards if you didnt steal any balls

            Trophy t = new Trophy();
            t.TrophyImage = getRandomTrophy();
            t.TrophyTextFile = @"Trophies\Text\gamechanger";

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && players[i].mostBallsInOneSteal == players[firstPlayer].mostBallsInOneSteal)
                {
                    giveTrophyToPlayer(t, i);
                }
            }
        }

        /// <summary>
        /// Highest wormHolesUsed earns timetraveler.
        /// </summary>
        void mostWormHoles()
        {
            int firstPlayer = getFirstPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && firstPlayer != i)
                {
                    if (players[i].wormHolesUsed >= players[firstPlayer].wormHolesUsed)
                        firstPlayer = i;
                }
            }

            if (players[firstPlayer].wormHolesUsed <= 0)
                return;

            Trophy t = new Trophy();
            t.TrophyImage = getRandomTrophy();
            t.TrophyTextFile = @"Trophies\Text\timetraveler";

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && players[i].wormHolesUsed == players[firstPlayer].wormHolesUsed)
                {
                    giveTrophyToPlayer(t, i);
                }
            }
        }

        /// <summary>
        /// Highest livesTaken earns electricutioner.
        /// </summary>
        void mostLivesTaken()
        {
            int firstPlayer = getFirstPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && firstPlayer != i)
                {
                    if (players[i].livesTaken >= players[firstPlayer].livesTaken)
                        firstPlayer = i;
                }
            }

            if (players[firstPlayer].livesTaken <= 0)
                return;

            Trophy t = new Trophy();
            t.TrophyImage = getRandomTrophy();
            t.TrophyTextFile = @"Trophies\Text\electricutioner";

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && players[i].livesTaken == players[firstPlayer].livesTaken)
                {
                    giveTrophyToPlayer(t, i);
                }
            }
        }

        /// <summary>
        /// The comparison is reversed here, so the leader ends at the minimum totalMovement.
        /// Because there is no zero check, the slot or slots with the least movement always receive
        /// slowpoke.
        /// </summary>
        void leastPaddleMovement()
        {
            int firstPlayer = getFirstPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && firstPlayer != i)
                {
                    if (players[i].totalMovement <= players[firstPlayer].totalMovement)
                        firstPlayer = i;
                }
            }
            Trophy t = new Trophy();
            t.TrophyImage = getRandomTrophy();
            t.TrophyTextFile = @"Trophies\Text\slowpoke";

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && players[i].totalMovement == players[firstPlayer].totalMovement)
                {
                    giveTrophyToPlayer(t, i);
                }
            }
        }

        /// <summary>
        /// Highest StraightBalls() earns straightballa.
        /// </summary>
        void straightBaller()
        {
            int firstPlayer = getFirstPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && firstPlayer != i)
                {
                    if (players[i].StraightBalls() >= players[firstPlayer].StraightBalls())
                        firstPlayer = i;
                }
            }

            if (players[firstPlayer].StraightBalls() <= 0)
                return;

            Trophy t = new Trophy();
            t.TrophyImage = getRandomTrophy();
            t.TrophyTextFile = @"Trophies\Text\straightballa";

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && players[i].StraightBalls() == players[firstPlayer].StraightBalls())
                {
                    giveTrophyToPlayer(t, i);
                }
            }
        }

        /// <summary>
        /// Highest straightBallsLetOut earns straightballed.
        /// </summary>
        void straightBalled()
        {
            int firstPlayer = getFirstPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && firstPlayer != i)
                {
                    if (players[i].straightBallsLetOut >= players[firstPlayer].straightBallsLetOut)
                        firstPlayer = i;
                }
            }

            if (players[firstPlayer].straightBallsLetOut <= 0)
                return;

            Trophy t = new Trophy();
            t.TrophyImage = getRandomTrophy();
            t.TrophyTextFile = @"Trophies\Text\straightballed";

            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null && players[i].straightBallsLetOut == players[firstPlayer].straightBallsLetOut)
                {
                    giveTrophyToPlayer(t, i);
                }
            }
        }

        /// <summary>
        /// Maps a place from 0 to 3 onto the matching ribbon texture. Any other value returns null.
        /// </summary>
        Texture2D getPlaceRibbon(int place,ContentManager content)
        {
            if (place == 0)
                return content.Load<Texture2D>(@"Trophies\1stplace");
            else if (place == 1)
                return content.Load<Texture2D>(@"Trophies\2ndplace");
            else if (place == 2)
                return content.Load<Texture2D>(@"Trophies\3rdplace");
            else if (place == 3)
                return content.Load<Texture2D>(@"Trophies\4thplace");
            else
                return null;
        }

        /// <summary>
        /// Next(0, 12) returns 0 to 11 with equal chance, so each of the twelve images has a
        /// 1-in-12 chance. The value 11 falls to the final else and gives goldBall. The ball group
        /// runs bronze, silver, gold, while the other groups run gold, silver, bronze.
        /// </summary>
        Texture2D getRandomTrophy()
        {
            int goldSilverBronze = rnd.Next(0, 12);
            if (goldSilverBronze == 0)
            { return gold; }
            else if (goldSilverBronze == 1)
            { return silver; }
            else if (goldSilverBronze == 2)
            { return bronze; }
            else if (goldSilverBronze == 3)
            { return goldPlack; }
            else if (goldSilverBronze == 4)
            { return silverPlack; }
            else if (goldSilverBronze == 5)
            { return bronzePlack; }
            else if (goldSilverBronze == 6)
            { return goldWall; }
            else if (goldSilverBronze == 7)
            { return silverWall; }
            else if (goldSilverBronze == 8)
            { return bronzeWall; }
            else if (goldSilverBronze == 9)
            { return bronzeBall; }
            else if (goldSilverBronze == 10)
            { return silverBall; }
            else
                return goldBall;
        }

        /// <summary>
        /// Builds winOrder by insertion. Each seated slot goes in front of the first entry whose
        /// score it equals or beats, and is appended if it beats none. Ties therefore put the later
        /// slot ahead of the earlier one. For example, with scores 5, 8 and 5 for slots 0, 1 and 2:
        /// [0] becomes [1,0] and then [1,2,0].
        /// </summary>
        void rankPlayersScore()
        {
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] != null)
                {
                    if (winOrder.Count == 0)
                        winOrder.Add(i);
                    else
                    {
                        bool inserted = false;
                        for (int j = 0; j < winOrder.Count; j++)
                        {
                            if (players[i].score >= players[winOrder[j]].score)
                            { 
                                if(!inserted)
                                {
                                        winOrder.Insert(j, i);
                                        inserted = true;
                                        break;
                                }
                            }

                        }
                        if (!inserted)
                            winOrder.Add(i);
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// Returns the lowest index of a seated slot, or -1 when none is seated. The award checks
        /// use the result directly as an index, so they rely on at least one seated player.
        /// </summary>
        int getFirstPlayer()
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
