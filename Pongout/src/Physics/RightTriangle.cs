using Microsoft.Xna.Framework;

namespace Pongout.Physics {
    /// <summary>
    /// 2 sided triangle with right angle inside
    /// </summary>
    class RightTriangle : Polygon {
        protected float width;
        protected float height;
        protected PongoutData.HYP_FACING facing;


        /// <summary>
        /// creates a new HypSide right triangle,
        /// positioned at {0,0}
        /// </summary>
        /// <param name="w">width</param>
        /// <param name="h">height</param>
        /// <param name="hypFacing">where is the hypotenuse facing</param>
        public RightTriangle(float w, float h, PongoutData.HYP_FACING hypFacing) {
            width = w;
            height = h;
            facing = hypFacing;

            setUpPoints();
        }

        /// <summary>
        /// creates a new HypSide right triangle,
        /// positioned AAB at the vector
        /// </summary>
        /// <param name="w">width</param>
        /// <param name="h">height</param>
        /// <param name="hypFacing">where is the hypotenuse facing</param>
        /// <param name="pos">position of axis aligned bounding box</param>
        public RightTriangle(float w, float h, PongoutData.HYP_FACING hypFacing, Vector2 pos) {
            width = w;
            height = h;
            facing = hypFacing;

            setUpPoints();
            // moveBy shifts the points just built, so it must follow setUpPoints.
            moveBy(pos);

        }

        #region Get/Set
        /// <summary>
        /// get or set the height
        /// </summary>
        public float Height {
            get { return height; }
            set {
                height = value;
                // Each setter rebuilds the points so the shape follows the new value.
                setUpPoints();
            }
        }

        /// <summary>
        /// get or set the width
        /// </summary>
        public float Width {
            get { return width; }
            set {
                width = value;
                setUpPoints();
            }
        }

        /// <summary>
        /// get or set where the triangle's hypotenuse faces
        /// </summary>
        public PongoutData.HYP_FACING HypFacing {
            get { return facing; }
            set {
                facing = value;
                setUpPoints();
            }
        }
        #endregion


        /// <summary>
        /// the bounding points must be CCW
        /// </summary>
        protected void setUpPoints() {
            // The box's top-left corner is captured as the offset to reapply after the points are
            // rebuilt around the origin, so resizing keeps the shape in place.
            Vector2 start;
            // if already made keep position
            if (Points.Count > 0) {
                start = new Vector2(minX(), minY());
            }
            else {
                start = new Vector2(0.0f);
            }

            Points.Clear();
            // Each branch leaves out one corner of the width x height box. The right angle sits at
            // (0,0) here, at (width,0) for BottomLeft, at (0,height) for TopRight and at
            // (width,height) for TopLeft: the hypotenuse faces away from it.
            if (facing == PongoutData.HYP_FACING.BottomRight) {
                addPoint(new Vector2(0, 0));
                addPoint(new Vector2(width, 0));
                addPoint(new Vector2(0, height));
            }

            else if (facing == PongoutData.HYP_FACING.BottomLeft) {

                addPoint(new Vector2(0, 0));
                addPoint(new Vector2(width, 0));
                addPoint(new Vector2(width, height));

            } else if (facing == PongoutData.HYP_FACING.TopRight) {
                addPoint(new Vector2(0, 0));
                addPoint(new Vector2(width, height));
                addPoint(new Vector2(0, height));

            }

            else if (facing == PongoutData.HYP_FACING.TopLeft) {

                addPoint(new Vector2(width, 0));
                addPoint(new Vector2(width, height));
                addPoint(new Vector2(0, height));

            }
            moveBy(start);
        }
    }
}
