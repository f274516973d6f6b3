/*
 * Builds a three-point polygon inside a width-by-height box, with its tip pointing in one of four
 * directions. Every change to width, height or facing rebuilds the points through setUpPoints,
 * which keeps the box's top-left corner where it was. centerOn instead places the middle of the
 * box on a given point.
 */
using PongoutData;
using Microsoft.Xna.Framework;

namespace Pongout.Physics
{
    class EquilateralTriangle:Polygon
    {
        protected float width;
        protected float height;
        protected POINT_FACING facing;

        public EquilateralTriangle(float w, float h, POINT_FACING pFacing)
        {
            width = w;
            height = h;
            facing = pFacing;
            setUpPoints();
        }

        public EquilateralTriangle(float w, float h, POINT_FACING pFacing, Vector2 pos)
        {
            width = w;
            height = h;
            facing = pFacing;
            setUpPoints();
            // The points were built from the origin, so this shift puts the box's top-left corner
            // at pos.
            moveBy(pos);
        }

        protected void setUpPoints()
        {
            Vector2 oldpos;
            // Only an existing shape has a corner to keep; on the first build the points start at
            // the origin.
            if (Points.Count > 0)
            {
                oldpos = new Vector2(minX(), minY());
            }
            else
            {
                oldpos = new Vector2(0, 0);
            }
            Points.Clear();
            if (facing == POINT_FACING.Top)
            {
                // Facing Top with width 10 and height 8 gives (5,0), (10,8) and (0,8): the tip is
                // centred on the top edge and the base runs along the bottom.
                addPoint(new Vector2(width / 2, 0));
                addPoint(new Vector2(width, height));
                addPoint(new Vector2(0, height));
            }
            else if (facing == POINT_FACING.Bottom)
            {
                addPoint(new Vector2(0, 0));
                addPoint(new Vector2(width, 0));
                addPoint(new Vector2(width / 2, height));
            }
            else if (facing == POINT_FACING.Right)
            {
                addPoint(new Vector2(0, 0));
                addPoint(new Vector2(width, height / 2));
                addPoint(new Vector2(0, height));
            }
            else if (facing == POINT_FACING.Left)
            {
                addPoint(new Vector2(width, 0));
                addPoint(new Vector2(width, height));
                addPoint(new Vector2(0, height / 2));
            }
            moveBy(oldpos);
        }

        public float Height
        {
            get { return height; }
            set 
            { 
                height = value;
                setUpPoints();
            }
        }

        public float Width
        {
            get { return width; }
            set 
            {
                width = value;
                setUpPoints();
            }
        }

        public POINT_FACING PointFacing
        {
            get { return facing; }
            set 
            {
                facing = value;
                setUpPoints();
            }
        }

        public override void centerOn(Vector2 pos)
        {
            // The shape is first moved back to the origin so the next shift is absolute; for pos
            // (50,50), width 10 and height 8 the top-left corner lands at (45,46).
            Vector2 old = new Vector2(minX(), minY());
            moveBy(-1 * old);
            Vector2 newpos = pos - new Vector2(width, height) / 2;
            moveBy(newpos);
        }
    }
}
