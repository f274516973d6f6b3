/*
 * Each test runs its steps on the game's thread inside GameThread.Run, sets up a stack with
 * GameThread.Show, and puts a MessageBoxScreen over the main menu. It then advances whole frames
 * or presses keys, and checks each screen's ScreenState, its TransitionPosition and whether the
 * ScreenManager still holds it. The menu's selection and the drawn pixels are read through
 * MenuTests helpers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Pongout.Screens;
using Pongout.StateManager;
using Xunit;

namespace Pongout.Tests
{
    /// <summary>
    /// The rules of the screen stack the menus rest on: transitions and removal, popups, and
    /// input going to the top active screen only.
    /// </summary>
    public class ScreenFrameworkTests
    {
        [Fact]
        public void AScreenMovesOnAndOffOverItsTransitionTimesAndIsThenRemoved()
        {
            GameThread.Run(game =>
            {
                GameThread.Show(new BackgroundScreen(), new MainMenuScreen());
                GameScreen menu = GameThread.Top;
                MessageBoxScreen box = new MessageBoxScreen("Exit Paddle Baddle?");
                game.ScreenManager.AddScreen(box, null);

                // Six frames take the box about halfway on, so it is still TransitionOn with a
                // position near 0.5. Eight more frames finish the transition, and the box is then
                // Active at position 0.
                GameThread.Frames(6);
                Assert.Equal(ScreenState.TransitionOn, box.ScreenState);
                Assert.InRange(box.TransitionPosition, 0.4f, 0.6f);
                GameThread.Frames(8);
                Assert.Equal(ScreenState.Active, box.ScreenState);
                Assert.Equal(0, box.TransitionPosition);

                box.ExitScreen();
                GameThread.Frames(6);
                Assert.Equal(ScreenState.TransitionOff, box.ScreenState);
                // After ExitScreen the box stays in the stack while it moves off, and it leaves
                // the stack only once the transition ends.
                Assert.Contains(box, game.ScreenManager.GetScreens());
                GameThread.Frames(8);
                Assert.DoesNotContain(box, game.ScreenManager.GetScreens());

                // A screen without a transition off time goes at once.
                menu.ExitScreen();
                Assert.DoesNotContain(menu, game.ScreenManager.GetScreens());
            });
        }

        [Fact]
        public void APopupLeavesTheScreenBelowDrawnWhereAFullScreenHidesIt()
        {
            GameThread.Run(game =>
            {
                GameThread.Show(new BackgroundScreen(), new MainMenuScreen());
                GameScreen menu = GameThread.Top;
                game.ScreenManager.AddScreen(new MessageBoxScreen("Exit Paddle Baddle?"), null);
                GameThread.Frames(15);
                // A popup does not hide the screen below it, so the menu stays Active.
                Assert.Equal(ScreenState.Active, menu.ScreenState);
                // The selected "Play Now" shows yellow, dimmed, beside the box.
                Assert.Contains(MenuTests.Drawn(game, new Rectangle(250, 260, 150, 40)), c => c.R > c.B + 40);

                GameThread.Show(new BackgroundScreen(), new MainMenuScreen(), new BuyMenuScreen());
                // Index 1 is the main menu, which is Hidden under the full-screen buy menu.
                Assert.Equal(ScreenState.Hidden, game.ScreenManager.GetScreens()[1].ScreenState);
            });
        }

        [Fact]
        public void OnlyTheTopActiveScreenGetsInput()
        {
            GameThread.Run(game =>
            {
                GameThread.Show(new BackgroundScreen(), new MainMenuScreen());
                GameScreen menu = GameThread.Top, box = new MessageBoxScreen("Exit Paddle Baddle?");
                game.ScreenManager.AddScreen(box, null);

                // The box is on top, so this Down does not move the menu's selection, and Escape
                // starts the box's exit.
                GameThread.Press(Keys.Down);
                Assert.Equal("Play Now", MenuTests.Selected(menu));
                GameThread.Press(Keys.Escape);
                Assert.Equal(ScreenState.TransitionOff, box.ScreenState);

                // The box, moving off, takes no more input: the menu has it again.
                GameThread.Press(Keys.Down);
                Assert.Equal("Play Online", MenuTests.Selected(menu));
                // Once the box has moved off, it is removed and the menu is top again.
                GameThread.Frames(15);
                Assert.Same(menu, GameThread.Top);
            });
        }
    }
}
