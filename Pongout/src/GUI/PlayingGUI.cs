/*
 * Draws the in-game heads-up overlay: a background image, a pulsing border, and for each filled
 * player slot a name, a score or "Out", a carousel of stored paddle-power icons, shoulder/trigger
 * indicators and a lives box. update advances a millisecond timer that flips the border between
 * fading in and fading out every 750 ms. draw reads that same timer and flag to compute the border
 * alpha, so update has to run each frame for the pulse to move. The border tint follows the
 * current winning player and is chosen only at the moment a fade-out ends. The four drawPlayer
 * methods repeat the same steps at different screen coordinates, reading game mode and leader from
 * Pongout.Instance on every call.
 */
using System;
using System.Linq;
using SpriteSheetRuntime;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pongout.PaddlePowers;

namespace Pongout.GUI
{
    /// <summary>
    /// Holds only references handed in by the caller; it loads nothing itself. Apart from the
    /// border timer, everything drawn is read fresh from the players and global game state each
    /// frame.
    /// </summary>
    class PlayingGUI
    {
        private Texture2D guiImg;
        /// <summary>
        /// Slots 0 to 3 are indexed directly in draw, so the array needs at least four elements. A
        /// null entry means that slot is empty and its panel is skipped.
        /// </summary>
        private Player[] players;

        private SpriteFont font;

        private Texture2D leftStatic;
        private Texture2D leftActive;
        private Texture2D rightStatic;
        private Texture2D rightActive;
        private Texture2D lifeBox;

        private Texture2D boarderImg;
        private bool boarderFadingIn;
        /// <summary>
        /// Length in milliseconds of one half of the pulse. Fading in plus fading out makes a full
        /// cycle of 1500 ms.
        /// </summary>
        private float TIME_BETWEEN_FADE_FLIPS = 750f;
        /// <summary>
        /// Milliseconds since the last flip, reset to 0 at each flip. draw divides it by the
        /// half-cycle length to get the fade fraction.
        /// </summary>
        private float timeSinceFadeFlip;
        /// <summary>
        /// Tint applied to the border; only its alpha is animated.
        /// </summary>
        private Color boarderColor;

        public PlayingGUI(Texture2D img, Player[] p, SpriteFont f, Texture2D lActive, Texture2D lStatic, Texture2D rActive, Texture2D rStatic, Texture2D lifeBox, Texture2D boarder)
        {
            guiImg = img;
            players = p;
            this.font = f;

            leftActive = lActive;
            leftStatic = lStatic;
            rightActive = rActive;
            rightStatic = rStatic;
            this.lifeBox = lifeBox;

            boarderImg = boarder;
            // Starting in the fade-in half with white means the first pulse rises from transparent
            // white before any leader tint is picked.
            boarderFadingIn = true;
            timeSinceFadeFlip = 0;
            boarderColor = Color.White;
        }

        public void update(GameTime time)
        {
            // ElapsedGameTime.Milliseconds is the whole-millisecond component of the frame time,
            // so any fraction of a millisecond is dropped each frame.
            timeSinceFadeFlip += time.ElapsedGameTime.Milliseconds;
            // The strict comparison lets the timer pass 750 by part of a frame before the flip.
            // Because the reset happens here, a draw after update never sees a fraction above 1.
            if (timeSinceFadeFlip > TIME_BETWEEN_FADE_FLIPS)
            {
                // A new tint is picked only when a fade-out finishes and the flag is about to
                // switch to fading in. At that point the border is almost fully transparent, so
                // the colour change is not visible as a jump.
                if(!boarderFadingIn)
                {
                    // Requires GameWorld.WinningPlayer to be non-null whenever a fade-out ends.
                    // Each player index has its own colour, and any other value falls back to
                    // white.
                    switch (Pongout.Instance.GameWorld.WinningPlayer.myPlayer)
                    {
                        case PlayerIndex.One:
                            boarderColor = Color.Cyan;
                            break;
                        case PlayerIndex.Two:
                            boarderColor = Color.Red;
                            break;
                        case PlayerIndex.Three:
                            boarderColor = Color.Yellow;
                            break;
                        case PlayerIndex.Four:
                            boarderColor = Color.Lime;
                            break;
                        default:
                            boarderColor = Color.White;
                            break;
                    }
                    // Overrides the leader colour, so the border stays white until the leading
                    // score reaches 500.
                    if (Pongout.Instance.GameWorld.WinningPlayer.score < 500)
                        boarderColor = Color.White;
                }
                boarderFadingIn = !boarderFadingIn;
                timeSinceFadeFlip = 0;
            }
        }

        public void draw(SpriteBatch sBatch)
        {
            // The background goes first so the border and player panels are layered over it, as
            // long as the batch draws in call order.
            sBatch.Draw(guiImg, Vector2.Zero, Color.White);
            int alpha = 0;
            // Linear fade from the timer. For example, at 375 ms fading in the fraction is 0.5 and
            // Lerp gives 127.5, truncated to 127. Fading out at the same time also gives 127.
            if(boarderFadingIn)
                alpha = (int)MathHelper.Lerp(0, 255, timeSinceFadeFlip / TIME_BETWEEN_FADE_FLIPS);
            else
                alpha = (int)MathHelper.Lerp(255, 0, timeSinceFadeFlip / TIME_BETWEEN_FADE_FLIPS);
            // The tint keeps its full RGB and only the alpha byte follows the timer.
            Color c = new Color(boarderColor, alpha);
            c.A = (byte)alpha;
            sBatch.Draw(boarderImg, Vector2.Zero, c);
            // Each slot is drawn only when its player exists, so fewer than four players leave the
            // other panels blank.
            if (players[0] != null)
                drawPlayer1(sBatch);
            if (players[1] != null)
                drawPlayer2(sBatch);
            if (players[2] != null)
                drawPlayer3(sBatch);
            if (players[3] != null)
                drawPlayer4(sBatch);
        }

        /// <summary>
        /// Draws slot 0's panel at the top left: name, score, power carousel, button indicators
        /// and, in LifeBaddle mode, the lives box.
        /// </summary>
        public void drawPlayer1(SpriteBatch sBatch)
        {
            sBatch.DrawString(font, players[0].Name, new Vector2(165, 111), Color.White);
            // 322 is the right edge of the score. Subtracting the measured text width right-aligns
            // it; a score text measuring 60 px starts at x 262.
            Vector2 scorePos = new Vector2(322, 168);
            scorePos.X -= font.MeasureString(players[0].score.ToString()).X;

           if (Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.LifeBaddle)
           {
                if (players[0].Lives > 0)
                    sBatch.DrawString(font, players[0].score.ToString(), scorePos, Color.White);
                else
                {
                    // scorePos has already moved left by the score's width. The extra shift by the
                    // width of "ut" makes "Out" end at the right edge only when the score text is
                    // as wide as "O", which a single-digit score such as 0 comes close to.
                    scorePos.X -= font.MeasureString("ut").X;
                    sBatch.DrawString(font, "Out", scorePos, Color.White);
                }
            }
           else
                sBatch.DrawString(font, players[0].score.ToString(), scorePos, Color.White);

            Player p = players[0];
            // An index of -1 or an empty list shows no carousel at all; otherwise the active power
            // sits in the middle with its neighbours on either side.
            if (p.ActivePaddlePowerIndex > -1 && p.StoredPowers.Count > 0)
            {
                // Both neighbours wrap around the list. With 3 powers and index 0, previous
                // becomes 2 and next becomes 1. With a single power, both neighbours resolve to
                // the current one, which is why the later draws are guarded by count.
                int previousPower = p.ActivePaddlePowerIndex - 1;
                if (previousPower < 0)
                    previousPower = p.StoredPowers.Count - 1;
                int currentPower = p.ActivePaddlePowerIndex;
                int nextPoer = p.ActivePaddlePowerIndex + 1;
                if (nextPoer >= p.StoredPowers.Count)
                    nextPoer = 0;
                SpriteSheet sheet = PaddlePower.IconSheet;
                PaddlePower powerIcon = p.StoredPowers[previousPower];
                Rectangle srcRec = sheet.SourceRectangle(powerIcon.NextUpGUIImage);
                // With exactly two powers, previous and next are the same entry (index 0 of 2
                // gives 1 and 1). So the left slot appears only from three powers up, and two
                // powers show just current and next.
                if (p.StoredPowers.Count > 2)
                    sBatch.Draw(sheet.Texture, new Rectangle(150, 300, srcRec.Width, srcRec.Height), srcRec, Color.White);
                // The current power uses its active frame and the neighbours use their next-up
                // frames from the same shared icon sheet. Destination size equals source size, so
                // icons are drawn unscaled.
                powerIcon = p.StoredPowers[currentPower];
                srcRec = sheet.SourceRectangle(powerIcon.ActiveGUIImage);
                sBatch.Draw(sheet.Texture, new Rectangle(216, 230, srcRec.Width, srcRec.Height), srcRec, Color.White);
                if (p.StoredPowers.Count > 1)
                {
                    powerIcon = p.StoredPowers[nextPoer];
                    srcRec = sheet.SourceRectangle(powerIcon.NextUpGUIImage);
                    sBatch.Draw(sheet.Texture, new Rectangle(290, 300, srcRec.Width, srcRec.Height), srcRec, Color.White);
                }
            }
            // Indicators need a controller. The shoulder button or the trigger on the same side
            // lights the same indicator.
            if (p.myControler != null)
            {
                if (p.myControler.isButtonDown(Buttons.LeftShoulder) || p.myControler.isButtonDown(Buttons.LeftTrigger))
                    sBatch.Draw(leftActive, new Vector2(175, 243), Color.White);
                else
                    sBatch.Draw(leftStatic, new Vector2(175, 243), Color.White);
                if (p.myControler.isButtonDown(Buttons.RightShoulder) || p.myControler.isButtonDown(Buttons.RightTrigger))
                    sBatch.Draw(rightActive, new Vector2(290, 243), Color.White);
                else
                    sBatch.Draw(rightStatic, new Vector2(290, 243), Color.White);
            }

            // Lives are shown only in LifeBaddle mode. textPos is the centre of the box, and half
            // the measured text size is subtracted to centre the number. For example, a 40x40 box
            // at (206,284) has its centre at (226,304); a text measuring 12x20 is then drawn at
            // (220,294).
            if (Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.LifeBaddle)
            {
                Vector2 boxPos = new Vector2(206, 284);
                Vector2 textPos = boxPos + new Vector2(lifeBox.Width, lifeBox.Height) / 2;
                sBatch.Draw(lifeBox, boxPos, Color.White);
                string d = p.Lives.ToString();
                Vector2 mess = textPos;
                mess.X -= (font.MeasureString(d).X / 2);
                mess.Y -= (font.MeasureString(d).Y / 2);
                sBatch.DrawString(font, d, mess, Color.White);
            }
        }

        /// <summary>
        /// Same steps as drawPlayer1 for slot 1, laid out in the upper right area with the score
        /// right-aligned to x 1125.
        /// </summary>
        public void drawPlayer2(SpriteBatch sBatch)
        {
            sBatch.DrawString(font, players[1].Name, new Vector2(965, 111), Color.White);

            Vector2 scorePos = new Vector2(1125, 168);
            scorePos.X -= font.MeasureString(players[1].score.ToString()).X;

            if (Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.LifeBaddle)
            {
                if (players[1].Lives > 0)
                    sBatch.DrawString(font, players[1].score.ToString(), scorePos, Color.White);
                else
                {
                    scorePos.X -= font.MeasureString("ut").X;
                    sBatch.DrawString(font, "Out", scorePos, Color.White);
                }
            }
            else
                sBatch.DrawString(font, players[1].score.ToString(), scorePos, Color.White);

            Player p = players[1];
            if (p.ActivePaddlePowerIndex > -1 && p.StoredPowers.Count > 0)
            {
                int previousPower = p.ActivePaddlePowerIndex - 1;
                if (previousPower < 0)
                    previousPower = p.StoredPowers.Count - 1;
                int currentPower = p.ActivePaddlePowerIndex;
                int nextPoer = p.ActivePaddlePowerIndex + 1;
                if (nextPoer >= p.StoredPowers.Count)
                    nextPoer = 0;
                SpriteSheet sheet = PaddlePower.IconSheet;
                PaddlePower powerIcon = p.StoredPowers[previousPower];
                Rectangle srcRec = sheet.SourceRectangle(powerIcon.NextUpGUIImage);
                if (p.StoredPowers.Count > 2)
                    sBatch.Draw(sheet.Texture, new Rectangle(958, 296, srcRec.Width, srcRec.Height), srcRec, Color.White);
                powerIcon = p.StoredPowers[currentPower];
                srcRec = sheet.SourceRectangle(powerIcon.ActiveGUIImage);
                sBatch.Draw(sheet.Texture, new Rectangle(1017, 234, srcRec.Width, srcRec.Height), srcRec, Color.White);
                if (p.StoredPowers.Count > 1)
                {
                    powerIcon = p.StoredPowers[nextPoer];
                    srcRec = sheet.SourceRectangle(powerIcon.NextUpGUIImage);
                    sBatch.Draw(sheet.Texture, new Rectangle(1081, 296, srcRec.Width, srcRec.Height), srcRec, Color.White);
                }
            }
            if (p.myControler != null)
            {
                if (p.myControler.isButtonDown(Buttons.LeftShoulder) || p.myControler.isButtonDown(Buttons.LeftTrigger))
                    sBatch.Draw(leftActive, new Vector2(968, 234), Color.White);
                else
                    sBatch.Draw(leftStatic, new Vector2(968, 234), Color.White);
                if (p.myControler.isButtonDown(Buttons.RightShoulder) || p.myControler.isButtonDown(Buttons.RightTrigger))
                    sBatch.Draw(rightActive, new Vector2(1103, 234), Color.White);
                else
                    sBatch.Draw(rightStatic, new Vector2(1103, 234), Color.White);
            }

            if (Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.LifeBaddle)
            {
                Vector2 boxPos = new Vector2(1008, 285);
                Vector2 textPos = boxPos + new Vector2(lifeBox.Width, lifeBox.Height) / 2;
                sBatch.Draw(lifeBox, boxPos, Color.White);
                string d = p.Lives.ToString();
                Vector2 mess = textPos;
                mess.X -= (font.MeasureString(d).X / 2);
                mess.Y -= (font.MeasureString(d).Y / 2);
                sBatch.DrawString(font, d, mess, Color.White);
            }
        }

        /// <summary>
        /// Same steps as drawPlayer1 for slot 2, laid out in the lower left area with the score
        /// right-aligned to x 270.
        /// </summary>
        public void drawPlayer3(SpriteBatch sBatch)
        {
            sBatch.DrawString(font, players[2].Name, new Vector2(168, 396), Color.White);

            Vector2 scorePos = new Vector2(270, 455);
            scorePos.X -= font.MeasureString(players[2].score.ToString()).X;

            if (Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.LifeBaddle)
            {
                if (players[2].Lives > 0)
                    sBatch.DrawString(font, players[2].score.ToString(), scorePos, Color.White);
                else
                {
                    scorePos.X -= font.MeasureString("ut").X;
                    sBatch.DrawString(font, "Out", scorePos, Color.White);
                }
            }
            else
                sBatch.DrawString(font, players[2].score.ToString(), scorePos, Color.White);

            Player p = players[2];
            if (p.ActivePaddlePowerIndex > -1 && p.StoredPowers.Count > 0)
            {
                int previousPower = p.ActivePaddlePowerIndex - 1;
                if (previousPower < 0)
                    previousPower = p.StoredPowers.Count - 1;
                int currentPower = p.ActivePaddlePowerIndex;
                int nextPoer = p.ActivePaddlePowerIndex + 1;
                if (nextPoer >= p.StoredPowers.Count)
                    nextPoer = 0;
                SpriteSheet sheet = PaddlePower.IconSheet;
                PaddlePower powerIcon = p.StoredPowers[previousPower];
                Rectangle srcRec = sheet.SourceRectangle(powerIcon.NextUpGUIImage);
                if (p.StoredPowers.Count > 2)
                    sBatch.Draw(sheet.Texture, new Rectangle(156, 581, srcRec.Width, srcRec.Height), srcRec, Color.White);
                powerIcon = p.StoredPowers[currentPower];
                srcRec = sheet.SourceRectangle(powerIcon.ActiveGUIImage);
                sBatch.Draw(sheet.Texture, new Rectangle(215, 519, srcRec.Width, srcRec.Height), srcRec, Color.White);
                if (p.StoredPowers.Count > 1)
                {
                    powerIcon = p.StoredPowers[nextPoer];
                    srcRec = sheet.SourceRectangle(powerIcon.NextUpGUIImage);
                    sBatch.Draw(sheet.Texture, new Rectangle(278, 581, srcRec.Width, srcRec.Height), srcRec, Color.White);
                }
            }
            if (p.myControler != null)
            {
                if (p.myControler.isButtonDown(Buttons.LeftShoulder) || p.myControler.isButtonDown(Buttons.LeftTrigger))
                    sBatch.Draw(leftActive, new Vector2(170, 517), Color.White);
                else
                    sBatch.Draw(leftStatic, new Vector2(170, 517), Color.White);
                if (p.myControler.isButtonDown(Buttons.RightShoulder) || p.myControler.isButtonDown(Buttons.RightTrigger))
                    sBatch.Draw(rightActive, new Vector2(295, 517), Color.White);
                else
                    sBatch.Draw(rightStatic, new Vector2(295, 517), Color.White);
            }

            if (Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.LifeBaddle)
            {
                Vector2 boxPos = new Vector2(205, 574);
                Vector2 textPos = boxPos + new Vector2(lifeBox.Width, lifeBox.Height) / 2;
                sBatch.Draw(lifeBox, boxPos, Color.White);
                string d = players[2].Lives.ToString();
                Vector2 mess = textPos;
                mess.X -= (font.MeasureString(d).X / 2);
                mess.Y -= (font.MeasureString(d).Y / 2);
                sBatch.DrawString(font, d, mess, Color.White);
            }
        }

        /// <summary>
        /// Same steps as drawPlayer1 for slot 3, laid out in the lower right area with the score
        /// right-aligned to x 1070.
        /// </summary>
        public void drawPlayer4(SpriteBatch sBatch)
        {
            sBatch.DrawString(font, players[3].Name, new Vector2(965, 398), Color.White);

            Vector2 scorePos = new Vector2(1070, 457);
            scorePos.X -= font.MeasureString(players[3].score.ToString()).X;

            if (Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.LifeBaddle)
            {
                if (players[3].Lives > 0)
                    sBatch.DrawString(font, players[3].score.ToString(), scorePos, Color.White);
                else
                {
                    scorePos.X -= font.MeasureString("ut").X;
                    sBatch.DrawString(font, "Out", scorePos, Color.White);
                }
            }
            else
                sBatch.DrawString(font, players[3].score.ToString(), scorePos, Color.White);

            Player p = players[3];
            if (p.ActivePaddlePowerIndex > -1 && p.StoredPowers.Count > 0)
            {
                int previousPower = p.ActivePaddlePowerIndex - 1;
                if (previousPower < 0)
                    previousPower = p.StoredPowers.Count - 1;
                int currentPower = p.ActivePaddlePowerIndex;
                int nextPoer = p.ActivePaddlePowerIndex + 1;
                if (nextPoer >= p.StoredPowers.Count)
                    nextPoer = 0;
                SpriteSheet sheet = PaddlePower.IconSheet;
                PaddlePower powerIcon = p.StoredPowers[previousPower];
                Rectangle srcRec = sheet.SourceRectangle(powerIcon.NextUpGUIImage);
                if (p.StoredPowers.Count > 2)
                    sBatch.Draw(sheet.Texture, new Rectangle(962, 588, srcRec.Width, srcRec.Height), srcRec, Color.White);
                powerIcon = p.StoredPowers[currentPower];
                srcRec = sheet.SourceRectangle(powerIcon.ActiveGUIImage);
                sBatch.Draw(sheet.Texture, new Rectangle(1020, 518, srcRec.Width, srcRec.Height), srcRec, Color.White);
                if (p.StoredPowers.Count > 1)
                {
                    powerIcon = p.StoredPowers[nextPoer];
                    srcRec = sheet.SourceRectangle(powerIcon.NextUpGUIImage);
                    sBatch.Draw(sheet.Texture, new Rectangle(1080, 588, srcRec.Width, srcRec.Height), srcRec, Color.White);
                }
            }

            if (p.myControler != null)
            {
                if (p.myControler.isButtonDown(Buttons.LeftShoulder) || p.myControler.isButtonDown(Buttons.LeftTrigger))
                    sBatch.Draw(leftActive, new Vector2(967, 518), Color.White);
                else
                    sBatch.Draw(leftStatic, new Vector2(967, 518), Color.White);
                if (p.myControler.isButtonDown(Buttons.RightShoulder) || p.myControler.isButtonDown(Buttons.RightTrigger))
                    sBatch.Draw(rightActive, new Vector2(1106, 518), Color.White);
                else
                    sBatch.Draw(rightStatic, new Vector2(1106, 518), Color.White);
            }

            if (Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.LifeBaddle)
            {
                Vector2 boxPos = new Vector2(1008, 569);
                Vector2 textPos = boxPos + new Vector2(lifeBox.Width, lifeBox.Height) / 2;
                sBatch.Draw(lifeBox, boxPos, Color.White);
                string d = p.Lives.ToString();
                Vector2 mess = textPos;
                mess.X -= (font.MeasureString(d).X / 2);
                mess.Y -= (font.MeasureString(d).Y / 2);
                sBatch.DrawString(font, d, mess, Color.White);
            }
        }
    }
}
