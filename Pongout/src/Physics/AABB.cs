using Microsoft.Xna.Framework;

namespace Pongout.Physics {
    /// <summary>
    /// Rectangular axis aligned bounding box
    /// </summary>
    class AABB : Polygon {

        private float width;
        private float height;

        /// <summary>
        /// creates a new aab,
        /// positioned at {0,0}
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>

        public AABB(float width, float height) {
            this.width = width;
            this.height = height;
            setUpPoints();
        }

        /// <summary>
        /// creates a new aab,
        /// positioned at the vector given
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public AABB(float width, float height, Vector2 pos) {
            this.width = width;
            this.height = height;

            setUpPoints();
            // Points are built at the origin first, then shifted to pos.
            moveBy(pos);
        }

        #region Get/Set
        /// <summary>
        /// get or set the width
        /// </summary>
        public float Width {
            get { return width; }
            set {
                width = value;
                // This rebuilds the points so the corners follow the new size.
                setUpPoints();
            }
        }

        /// <summary>
        /// get or set the height of AABB
        /// </summary>
        public float Height {
            get { return height; }
            set {
                height = value;
                setUpPoints();
            }
        }
        #endregion


        /// <summary>
        /// the bounding points must be CCW
        /// </summary>
        protected void setUpPoints() {
            Vector2 start;
            // if already made keep position
            if (Points.Count > 0) {
                start = new Vector2(Points[0].X, Points[0].Y);
            }
            else {
                start = new Vector2(0.0f);
            }

            Points.Clear();
            // (0,0) is always added first, so Points[0] is the top-left corner that the position
            // capture above reads back. Example: a 5-wide box at (10,20) widened to 8 keeps
            // (10,20), and its right edge moves from 15 to 18.
            addPoint(new Vector2(0, 0));
            addPoint(new Vector2(0, height));
            addPoint(new Vector2(width, height));
            addPoint(new Vector2(width, 0));

            moveBy(start);
        }
        
    }
}
