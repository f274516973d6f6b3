using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Pongout.World;

namespace Pongout.Objects
{
    /// <summary>
    /// An object drawn from a single texture, stretched over its bounds like the frames of an
    /// AnimatedObject. Its size starts as the texture's size.
    /// </summary>
    public class ImageObject : BaseObject
    {
        #region Declarations

        private Texture2D image;
        private Color tint;
        private bool visible;

        #endregion

        #region Property Accessors

        public Texture2D Image
        {
            get { return image; }
            set { image = value; }
        }

        public Color Tint
        {
            get { return tint; }
            set { tint = value; }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        #endregion

        #region Constructor

        public ImageObject(Texture2D img, Vector2 pos, int drawOrder)
            : base(pos, drawOrder, img.Width, img.Height)
        {
            image = img;
            tint = Color.White;
            visible = true;
        }

        #endregion

        #region Implemented Abstracts

        /// <summary>
        /// A still image has nothing to update.
        /// </summary>
        public override void update(GameTime time)
        {
        }

        public override void draw(SpriteBatch sBatch)
        {
            if (visible)
            {
                sBatch.Draw(image, Bounds, tint);
            }
        }

        public override void draw(SpriteBatch sBatch, Camera cam)
        {
            if (visible)
            {
                // Only the position is moved to screen space; the size is still taken from Bounds.
                Rectangle posRect = Bounds;
                posRect.X = (int)(this.X - cam.WorldPosition.X + cam.ScreenPosition.X);
                posRect.Y = (int)(this.Y - cam.WorldPosition.Y + cam.ScreenPosition.Y);
                sBatch.Draw(image, posRect, tint);
            }
        }

        /// <summary>
        /// The texture is shared through the content manager, so only the reference is dropped.
        /// </summary>
        public override void Dispose()
        {
            image = null;
        }

        #endregion
    }
}
