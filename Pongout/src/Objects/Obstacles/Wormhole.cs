/*
 * Swallows a ball on contact and, after a fixed delay, sends it out of a randomly chosen other
 * wormhole at the speed it came in with. Every wormhole adds itself to a shared static list when
 * built, and release draws the exit hole from that list. Each instance keeps three parallel
 * first-in-first-out lists of held balls, their speeds and their capture times: doActoin appends
 * to them, update checks the oldest entry, and fire removes index 0 from all three. Exit
 * directions come from eight points around the exit hole, minus any point where an object sits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Pongout.Objects;
using Pongout.Physics;
using Pongout.Sound;
using Microsoft.Xna.Framework.Graphics;

namespace Pongout.Objects.Obstacles
{
    public class WormHole : Obstacle
    {
        /// <summary>
        /// Shared by all instances. A hole stays a possible exit from the time it is built until
        /// ClearWormHoleList runs.
        /// </summary>
        static List<WormHole> wormHoleList = new List<WormHole>();
        /// <summary>
        /// Counts balls held across all wormholes. It goes up in doActoin and down in fire, and
        /// starts again at zero with the wormhole list.
        /// </summary>
        static int heldBalls = 0;
        static TimeSpan heldLength = new TimeSpan(0, 0, 0, 0, 750);
        /// <summary>
        /// These three lists stay in step: the same index in each refers to one held ball, its
        /// entry speed and its capture time.
        /// </summary>
        List<Ball> heldBallsList = new List<Ball>();
        List<float> heldBallsVelocityList = new List<float>();
        List<TimeSpan> ballTimersList = new List<TimeSpan>();
        List<goodFireDirections> goodFireDirectionsList = new List<goodFireDirections>();
        /// <summary>
        /// One exit option: a compass direction and the point 32 units out from the hole in that
        /// direction.
        /// </summary>
        private class goodFireDirections
        {
            public bool isClear;
            public wormHoleDirections direction;
            public Vector2 objPos;

            public goodFireDirections(bool clear, wormHoleDirections dir, Vector2 pos)
            {
                this.isClear = clear;
                this.direction = dir;
                this.objPos = pos;
            }
        }
        /// <summary>
        /// North means smaller Y, both for the offset points and for the velocities set in fire.
        /// </summary>
        enum wormHoleDirections
        {
            N,
            NE,
            E,
            SE,
            S,
            SW,
            W,
            NW
        };
        public static int ballCountInWormHole
        {
            get { return heldBalls; }
        }

        public static void ClearWormHoleList()
        {
            wormHoleList.Clear();
            heldBalls = 0;
        }
        /// <summary>
        /// The constructor for the WormHole
        /// </summary>
        public WormHole(Vector2 pos)
            : base(pos, 101, 100, 10, 25)
        {
            fillPossibleDirections(this);
            wormHoleList.Add(this);
            // The box matches the object's size and is centered on the middle of its area, so it
            // spans from Position to Position plus Width and Height.
            this.poly = new AABB(Width, Height);
            this.poly.centerOn(new Vector2(Width, Height) / 2 + Position);
        }

        public WormHole(Vector2 pos, int drawOrder, int frameDur, string start, string end)
            : base(pos, drawOrder, frameDur, start, end)
        {
            fillPossibleDirections(this);
            wormHoleList.Add(this);
            this.poly = new AABB(Width, Height);
            this.poly.centerOn(new Vector2(Width, Height) / 2 + Position);
        }
        /// <summary>
        ///  This function updates the WormHole
        /// </summary>
        /// <param name="time">The current time of the frame</param>
        public override void update(GameTime time)
        {
            // Releases at most one ball per update, the oldest, once 750 ms have passed since its
            // capture. If two balls are captured in the same frame, the second comes out on a
            // later update.
            if (heldBallsList.Count != 0 && ballTimersList.Count != 0)
                if (ballTimersList[0] + heldLength <= time.TotalGameTime)
                {
                    releaseBall(heldBallsList[0]);
                }
            base.update(time);
        }
        /// <summary>
        /// This function tells the WormHole to do an specific action on a gameObject it collides with
        /// </summary>
        /// <param name="workingBall">The ball the WormHole is colliding with</param>
        /// <param name="time">The current time of the frame</param>
        /// <param name="collision">The collisionresults</param>
        public override void doActoin(Ball workingBall, GameTime time, CollisionResult collision)
        {
            SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("Wormhole");
            workingBall.Owner.wormHolesUsed++;
            // Hides and freezes the ball and stores only its speed, not its direction, before
            // zeroing the velocity; fire reapplies that speed.
            workingBall.PhysicalInfo.Still = true;
            workingBall.Visible = false;
            workingBall.PhysicalInfo.Collideable = false;
            heldBallsVelocityList.Add(workingBall.PhysicalInfo.Velocity.Length());
            workingBall.PhysicalInfo.Velocity = new Vector2(0, 0);
            ballTimersList.Add(time.TotalGameTime);
            heldBallsList.Add(workingBall);
            heldBalls++;
        }


        void releaseBall(Ball tBall)
        {
            // Picks an exit hole other than this one when more than one hole exists; with a single
            // hole, the ball comes back out of the same one.
            List<BaseObject> Objs = Pongout.Instance.GameWorld.OtherObjects;
            int workingI = randNum.Next(0, wormHoleList.Count);
            WormHole OutWormHole = this;
            if (wormHoleList.Count <= 1)
                OutWormHole = this;
            else
                while (OutWormHole == this)
                {
                    OutWormHole = wormHoleList[workingI];
                    workingI = randNum.Next(0, wormHoleList.Count);
                }
            // Drops each candidate point whose position exactly equals the position of an object
            // in the world. An object near a point, but not on it, does not block it.
            for (int i = 0; i < Objs.Count; i++)
                for (int j = 0; j < OutWormHole.goodFireDirectionsList.Count; j++)
                    if (Objs.ElementAt(i).Position.Equals(OutWormHole.goodFireDirectionsList.ElementAt(j).objPos))
                        OutWormHole.goodFireDirectionsList.RemoveAt(j);
            // When every direction is blocked, the list is refilled and the ball leaves in any
            // of the eight directions.
            if (OutWormHole.goodFireDirectionsList.Count == 0)
            {
                fillPossibleDirections(OutWormHole);
                fire(OutWormHole.goodFireDirectionsList[randNum.Next(0, OutWormHole.goodFireDirectionsList.Count)], tBall, OutWormHole);
            }
            else
            {
                // Fires in a random open direction, then rebuilds the list so the next release
                // starts again from all eight.
                int dirNum = randNum.Next(0, OutWormHole.goodFireDirectionsList.Count);
                fire(OutWormHole.goodFireDirectionsList[dirNum], tBall, OutWormHole);
                fillPossibleDirections(OutWormHole);
            }
        }

        /// <summary>
        /// Example for a hole at (0, 0) firing NE: the point is (32, -32), the unit vector is about
        /// (0.707, -0.707), and the ball is placed 13 units further out, at about (41.2, -41.2).
        /// </summary>
        void fire(goodFireDirections tDir, Ball tBall, WormHole activeHole)
        {
            SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("Wormhole");
            float ballvel = 100;
            Vector2 fireVec = tDir.objPos - activeHole.Position;
            fireVec.Normalize();
            Vector2 newBallPos = tDir.objPos + (fireVec * 13);
            tBall.moveTo(newBallPos);

            // The switch sets only the direction; the value of ballvel drops out when the vector
            // is normalized below.
            switch (tDir.direction)
            {
                case wormHoleDirections.N:
                    tBall.PhysicalInfo.Velocity = new Vector2(0, -ballvel);
                    break;
                case wormHoleDirections.NE:
                    tBall.PhysicalInfo.Velocity = new Vector2(ballvel, -ballvel);
                    break;
                case wormHoleDirections.E:
                    tBall.PhysicalInfo.Velocity = new Vector2(ballvel, 0);
                    break;
                case wormHoleDirections.SE:
                    tBall.PhysicalInfo.Velocity = new Vector2(ballvel, ballvel);
                    break;
                case wormHoleDirections.S:
                    tBall.PhysicalInfo.Velocity = new Vector2(0, ballvel);
                    break;
                case wormHoleDirections.SW:
                    tBall.PhysicalInfo.Velocity = new Vector2(-ballvel, ballvel);
                    break;
                case wormHoleDirections.W:
                    tBall.PhysicalInfo.Velocity = new Vector2(-ballvel, 0);
                    break;
                case wormHoleDirections.NW:
                    tBall.PhysicalInfo.Velocity = new Vector2(-ballvel, -ballvel);
                    break;
            }
            tBall.Visible = true;
            tBall.PhysicalInfo.Still = false;
            tBall.PhysicalInfo.Collideable = true;
            // Rescales to the stored entry speed: a ball that entered at 200 and leaves NE gets
            // about (141.4, -141.4).
            Vector2 tempvel = tBall.PhysicalInfo.Velocity;
            tempvel.Normalize();
            tempvel *= heldBallsVelocityList[0];
            tBall.PhysicalInfo.Velocity = tempvel;
            tBall.PhysicalInfo.Velocity.Normalize();
            // Removes index 0 from this hole's lists, which matches the oldest captured ball that
            // update passed to releaseBall.
            ballTimersList.RemoveAt(0);
            heldBallsList.RemoveAt(0);
            heldBallsVelocityList.RemoveAt(0);
            heldBalls--;
        }
        /// <summary>
        /// Fills the given hole's list with eight exits, in the order NW, N, NE, E, SE, S, SW, W,
        /// each offset 32 units on every axis that changes.
        /// </summary>
        void fillPossibleDirections(WormHole wormHole)
        {
            wormHole.goodFireDirectionsList.Clear();
            wormHole.goodFireDirectionsList.Add(new goodFireDirections(true, wormHoleDirections.NW, new Vector2(wormHole.position.X - 32, wormHole.position.Y - 32)));
            wormHole.goodFireDirectionsList.Add(new goodFireDirections(true, wormHoleDirections.N, new Vector2(wormHole.position.X, wormHole.position.Y - 32)));
            wormHole.goodFireDirectionsList.Add(new goodFireDirections(true, wormHoleDirections.NE, new Vector2(wormHole.position.X + 32, wormHole.position.Y - 32)));
            wormHole.goodFireDirectionsList.Add(new goodFireDirections(true, wormHoleDirections.E, new Vector2(wormHole.position.X + 32, wormHole.position.Y)));
            wormHole.goodFireDirectionsList.Add(new goodFireDirections(true, wormHoleDirections.SE, new Vector2(wormHole.position.X + 32, wormHole.position.Y + 32)));
            wormHole.goodFireDirectionsList.Add(new goodFireDirections(true, wormHoleDirections.S, new Vector2(wormHole.position.X, wormHole.position.Y + 32)));
            wormHole.goodFireDirectionsList.Add(new goodFireDirections(true, wormHoleDirections.SW, new Vector2(wormHole.position.X - 32, wormHole.position.Y + 32)));
            wormHole.goodFireDirectionsList.Add(new goodFireDirections(true, wormHoleDirections.W, new Vector2(wormHole.position.X - 32, wormHole.position.Y)));

        }
        /// <summary>
        /// Indexes entries 0 to 7, so the list must hold at least eight, as fillPossibleDirections
        /// leaves it.
        /// </summary>
        void resetGoodDirections(WormHole wormhole)
        {
            for (int i = 0; i < 8; i++)
                wormhole.goodFireDirectionsList[i].isClear = true;
        }
    }
}
