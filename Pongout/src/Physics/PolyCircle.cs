using System;
using Microsoft.Xna.Framework;

namespace Pongout.Physics
{
    class PolyCircle : Polygon
    {
        /// <summary>
        /// Getter and setter for the Center Property
        /// </summary>
        public Vector2 Center
        {
            get { return center; }
            set
            {
                //move the center
                center = value;
                setUpPoints();
            }
        }
        /// <summary>
        /// Getter and setter for the Radius Property
        /// </summary>
        public float Radius
        {
            get { return radius; }
            set
            {
                radius = value;
                setUpPoints();
            }
        }
				/// <summary>
				/// Getter and setter for the Sides Property; The amount of sides the circle has
				/// </summary>
				public int Sides
				{
					get { return sides; }
					set
					{
						sides = value;
						setUpPoints();
					}
				}
        protected Vector2 center;
        protected float radius;
        protected int sides = 10;

				/// <summary>
				/// Constructor for the class
				/// </summary>
				/// <param name="cent">The center of the circle</param>
				/// <param name="rad">The radius of the circle</param>
        public PolyCircle(Vector2 cent, float rad)
        {
            center = cent;
            radius = rad;
            setUpPoints();
        }
				/// <summary>
				/// Constructor for the class
				/// </summary>
				/// <param name="cent">The center of the circle</param>
				/// <param name="rad">The radius of the circle</param>
				/// <param name="pos">The position to move the circle to</param>
				public PolyCircle(Vector2 cent, float rad, Vector2 pos)
				{
					center = cent;
					radius = rad;
					setUpPoints();
					// The circle starts built around cent and is then shifted by pos, with its center.
					moveBy(pos);
					center += pos;
				}
        /// <summary>
        /// Moves the circle points to the correct spot in the game world
        /// </summary>
        protected void setUpPoints()
        {
            Points.Clear();
            // Even steps around center. With the default of 10 sides each step is 36 degrees.
            float step = (((float)Math.PI*2) / (float)sides);
            float theta = 0;
            for (int i = 0; i < sides; i++)
            {
                Vector2 tHolder = new Vector2();
                
                tHolder.X = center.X + (float)(radius * Math.Cos(theta));
                tHolder.Y = center.Y + (float)(radius * Math.Sin(theta));
                addPoint(tHolder);
                theta += step;
            }
        }
    }
}
