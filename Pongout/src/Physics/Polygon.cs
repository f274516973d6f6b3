using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Pongout.Physics
{
    /// <summary>
    /// A convex polygon in world space: the collision shape of an object. Edge i runs from point i
    /// to point i + 1, and the last edge closes back to point 0. The shape classes (AABB,
    /// PolyCircle, CornerPoly, RightTriangle, EquilateralTriangle) add the points.
    /// </summary>
    public class Polygon
    {
        #region Declarations

        private List<Vector2> points = new List<Vector2>();

        /// <summary>
        /// Shapes nearer than this (a thousandth of a pixel) already touch: a move that small is
        /// lost to rounding, so testCollide does not report it as a meeting still to come.
        /// </summary>
        private const float TOUCHING_DISTANCE = 0.001f;

        #endregion

        #region Get/Set

        /// <summary>
        /// The corners of the polygon, in edge order
        /// </summary>
        public List<Vector2> Points
        {
            get { return points; }
        }

        /// <summary>
        /// The average of the points, which is the middle of a box or a circle.
        /// </summary>
        public Vector2 CenterPoint
        {
            get
            {
                Vector2 sum = Vector2.Zero;
                foreach (Vector2 point in points)
                {
                    sum += point;
                }
                return sum / points.Count;
            }
        }

        /// <summary>
        /// The axis aligned box around the points, cut down to whole pixels.
        /// </summary>
        public Rectangle BoundingBox
        {
            get { return new Rectangle((int)minX(), (int)minY(), (int)(maxX() - minX()), (int)(maxY() - minY())); }
        }

        #endregion

        #region Building and Moving

        /// <summary>
        /// Adds a corner after the last one
        /// </summary>
        public void addPoint(Vector2 point)
        {
            points.Add(point);
        }

        /// <summary>
        /// Shifts every point by the offset
        /// </summary>
        public void moveBy(Vector2 offset)
        {
            for (int i = 0; i < points.Count; i++)
            {
                points[i] += offset;
            }
        }

        /// <summary>
        /// Moves the polygon so its CenterPoint lands on pos
        /// </summary>
        public virtual void centerOn(Vector2 pos)
        {
            moveBy(pos - CenterPoint);
        }

        #endregion

        #region Bounds

        public float minX()
        {
            return points.Min(p => p.X);
        }

        public float maxX()
        {
            return points.Max(p => p.X);
        }

        public float minY()
        {
            return points.Min(p => p.Y);
        }

        public float maxY()
        {
            return points.Max(p => p.Y);
        }

        #endregion

        #region Edges

        /// <summary>
        /// The edge from point index to the next point; Line runs from start to end.
        /// </summary>
        private Edge getEdge(int index)
        {
            Edge edge = new Edge();
            edge.startPoint = points[index];
            edge.endPoint = points[(index + 1) % points.Count];
            edge.Line = edge.endPoint - edge.startPoint;
            return edge;
        }

        /// <summary>
        /// The edge whose nearest spot is closest to the point; on a tie the earlier edge wins.
        /// </summary>
        public Edge getClosestEdge(Vector2 point)
        {
            Edge closest = new Edge();
            float closestDistance = float.PositiveInfinity;
            for (int i = 0; i < points.Count; i++)
            {
                Edge edge = getEdge(i);
                // The point's projection onto the edge's line, kept between the two ends.
                float along = MathHelper.Clamp(DotPoduct(point - edge.startPoint, edge.Line) / edge.Line.LengthSquared(), 0f, 1f);
                float distance = (point - (edge.startPoint + edge.Line * along)).LengthSquared();
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closest = edge;
                }
            }
            return closest;
        }

        #endregion

        #region Collision

        /// <summary>
        /// Dot product of two vectors
        /// </summary>
        public static float DotPoduct(Vector2 a, Vector2 b)
        {
            return a.X * b.X + a.Y * b.Y;
        }

        /// <summary>
        /// The shadow of the polygon on an axis: the smallest and largest dot product of its points.
        /// </summary>
        private void project(Vector2 axis, out float min, out float max)
        {
            min = float.PositiveInfinity;
            max = float.NegativeInfinity;
            foreach (Vector2 point in points)
            {
                float d = DotPoduct(axis, point);
                min = Math.Min(min, d);
                max = Math.Max(max, d);
            }
        }

        /// <summary>
        /// Separating axis test against another convex polygon while this one moves by velocity
        /// relative to it (a distance: the whole movement still to come, not a speed). Every edge
        /// normal of both polygons is an axis; the shapes overlap only while their shadows overlap
        /// on every axis, so they meet at the latest time any axis starts to overlap, unless some
        /// axis stops overlapping before then.
        /// Intersect: they overlap now; intersectionTime is 0 and MinimumTranslationVector is the
        /// shortest move of this polygon out of the other.
        /// WillIntersect: they are apart now and touch at intersectionTime, a fraction of velocity
        /// (0 now, 1 at its end; later times are reported too). Shapes that touch already, closer
        /// than TOUCHING_DISTANCE, are not reported: a handler that leaves them as they are (a
        /// ball passing its owner's life bar) would otherwise meet them again at once, every
        /// pass of the frame. MinimumTranslationVector
        /// then undoes this polygon's approach along the normal of the contact, so it points from
        /// the other polygon towards this one.
        /// Neither: intersectionTime is infinity.
        /// When they meet, closestEdge is the other polygon's edge nearest this polygon's centre at
        /// that time. Object1 and Object2 are left to the caller.
        /// </summary>
        public CollisionResult testCollide(Polygon other, Vector2 velocity)
        {
            CollisionResult result = new CollisionResult();
            result.Intersect = true;
            Vector2 pushOut = Vector2.Zero;
            float smallestOverlap = float.PositiveInfinity;
            // The part of the movement during which the shadows overlap on every axis so far.
            float enterTime = float.NegativeInfinity;
            float exitTime = float.PositiveInfinity;
            Vector2 contactAxis = Vector2.Zero;
            float contactSpeed = 0f;

            foreach (Polygon shape in new Polygon[] { this, other })
            {
                for (int i = 0; i < shape.points.Count; i++)
                {
                    Vector2 line = shape.getEdge(i).Line;
                    Vector2 axis = new Vector2(-line.Y, line.X);
                    axis.Normalize();

                    float minA, maxA, minB, maxB;
                    project(axis, out minA, out maxA);
                    other.project(axis, out minB, out maxB);

                    // How far this polygon must go back along the axis, or forward, to leave the
                    // other's shadow. Shadows that only touch do not overlap.
                    float backOut = maxA - minB;
                    float forwardOut = maxB - minA;
                    if (backOut <= 0 || forwardOut <= 0)
                    {
                        result.Intersect = false;
                    }
                    else if (Math.Min(backOut, forwardOut) < smallestOverlap)
                    {
                        smallestOverlap = Math.Min(backOut, forwardOut);
                        pushOut = (backOut < forwardOut) ? -backOut * axis : forwardOut * axis;
                    }

                    // Moved by speed * t, the shadows overlap while backOut + speed * t >= 0 and
                    // forwardOut - speed * t >= 0.
                    float speed = DotPoduct(axis, velocity);
                    if (speed == 0)
                    {
                        // Standing apart on this axis, they never meet.
                        if (backOut <= 0 || forwardOut <= 0)
                        {
                            exitTime = float.NegativeInfinity;
                        }
                        continue;
                    }
                    float enter = (speed > 0) ? -backOut / speed : forwardOut / speed;
                    float exit = (speed > 0) ? forwardOut / speed : -backOut / speed;
                    if (enter > enterTime)
                    {
                        enterTime = enter;
                        contactAxis = axis;
                        contactSpeed = speed;
                    }
                    if (exit < exitTime)
                    {
                        exitTime = exit;
                    }
                }
            }

            if (result.Intersect)
            {
                result.intersectionTime = 0f;
                result.MinimumTranslationVector = pushOut;
            }
            else if (enterTime * Math.Abs(contactSpeed) > TOUCHING_DISTANCE && enterTime <= exitTime)
            {
                result.WillIntersect = true;
                result.intersectionTime = enterTime;
                result.MinimumTranslationVector = -contactSpeed * contactAxis;
            }
            else
            {
                result.intersectionTime = float.PositiveInfinity;
                return result;
            }
            result.closestEdge = other.getClosestEdge(CenterPoint + velocity * result.intersectionTime);
            return result;
        }

        #endregion
    }
}
