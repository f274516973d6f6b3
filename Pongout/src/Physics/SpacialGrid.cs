using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Pongout.World;
using Pongout.Objects;

namespace Pongout.Physics
{
    /// <summary>
    /// Uniform grid of divisions x divisions cells over a w x h area; each object is put in every
    /// cell its swept bounds touch, so only objects sharing a cell are tested together.
    /// </summary>
    class SpacialGrid
    {
        SpacialCell[,] grid;
        int divisions;
        float width;
        float height;

        /// <summary>
        /// The grid is square in cell count even if w and h differ; e.g. 1200 x 800 with 4
        /// divisions gives 300 x 200 cells.
        /// </summary>
        public SpacialGrid(float w, float h, int div)
        {
            this.grid = new SpacialCell[div, div];
            this.divisions = div;
            this.width = w;
            this.height = h;

            this.createGrid();
        }

        private void createGrid()
        {
            float cellWidth = this.width / this.divisions; //Create individual width/height
            float cellHeight = this.height / this.divisions;

            for (int x = 0; x < this.divisions; x++) //Create each cell
            {
                for (int y = 0; y < this.divisions; y++)
                {
                    // Cells are indexed [row, column], i.e. [y, x]; every lookup in this class
                    // must keep that order.
                    grid[y, x] = new SpacialCell(new Vector2(x * cellWidth, y * cellHeight), cellWidth, cellHeight); //This places the 1st divison (0 - (width/divs)) into 0,0 etc;
                }
            }
        }

        /// <summary>
        /// Expands the object's bounds by this frame's movement on each axis so a fast object is
        /// registered in every cell it could pass through, not just where it starts.
        /// </summary>
        public void insertObject(BaseObject obj, Vector2 frameMovement)
        {
            //Addresses for the start/end grid cells to check on the x and y axis.
            int xStart = 0;
            int xEnd = 0;

            int yStart = 0;
            int yEnd = 0;

            float cellWidth = this.width / this.divisions; //Create individual width/height
            float cellHeight = this.height / this.divisions;

            //Determine the x axis cells to check...
            if (frameMovement.X > 0) //If the movement directions is positive on the movement axis (i.e. +ve toward max bounds 
            {
                // Moving toward larger values extends the far edge; e.g. maxX 290, move 20, cell
                // width 300 gives xEnd 1 while xStart stays at the current minX cell.
                xEnd = (int)((obj.PolyBounds.maxX() + frameMovement.X) / cellWidth); //Add the potential displacement to the bounds to find where it would be this frame
                xStart = (int)(obj.PolyBounds.minX() / cellWidth); //This frame
            }
            else
            {
                // A zero or negative move extends the near edge instead; with zero movement this
                // is just the current bounds.
                xStart = (int)((obj.PolyBounds.minX() + frameMovement.X) / cellWidth); //Add the potential displacement to the bounds to find where it would be this frame
                xEnd = (int)(obj.PolyBounds.maxX() / cellWidth);
            }

            //Determine the y axis cells to check...
            if (frameMovement.Y > 0) //If the movement directions is positive on the movement axis (i.e. +ve toward max bounds 
            {
                yEnd = (int)((obj.PolyBounds.maxY() + frameMovement.Y) / cellHeight); //Add the potential displacement to the bounds to find where it would be this frame
                yStart = (int)(obj.PolyBounds.minY() / cellHeight); //This frame
            }
            else
            {
                yEnd= (int)(obj.PolyBounds.maxY() / cellHeight);
                yStart = (int)((obj.PolyBounds.minY() + frameMovement.Y) / cellHeight); //Add the potential displacement to the bounds to find where it would be this frame
            }

            //Stops us from checking below 0
            if (xStart < 0) xStart = 0;
            if (xEnd > this.divisions - 1) xEnd = this.divisions - 1;
            if (yStart < 0) yStart = 0;
            if (yEnd > this.divisions - 1) yEnd = this.divisions - 1;

            // Both ends are inclusive; an object can be added to many cells, so the same object
            // may appear in several cells.
            for (int x = xStart; x <= xEnd; x++)
            {
                for (int y = yStart; y <= yEnd; y++)
                {
                    this.grid[y, x].addObject(obj); //Add the object to the grid cell
                }
            }
        }

        //Build a list of objects that could collide with the one given (this is called after inserting the object).
        public void getObjects(BaseObject obj, Vector2 frameMovement, ref List<BaseObject> collisions)
        {
            //Addresses for the start/end grid cells to check on the x and y axis.
            int xStart = 0;
            int xEnd = 0;

            int yStart = 0;
            int yEnd = 0;

            float cellWidth = this.width / this.divisions; //Create individual width/height
            float cellHeight = this.height / this.divisions;

            //Determine the x axis cells to check...
            if (frameMovement.X > 0) //If the movement directions is positive on the movement axis (i.e. +ve toward max bounds 
            {
                xEnd = (int)((obj.PolyBounds.maxX() + frameMovement.X) / cellWidth); //Add the potential displacement to the bounds to find where it would be this frame
                xStart = (int)(obj.PolyBounds.minX() / cellWidth); //This frame
            }
            else
            {
                xStart = (int)((obj.PolyBounds.minX() + frameMovement.X) / cellWidth); //Add the potential displacement to the bounds to find where it would be this frame
                xEnd = (int)(obj.PolyBounds.maxX() / cellWidth);
            }

            //Determine the y axis cells to check...
            if (frameMovement.Y > 0) //If the movement directions is positive on the movement axis (i.e. +ve toward max bounds 
            {
                yEnd = (int)((obj.PolyBounds.maxY() + frameMovement.Y) / cellHeight); //Add the potential displacement to the bounds to find where it would be this frame
                yStart = (int)(obj.PolyBounds.minY() / cellHeight); //This frame
            }
            else
            {
                yEnd = (int)(obj.PolyBounds.maxY() / cellHeight); 
                yStart = (int)((obj.PolyBounds.minY() + frameMovement.Y) / cellHeight); //Add the potential displacement to the bounds to find where it would be this frame
            }

            //Stops us from checking below 0
            if (xStart < 0) xStart = 0;
            if (xEnd > this.divisions - 1) xEnd = this.divisions - 1;
            if (yStart < 0) yStart = 0;
            if (yEnd > this.divisions - 1) yEnd = this.divisions - 1;

            for (int x = xStart; x <= xEnd; x++)
            {
                for (int y = yStart; y <= yEnd; y++)
                {
                    // An entry shared by several visited cells is added once per cell, so the list
                    // can contain duplicates; the object itself is skipped by reference.
                    foreach (BaseObject entry in this.grid[y, x].Objects)
                    {
                        if (entry != obj)
                        {
                            collisions.Add(entry); //Add the object to the collision list
                        }
                    }
                }
            }
        }

        public void draw(SpriteBatch sBatch, Camera cam)
        {
            for (int x = 0; x < this.divisions; x++)
            {
                for (int y = 0; y < this.divisions; y++)
                {
                    grid[y, x].draw(sBatch, cam);
                }
            }
        }

        /// <summary>
        /// Empties every cell; objects need reinserting afterwards before any query finds them.
        /// </summary>
        public void clear()
        {
            for (int x = 0; x < this.divisions; x++)
            {
                for (int y = 0; y < this.divisions; y++)
                {
                    grid[y, x].clear();
                }
            }
        }
    }
}
