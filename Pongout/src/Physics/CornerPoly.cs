using Microsoft.Xna.Framework;

namespace Pongout.Physics
{
    /// <summary>
    /// This class is a pentagon that is used to make the edges on the corners of the paddle. (col detection related)
    /// </summary>
    class CornerPoly : Polygon
    {
        /// <summary>
        /// Chosen once in the constructor; it selects which of the hardcoded point sets below is
        /// used.
        /// </summary>
        private CORNER_POLY_CORNER corner;
        /// <summary>
        /// Init polygon
        /// </summary>
        /// <param name="corner">which corner this polygon is for</param>
        public CornerPoly(CORNER_POLY_CORNER corner) {
            this.corner = corner;
            // The point set depends on corner, so corner must be assigned before this call.
            setUpPoints();
        }
        /// <summary>
        /// Hardcoded points so the polygon kinda looks like a Pentagon.
        /// </summary>
        private void setUpPoints() {
            // Each set is five points in a box about 64x64 with one corner cut off diagonally. For
            // BottomRight, the edge from (23,0) to (0,23) cuts the top-left corner. A corner value
            // matched by no branch leaves the polygon with no points.
            if (corner == CORNER_POLY_CORNER.BottomRight) {
                addPoint(new Vector2(23, 0));
                addPoint(new Vector2(62, 0));
                addPoint(new Vector2(64, 64));
                addPoint(new Vector2(0, 64));
                addPoint(new Vector2(0, 23));
                return;
            }
            if (corner == CORNER_POLY_CORNER.BottomLeft) {
                addPoint(new Vector2(0, 0));
                addPoint(new Vector2(39, 0));
                addPoint(new Vector2(62, 23));
                addPoint(new Vector2(62, 64));
                addPoint(new Vector2(0, 64));
            }
            if (corner == CORNER_POLY_CORNER.TopRight) {
                addPoint(new Vector2(0, 0));
                addPoint(new Vector2(62, 0));
                addPoint(new Vector2(62, 64));
                addPoint(new Vector2(23, 64));
                addPoint(new Vector2(0, 41));
            }
            if (corner == CORNER_POLY_CORNER.TopLeft) {
                addPoint(new Vector2(0, 0));
                addPoint(new Vector2(62, 0));
                addPoint(new Vector2(62, 41));
                addPoint(new Vector2(41, 64));
                addPoint(new Vector2(0, 64));
            }
        }
    }
}
