/*
 * Help screen that shows a row of topic buttons and draws the content for whichever button is
 * currently selected. LoadContent builds the header, the buttons, their left/right navigation
 * chain and the panels, and loads every texture and font that the draw methods use. Draw lets the
 * base menu render its components first. It then opens its own sprite batch and picks one draw
 * method by matching the selected button's text. Only the Back button reacts to being chosen, by
 * closing the screen. The other topics change the content just by being highlighted.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pongout.StateManager;
using Pongout.Objects;
using Pongout.Physics;
using Pongout.Objects.Obstacles;

namespace Pongout.Screens
{
    class HelpMenuScreen : GoodMenuScreen
    {
        #region Fields
        /// <summary>
        /// Four font sizes: bigFont for titles, smallFont for Back and the leave prompt,
        /// smallerFont for button and item labels, and smallestFont for descriptions.
        /// </summary>
        SpriteFont bigFont, smallFont, smallerFont, smallestFont;
        /// <summary>
        /// Icon textures shown beside each help entry. They are loaded in LoadContent and must
        /// exist before Draw runs.
        /// </summary>
        Texture2D controllerImg, cannonLoader, ballGrow, multiplyer, extraBall, speedup;
        Texture2D ballSteal, smokeScreen, reversal, slowMo, cannon, wormhole, fadingTri;
        Texture2D aBtn;
        #endregion

        /// <summary>
        /// Fonts are loaded first because the header and buttons are built with them.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            //
            // Create our fonts
            //
            bigFont = screenContent.Load<SpriteFont>("GUI\\mainMenuFont");
            smallFont = screenContent.Load<SpriteFont>("GUI\\smallFont");
            smallerFont = screenContent.Load<SpriteFont>("GUI\\smallerFont");
            smallestFont = screenContent.Load<SpriteFont>("GUI\\smallestFont");

            //
            // Create our header
            //
            Texture2D backer = screenContent.Load<Texture2D>("GUI\\Buttons\\large");
            HeaderPanel header = new HeaderPanel(new Vector2(770, 79), bigFont, "Help", backer);
            addComponenet(header);

            //
            // Create our buttons
            //
            TextButton tb = new TextButton(new Vector2(185, 588), "Controls", smallerFont);
            // The button x positions are hand-placed across the menu bar. For example, 410-98 puts
            // Modes at x = 312.
            addComponenet(tb);

            TextButton tb2 = new TextButton(new Vector2(410-98, 588), "Modes", smallerFont);
            addComponenet(tb2);

            TextButton tb3 = new TextButton(new Vector2(417, 588), "Baddle Blocks", smallerFont);
            addComponenet(tb3);

            TextButton tb6 = new TextButton(new Vector2(609, 588), "Paddle Powers", smallerFont);
            addComponenet(tb6);

            TextButton tb7 = new TextButton(new Vector2(821, 588), "Obstacles", smallerFont);
            addComponenet(tb7);

            // Back uses the larger smallFont, so it sits at y 581 instead of 588 to line up with
            // the other labels.
            TextButton tb9 = new TextButton(new Vector2(1010, 581), "Back", smallFont);
            addComponenet(tb9);
            // Back is the only button with a Selected handler. The other buttons just change what
            // Draw shows while they are highlighted.
            tb9.Selected += new EventHandler<PlayerIndexEventArgs>(this.backSelect);

            //
            // Create our image panels
            //
            Texture2D imgBacker = screenContent.Load<Texture2D>(@"GUI\Panels\helpContentBox");
            Texture2D bar = screenContent.Load<Texture2D>(@"GUI\Panels\helpMenuBar");
            // The content box is added before the menu bar and sits behind the topic text that
            // Draw paints over it.
            ImagePanel contentImg = new ImagePanel(new Vector2(150f, 160f), imgBacker);
            addComponenet(contentImg);
            ImagePanel menuBar = new ImagePanel(new Vector2(172f, 580f), bar);
            addComponenet(menuBar);

            
            //
            // Draw the connections!
            //
            // I. Horizontal
            tb.RightConnection = tb2;
            // The chain runs Controls, Modes, Baddle Blocks, Paddle Powers, Obstacles, Back.
            // Controls has no left link and Back has no right link, so horizontal navigation stops
            // at both ends.
            tb2.LeftConnection = tb; tb2.RightConnection = tb3;
            tb3.LeftConnection = tb2; tb3.RightConnection = tb6;
            tb6.LeftConnection = tb3; tb6.RightConnection = tb7;
            tb7.LeftConnection = tb6; tb7.RightConnection = tb9;
            tb9.LeftConnection = tb7;

            // Icons are loaded from the same asset paths the game objects use, so the help shows
            // the in-game art.
            controllerImg = screenContent.Load<Texture2D>(@"GUI\Panels\controler");
            cannonLoader = screenContent.Load<Texture2D>(@"Powerup\Square\BallKill");
            extraBall = screenContent.Load<Texture2D>(@"Powerup\Square\AddBall");
            speedup = screenContent.Load<Texture2D>(@"Powerup\Square\Speedup");
            multiplyer = screenContent.Load<Texture2D>(@"Powerup\Square\PointBonus");
            ballGrow = screenContent.Load<Texture2D>(@"Powerup\Square\SizeDouble");
            ballSteal = screenContent.Load<Texture2D>(@"PaddlePowers\FallingIcons\BallSteal");
            smokeScreen = screenContent.Load<Texture2D>(@"PaddlePowers\FallingIcons\SmokeScreen");
            slowMo = screenContent.Load<Texture2D>(@"PaddlePowers\FallingIcons\SlowMo");
            reversal = screenContent.Load<Texture2D>(@"PaddlePowers\FallingIcons\Reversal");
            cannon = screenContent.Load<Texture2D>(@"Obstacles\Cannon\cannon1");
            fadingTri = screenContent.Load<Texture2D>(@"Obstacles\FadingTriangle\tri1");
            wormhole = screenContent.Load<Texture2D>(@"Obstacles\WormHole\w01");
            aBtn = screenContent.Load<Texture2D>(@"AButton");
        }

        /// <summary>
        /// Defers entirely to the base screen, which owns the loaded content.
        /// </summary>
        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// Closes the help screen when Back is chosen.
        /// </summary>
        void backSelect(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
        }

        /// <summary>
        /// Navigation and selection are left to the base menu screen, which follows the connections
        /// set in LoadContent.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
        }

        /// <summary>
        /// The base draw runs first, so the topic content painted afterwards appears over the
        /// panels and buttons.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // NonPremultiplied blending matches the blend state passed in here. Every draw helper
            // below relies on this Begin and must run before the End.
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // The cast gives null when the selection is missing or is not a TextButton, and then
            // nothing topic-specific is drawn.
            TextButton selectedButton = selectedComp as TextButton;
            if (selectedButton != null)
            {
                // The cases are the exact button labels from LoadContent, so renaming a button
                // without changing its case leaves that topic blank.
                switch (selectedButton.Text)
                {
                    case "Controls":
                        drawControls();
                        break;
                    case "Modes":
                        drawModes();
                        break;
                    case "Baddle Blocks":
                        drawBaddleBlocks();
                        break;
                    case "Paddle Powers":
                        drawPaddlePowers();
                        break;
                    case "Obstacles":
                        drawObstacles();
                        break;
                    case "Back":
                        drawLeave();
                        break;
                }
            }
            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Each topic draws its title in bigFont at the same spot, (175, 165), inside the content
        /// box.
        /// </summary>
        public void drawControls()
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;
            sb.DrawString(bigFont, "Controls", new Vector2(175f, 165f), Color.Yellow);
            sb.Draw(controllerImg, new Vector2(377f, 197f), Color.White);
        }

        /// <summary>
        /// Three columns start 325 pixels apart at x 175, 500 and 825, each a mode name with its
        /// description below.
        /// </summary>
        public void drawModes()
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;
            sb.DrawString(bigFont, "Modes", new Vector2(175f, 165f), Color.Yellow);
            sb.DrawString(smallerFont, "Tag Baddle", new Vector2(175f, 245f), Color.Yellow);
            sb.DrawString(smallerFont, "Point Baddle", new Vector2(500f, 245f), Color.Yellow);
            sb.DrawString(smallerFont, "Life Baddle", new Vector2(825f, 245f), Color.Yellow);

            // The descriptions are wrapped by hand with \n so each fits its 325-pixel column.
            sb.DrawString(smallestFont, "Similar to Points Baddle\nbut with a twist. All" +
                "\nblocks start neutral.\nEach ball hit changes the\nbrick to that balls color." +
                "\nIf the brick is already the\nsame color. The brick will\ntake damage and " +
                "give\npoints to its owner.",
                new Vector2(175f, 285f), Color.White);

            sb.DrawString(smallestFont, "Players compete for high\nscore. By breaking bricks" +
                "\nand getting the ball past" +
                "\nopponents. This game lasts" +
                "\nuntill either time runs" +
                "\nout or all bricks are" +
                "\nbroken.\n",
                new Vector2(500f, 285f), Color.White);

            sb.DrawString(smallestFont, "This mode is a last" +
                "\nman standing game." +
                "\nEveryone gets 3 lives." +
                "\nTo take a life your balll" +
                "\nmust break the opponents" +
                "\nlaser. If you run out of" +
                "\nlives you are eliminated." +
                "\nit time runs out. Score is" +
                "\nused to determine a winner.",
                new Vector2(825f, 285f), Color.White);
        }

        /// <summary>
        /// Rows are spaced 50 pixels apart starting at y 265. Each icon is drawn 3 pixels lower and
        /// each description 2 pixels lower than its label, so they line up.
        /// </summary>
        public void drawBaddleBlocks()
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;

            sb.DrawString(bigFont, "Baddle Blocks", new Vector2(175f, 165f), Color.Yellow);
            
            // Multiplyer Bonus
            sb.Draw(multiplyer, new Vector2(175f, 268f), Color.White);
            // Labels start at x 230, right of the icons at x 175.
            sb.DrawString(smallerFont, "Multiplyer Bonus", new Vector2(230f, 265f), Color.White);
            // Each description's x is set by hand to follow the width of its label, so changing a
            // label or font needs a new x.
            sb.DrawString(smallestFont, ": Multiplies your score for a short period of time", 
                new Vector2(450f, 267f), Color.White);

            // Ball Grow
            sb.Draw(ballGrow, new Vector2(175f, 318f), Color.White);
            sb.DrawString(smallerFont, "Ball Grow", new Vector2(230f, 315f), Color.White);
            sb.DrawString(smallestFont, ": Increses the size of the ball.", 
                new Vector2(367f, 317f), Color.White);

            // Cannon Loader
            sb.Draw(cannonLoader, new Vector2(175f, 368f), Color.White);
            sb.DrawString(smallerFont, "Cannon Loader", new Vector2(230f, 365f), Color.White);
            sb.DrawString(smallestFont, ": Puts the ball in a random Cannon on the map.", 
                new Vector2(410f, 367f), Color.White);

            // Extra Ball
            sb.Draw(extraBall, new Vector2(175f, 418f), Color.White);
            sb.DrawString(smallerFont, "Extra Ball", new Vector2(230f, 415f), Color.White);
            sb.DrawString(smallestFont, ": Spawns a new ball of the same color onto the map.", 
                new Vector2(375f, 417f), Color.White);

            // Speed-Up
            sb.Draw(speedup, new Vector2(175f, 468f), Color.White);
            sb.DrawString(smallerFont, "Speed-Up", new Vector2(230f, 465f), Color.White);
            sb.DrawString(smallestFont, ": Increases the speed of the ball that hits it.", 
                new Vector2(355f, 467f), Color.White);
        }

        /// <summary>
        /// Uses the same row layout as the Baddle Blocks page, with falling icons instead of block
        /// icons.
        /// </summary>
        public void drawPaddlePowers()
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;

            sb.DrawString(bigFont, "Paddle Powers", new Vector2(175f, 165f), Color.Yellow);

            // Ball Steal
            sb.Draw(ballSteal, new Vector2(175f, 268f), Color.White);
            sb.DrawString(smallerFont, "Ball Steal", new Vector2(230f, 265f), Color.White);
            sb.DrawString(smallestFont, ": Steals all the balls of the targeted player that are in play.", 
                new Vector2(371f, 267f), Color.White);

            // Smoke Screen
            sb.Draw(smokeScreen, new Vector2(175f, 318f), Color.White);
            sb.DrawString(smallerFont, "Smoke Screen", new Vector2(230f, 315f), Color.White);
            sb.DrawString(smallestFont, ": Creates a smoke cloud in front of the targeted player.", 
                new Vector2(411f, 317f), Color.White);

            // Reversal
            sb.Draw(reversal, new Vector2(175f, 368f), Color.White);
            sb.DrawString(smallerFont, "Reversal", new Vector2(230f, 365f), Color.White);
            sb.DrawString(smallestFont, ": Reverses the targeted players controls for a short time.", 
                new Vector2(358f, 367f), Color.White);

            // Slow-Mo
            sb.Draw(slowMo, new Vector2(175f, 418f), Color.White);
            sb.DrawString(smallerFont, "Slow-Mo", new Vector2(230f, 415f), Color.White);
            sb.DrawString(smallestFont, ": Slows the targeted players balls and paddle for a short time.", 
                new Vector2(334f, 417f), Color.White);

            // The footnote is drawn in yellow below the last row to explain "targeted player" in
            // the entries above.
            sb.DrawString(smallestFont, "Targeted Player = The player matching the color attack button you push.",
                new Vector2(230f, 505f), Color.Yellow);
        }

        /// <summary>
        /// Rows here are 100 pixels apart instead of 50, leaving room for a second description line
        /// under each entry.
        /// </summary>
        public void drawObstacles()
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;

            sb.DrawString(bigFont, "Obstacles", new Vector2(175f, 165f), Color.Yellow);

            // Cannon
            sb.Draw(cannon, new Vector2(175f, 268f), Color.White);
            sb.DrawString(smallerFont, "Cannon", new Vector2(230f, 265f), Color.White);
            sb.DrawString(smallestFont, ": Collects all the balls that hit it. Periodicly goes into a firing cycle",
                new Vector2(321f, 267f), Color.White);
            // The continuation line sits 33 pixels lower and starts further left than the first
            // description line.
            sb.DrawString(smallestFont, "shooting all balls it has collected since the last firing cycle.",
                new Vector2(291f, 300f), Color.White);

            // Wormhole
            sb.Draw(wormhole, new Vector2(175f, 368f), Color.White);
            sb.DrawString(smallerFont, "Wormhole", new Vector2(230f, 365f), Color.White);
            sb.DrawString(smallestFont, ": When a ball enters a wormhole it will be held for a short period of",
                new Vector2(348f, 367f), Color.White);
            sb.DrawString(smallestFont, " time. It will be released in a random direction out of a random wormhole.",
                new Vector2(318f, 400f), Color.White);

            // Fading Triangle
            sb.Draw(fadingTri, new Vector2(175f, 468f), Color.White);
            sb.DrawString(smallerFont, "Fading Triangle", new Vector2(230f, 465f), Color.White);
            sb.DrawString(smallestFont, ": Rotates to face a random direction while fading in and out", 
                new Vector2(447f, 467f), Color.White);
            sb.DrawString(smallestFont, "of visability. This is only collidable when mostly visable.",
                new Vector2(417f, 500f), Color.White);
        }

        /// <summary>
        /// Shown when Back is highlighted, prompting the player to press A to leave.
        /// </summary>
        public void drawLeave()
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;
            sb.DrawString(bigFont, "Ready To Play?", new Vector2(175f, 165f), Color.Yellow);
            // "Press " and " To Leave." are drawn apart so the A button image at x 585 fits in the
            // gap between them.
            sb.DrawString(smallFont, "Press ", new Vector2(482f, 341f), Color.White);
            sb.DrawString(smallFont, " To Leave.", new Vector2(623f, 341f), Color.White);
            sb.Draw(aBtn, new Vector2(585f, 350f), Color.White);
        }
    }
}
