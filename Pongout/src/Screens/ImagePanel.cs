using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Pongout.StateManager;

namespace Pongout.Screens
{
    /// <summary>
    /// A picture on a menu that never takes part in navigation: the constructor disables it, and
    /// update and handleInput do nothing.
    /// </summary>
    internal class ImagePanel : MenuComponent
    {
        private Vector2 position;
        private Texture2D image;

        public ImagePanel(Vector2 pos, Texture2D image)
        {
            position = pos;
            this.image = image;
            IsEnabled = false;
        }

        public override void update(GameTime time)
        {
        }

        public override void draw(SpriteBatch sBatch, GameTime time)
        {
            sBatch.Draw(image, position, Color.White);
        }

        public override void handleInput(InputState state, PlayerIndex? controllingPlayer)
        {
        }
    }
}
