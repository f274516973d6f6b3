using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Pongout.Objects;
using Pongout.StateManager;
using Pongout.World;

namespace Pongout.Physics
{
    class SpacialCell
    {
        private List<BaseObject> objs;
        private Vector2 position;
        private float width;
        private float height;

        /// <summary>
        /// Constructor for the class
        /// </summary>
        /// <param name="pos">The top left corner of the cell</param>
        /// <param name="w">The width of the cell</param>
        /// <param name="h">The height of the cell</param>
        public SpacialCell(Vector2 pos, float w, float h)
        {
            position = pos;
            width = w;
            height = h;
            objs = new List<BaseObject>();
        }

        public void addObject(BaseObject obj)
        {
            objs.Add(obj);
        }

        public List<BaseObject> Objects
        {
            get { return objs; }
        }

        public void clear()
        {
            objs.Clear();
        }

        /// <summary>
        /// Draws the cell highlighted when it holds objects
        /// </summary>
        /// <param name="sBatch">The SpriteBatch to draw with</param>
        /// <param name="cam">The camera to use to offset the drawing</param>
        public void draw(SpriteBatch sBatch, Camera cam)
        {
            // The rectangle starts one unit up and left of the cell and is two units smaller,
            // which leaves a gap between cells next to each other.
            Rectangle cellRect = new Rectangle((int)(position.X - 1 + cam.ScreenPosition.X), (int)(position.Y - 1 + cam.ScreenPosition.Y), (int)(width - 2), (int)(height - 2));
            // Empty cells are never drawn. Only cells holding objects get the translucent red
            // fill.
            if (objs.Count != 0)
                sBatch.Draw(ScreenManager.blankTexture, cellRect, new Color(Color.Red, 150));
        }
    }
}
