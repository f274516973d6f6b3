/*
 * Tracks a rectangular view with two positions: its top-left corner in the game world and its
 * top-left corner on the screen, sharing one width and height. Edge properties read and move
 * either rectangle, keeping its size fixed. The containment tests and adjustVector work in world
 * coordinates. focusOn pans the world position toward a point or rectangle at MoveSpeed units per
 * second, one step per call.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Pongout.World
{
    public class Camera
    {
        /// <summary>
        /// Top-left corner of the view in world coordinates; the world edge properties and the
        /// focusOn pans all derive from or change this value.
        /// </summary>
        private Vector2 worldPosition;      // where is it in the world being rendered
                                            // and returns information about it

        private Vector2 drawPosition;       // where would the camera be drawn on screen.
                                            // and then needs to return that information as
                                            // well

        private Vector2 moveSpeed;

        /// <summary>
        /// Shared by both the world and the screen rectangle; the rectangle properties truncate
        /// them to int.
        /// </summary>
        private float width, height;

        public float Width
        {
            get { return width; }
            set { width = value; }
        }

        public float Height
        {
            get { return height; }
            set { height = value; }
        }

        private float noScroll;

        public float NoScrollPercent
        {
            get { return noScroll; }
            // Values outside 0 to 1 are clamped, so setting 1.5 stores 1.
            set { noScroll = MathHelper.Clamp(value, 0f, 1f); }
        }

        public Vector2 MoveSpeed
        {
            get { return moveSpeed; }
            set { moveSpeed = value; }
        }

        /* ----- World Accessors ----- */
        public Vector2 WorldPosition
        {
            get { return worldPosition; }
            set { worldPosition = value; }
        }

        public float WorldLeft
        {
            get { return worldPosition.X; }
            set { worldPosition.X = value; }
        }

        public float WorldRight
        {
            get { return worldPosition.X + Width; }
            set
            {
                // Shifts the whole view so its right edge lands on the value, keeping Width: with
                // Width 800 and WorldLeft 100, setting WorldRight to 1000 moves WorldLeft to 200.
                float offset = value - WorldRight;
                worldPosition.X += offset;
            }
        }

        public float WorldTop
        {
            get { return worldPosition.Y; }
            set { worldPosition.Y = value; }
        }

        public float WorldBottom
        {
            get { return worldPosition.Y + Height;}
            set
            {
                // Same shift as WorldRight, on the vertical axis.
                float offset = value - WorldBottom;
                worldPosition.Y += offset;
            }
        }

        public Rectangle WorldRectangle
        {
            get
            {
                return new Rectangle((int)worldPosition.X, (int)worldPosition.Y,
                    (int)Width, (int)Height);
            }
        }
        /* ---- End World ----- */

        /* ----- Screen Accessors ------ */
        public Vector2 ScreenPosition
        {
            get { return drawPosition; }
            set { drawPosition = value; }
        }

        public float ScreenLeft
        {
            get { return drawPosition.X; }
            set { drawPosition.X = value; }
        }

        public float ScreenRight
        {
            get { return drawPosition.X + Width; }
            set
            {
                // Moves the screen rectangle as a whole; Width itself is never changed by the edge
                // setters.
                float offset = value - ScreenRight;
                drawPosition.X += offset;
            }
        }

        public float ScreenTop
        {
            get { return drawPosition.Y; }
            set { drawPosition.Y = value; }
        }

        public float ScreenBottom
        {
            get { return drawPosition.Y + Height; }
            set
            {
                float offset = value - ScreenBottom;
                drawPosition.Y += offset;
            }
        }

        public Rectangle ScreenRectangle
        {
            get
            {
                return new Rectangle((int)drawPosition.X, (int)drawPosition.Y,
                    (int)Width, (int)Height);
            }
        }
        /* ------ End Screen ------ */

        public Camera(Vector2 screenPos, float width, float height)
        {
            this.worldPosition = new Vector2(0);
            this.drawPosition = screenPos;

            // Default pan speed is 400 world units per second on each axis.
            this.moveSpeed = new Vector2(400);

            this.width = width;
            this.height = height;

            // What percetage of the camera no panning 
            noScroll = 0;
        }

        /// <summary>
        /// tells us if a point is contained by the cameras view
        /// </summary>
        /// <param name="point">point in the world</param>
        /// <returns>if the camera sees th point</returns>
        public bool worldContains(Vector2 point)
        {
            Rectangle world = WorldRectangle;
            // The comparisons are strict, so a point lying exactly on an edge counts as outside.
            if (point.X > world.Left && point.X < world.Right &&
                point.Y > world.Top && point.Y < world.Bottom )
            {
                return true;
            }

            return false;
        }

        public bool worldContains(Rectangle rect)
        {
            Rectangle world = WorldRectangle;
            // A rectangle counts as visible when it touches the view or lies fully inside it.
            if (world.Intersects(rect) || WorldRectangle.Contains(rect))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// returns a vector2 position that is adjusted to fit the screen.
        /// for drawing
        /// </summary>
        /// <param name="pos">world game position</param>
        /// <returns>position on the camera screen</returns>
        public Vector2 adjustVector(Vector2 pos)
        {
            // Gives the position relative to the view's world top-left: with the camera at (100,
            // 50), a world point (300, 200) maps to (200, 150).
            return pos - worldPosition;
        }

        public void focusOn(Vector2 point, GameTime time)
        {
            Vector2 moveDir = new Vector2(0);

            // Each axis moves only while the point lies outside the view, so a point already
            // inside leaves the camera still.
            if (point.X > WorldRight)
            {
                moveDir.X = 1f;
            }
            else if (point.X < WorldLeft)
            {
                moveDir.X = -1f;
            }

            if (point.Y > WorldBottom)
            {
                moveDir.Y = 1f;
            }
            else if (point.Y < WorldTop)
            {
                moveDir.Y = -1f;
            }

            // The step is speed times elapsed milliseconds over 1000; at 400 units per second and
            // 16 ms, it moves 6.4 units per axis. Only the Milliseconds component of the elapsed
            // time is used.
            moveDir *= moveSpeed / 1000f * time.ElapsedGameTime.Milliseconds;

            worldPosition += moveDir;
        }

        public void focusOn(Rectangle rect, GameTime time)
        {
            Vector2 moveDir = new Vector2(0);

            // The right side is tested before the left, so a rectangle wider than the view that
            // sticks out on both sides pans the camera right; bottom likewise wins over top.
            if (rect.Right > WorldRight)
            {
                moveDir.X = 1f;
            }
            else if (rect.Left < WorldLeft)
            {
                moveDir.X = -1f;
            }

            if (rect.Bottom > WorldBottom)
            {
                moveDir.Y = 1f;
            }
            else if (rect.Top < WorldTop)
            {
                moveDir.Y = -1f;
            }

            moveDir *= moveSpeed/1000f * time.ElapsedGameTime.Milliseconds;

            worldPosition += moveDir;
        }
    }
}
