/*
 * Collects the objects to draw for one frame in a list ordered by DrawOrder, then draws them in a
 * single sprite batch and empties the list. Objects must therefore be added again before every
 * draw call.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Pongout.Objects;
using Pongout.World;

namespace Pongout.Rendering
{
    class RenderManager:GameComponent
    {
        public SpriteBatch batch;
        private List<BaseObject> drawList;

        public RenderManager(Game game, SpriteBatch sBatch):base(game)
        {
            batch = sBatch;
            drawList = new List<BaseObject>();
            
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public void draw()
        {
            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            foreach (BaseObject obj in drawList)
            {
                obj.draw(batch);
            }
            batch.End();
            drawList.Clear();
        }

        /// <summary>
        /// Works like the other overload, but it uses the given batch and has each object draw
        /// relative to the camera.
        /// </summary>
        public void draw(Camera cam, SpriteBatch sbatch)
        {
            sbatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            foreach (BaseObject obj in drawList)
            {
                obj.draw(sbatch, cam);
            }
            sbatch.End();
            drawList.Clear();
        }

        public void addToDrawList(BaseObject obj)
        {
            if (drawList.Count == 0)
            {
                drawList.Add(obj);
            }
            else //there are objects in the list already, so we need to sory by draw order
            {
                // The new object goes before the first one with a higher DrawOrder, so lower
                // values draw first and equal values keep the order they were added in: with
                // orders 1, 3, 3, adding 2 lands at index 1 and adding 3 goes to the end.
                for(int i = 0; i < drawList.Count; i++)
                {
                    if (obj.DrawOrder < drawList[i].DrawOrder)
                    {
                        drawList.Insert(i, obj);
                        return;
                    }
                }
                drawList.Add(obj);
                return;
            }
        }

        public void clearList()
        {
            drawList.Clear();
        }

    }
}
