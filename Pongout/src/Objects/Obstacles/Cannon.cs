using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Pongout.Sound;
using Pongout.Physics;

namespace Pongout.Objects.Obstacles
{
    public class Cannon:Obstacle
    {
        /// <summary>
        /// Shared by all cannons so the early-fire check can count every held ball; raised on each
        /// catch and lowered on each shot, and cleared when a level builds its cannons so balls
        /// left in the cannons of an earlier match do not count.
        /// </summary>
        private static int totalBallsInCannons=0;//amount of balls currently in any of the cannons
        /// <summary>
        /// Static, so a new delay drawn by any cannon applies to all cannons.
        /// </summary>
        private static TimeSpan cannonTimeLength= new TimeSpan(0,0,4);//time it takes before ball is launched
        public enum cannonDirections
        {
            N, NNE, NE, ENE, E, ESE, SE, SSE, S, SSW, SW, WSW, W, WNW, NW, NNW
        };
        private cannonDirections cannonDirection;//cannons direction
        private List<Ball> heldBallsList=new List<Ball>();//list of balls in cannon
        /// <summary>
        /// Kept parallel to heldBallsList: index i holds the speed ball i had when caught, and both
        /// are added and removed together.
        /// </summary>
        private List<float> heldBallsVelocityList = new List<float>();//the balls velocity keep track of so resetting is accurate
        private bool isFiring;//boolean for if the cannon is currently firing
        private bool fired;//boolean if the cannon actually fired
        private bool fireBackwards;//boolean for firing the balls backwards for the corner cannons
        private TimeSpan setTime=TimeSpan.Zero;//time that the cannon became fully loaded
        /// <summary>
        /// Milliseconds between successive balls leaving one cannon during a firing run.
        /// </summary>
        private float TIME_BETWEEN_SHOTS=150f;//the amount of time between firing of shots
        private float timeSinceLastShot=150f;//the amount of time since the last shot was fired

        public cannonDirections cannonDir { set { cannonDirection = value; } }
        public Cannon(Vector2 pos) : base(pos, 101, 100, 2, 9)
        {
            totalBallsInCannons = 0;
            PhysicalInfo.WorldEffected = false;
            PhysicalInfo.Still = true;
            PhysicalInfo.Collideable = true;
            poly = new global::Pongout.Physics.AABB(Width, Height);
            poly.centerOn(new Vector2(Width, Height) / 2 + Position);
            initDirection();
        }//constructor for static cannon
        public Cannon(Vector2 pos, int drawOrder, int frameDur, string start, string end) : base(pos, 101, 100, start, end)
        {
            totalBallsInCannons = 0;
            PhysicalInfo.WorldEffected = false;
            PhysicalInfo.Still = true;
            PhysicalInfo.Collideable = true;
            poly = new global::Pongout.Physics.AABB(Width, Height);
            poly.centerOn(new Vector2(Width, Height) / 2 + Position);
            initDirection();
        }//constructor for animated cannon

        /// <summary>
        /// initalize the cannons direction
        /// </summary>
        private void initDirection()
        {
            cannonDirection = cannonDirections.N;
        }

        /// <summary>
        /// update the cannon 
        /// </summary>
        /// <param name="time"></param>
        public override void update(GameTime time)
        {

            // The facing steps one of sixteen positions each time elapsed time passes
            // frameDuration, wrapping from NNW back to N.
            float total = timeSinceFlip + time.ElapsedGameTime.Milliseconds;
            if (total > frameDuration)
            {
                cannonDirection = (cannonDirections)((int)cannonDirection + 1);
                if (cannonDirection > cannonDirections.NNW)
                {
                    cannonDirection = cannonDirections.N;
                }
            }
            if (isFiring)//is currently firing region
            {
                // Balls leave only on the eight orthogonal or diagonal facings, since releaseBall
                // has launch offsets only for those; on the in-between facings firing just waits
                // for the cannon to swivel on.
                if (cannonDirection == cannonDirections.N || cannonDirection == cannonDirections.NE || cannonDirection == cannonDirections.E || cannonDirection == cannonDirections.SE || cannonDirection == cannonDirections.S || cannonDirection == cannonDirections.SW || cannonDirection == cannonDirections.W || cannonDirection == cannonDirections.NW)
                {//is directly diagonal or orthogonal
                    if (heldBallsList.Count != 0)
                    {//there are balls in the list to be fired
                        timeSinceLastShot += time.ElapsedGameTime.Milliseconds;//update the time since last shot counter
                        if (timeSinceLastShot >= TIME_BETWEEN_SHOTS)
                        {//if the time since last shot is greater than the time between shots then fire
                            releaseBall(heldBallsList[0],heldBallsVelocityList[0]);
                            timeSinceLastShot = 0f;
                            if (heldBallsList.Count == 0)//if no balls in held balls then the cannon has finished firing
                            {
                                isFiring = false;
                                // Each time a cannon empties, a new shared delay of 1 to 5 whole
                                // seconds is drawn for the next load-to-fire wait.
                                setCannonTimeSpan();
                            }
                            else
                            {
                                // Clearing setTime while balls remain means a ball caught now
                                // restarts the loading delay only if the list empties first;
                                // setTime becomes nonzero again only when a ball enters an empty
                                // cannon.
                                setTime = TimeSpan.Zero;
                            }
                        }
                    }
                    else
                    {//balls were not held or were fired
                        isFiring = false;
                        setCannonTimeSpan();
                    }
                }
            }
            else if (setTime != TimeSpan.Zero && time.TotalGameTime >= setTime + cannonTimeLength && heldBallsList.Count != 0)
            {//if set time is not at 0 (meaning cannon is not fully loaded and set to fire) and the current time since the start of game is greater than or equal to the time the cannon was set plus the time it takes for the cannon to fire and there are some balls to be fired
                SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("CannonCock");
                // Starting the shot timer negative makes the first ball wait two intervals (300
                // ms) after the cock sound instead of one.
                timeSinceLastShot = -TIME_BETWEEN_SHOTS;
                isFiring = true;
                fireBackwards = false;
            }
            else
            {
                // The early-fire check runs only when the cannon is neither firing nor ready to
                // fire on its timer.
                checkNumBallsVisible();
            }
            base.update(time);
        }

        /// <summary>
        /// method to set the time it takes for this cannon to switch from loaded to fully cocked and ready to fire
        /// </summary>
        private void setCannonTimeSpan()
        {
            cannonTimeLength = new TimeSpan(0, 0, 0, randNum.Next(1, 6));
        }

        /// <summary>
        /// method for what the cannon does when it collides with a ball, i.e. becomes filled with a ball
        /// </summary>
        /// <param name="workingBall"></param>
        /// <param name="time"></param>
        /// <param name="collision"></param>
        public override void doActoin(Ball workingBall, GameTime time, CollisionResult collision)
        {
            SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("CannonLoad");
            // The ball is hidden, made still and non-collideable so the physics ignores it while
            // held; its speed is saved before velocity is zeroed.
            workingBall.Owner.cannonsLoaded++;
            workingBall.PhysicalInfo.Still = true;
            workingBall.PhysicalInfo.Collideable = false;
            workingBall.Visible = false;
            heldBallsVelocityList.Add(workingBall.PhysicalInfo.Velocity.Length());
            workingBall.PhysicalInfo.Velocity = new Vector2(0f, 0f);
            heldBallsList.Add(workingBall);//add the ball to the list of currently held balls in the cannon
            // Only the first ball into an empty cannon starts the load timer, so extra balls
            // caught while waiting don't delay the shot.
            if (heldBallsList.Count == 1)
            {//if the list before it had 0 balls in it, then mark the time when it filled
                setTime = time.TotalGameTime;
            }
            totalBallsInCannons++;
        }

        /// <summary>
        /// method to check and see if there are balls not on the game board in the cannons when there are not balls enough to end the level. This allows the game to continue because the cannons can fire the balls thus solving the problem of an impossible game board
        /// </summary>
        private void checkNumBallsVisible()
        {
            int numBallsInGame = Pongout.Instance.GameWorld.BallCount;
            int totalBallsNotOnBoard = WormHole.ballCountInWormHole + Cannon.totalBallsInCannons;
            // When every ball in the world is inside a cannon or a wormhole, nothing is left on
            // the board to clear the level, so this cannon fires at once without waiting for its
            // delay.
            if (totalBallsNotOnBoard >= numBallsInGame && !isFiring && heldBallsList.Count!=0)
            {
                SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("CannonCock");
                timeSinceLastShot = -TIME_BETWEEN_SHOTS;
                isFiring = true;
                fireBackwards = false;
            }
        }

        /// <summary>
        /// method to release the ball, and check to see if the cell it will be fired is already full, so it does not overlap with any other obstacles
        /// </summary>
        /// <param name="tBall">The ball to be released</param>
        /// <param name="velMag">The velocity magnitude that the ball was moving before colliding with the cannon</param>
        private void releaseBall(Ball tBall,float velMag)
        {
            Vector2 startings = Vector2.Zero;
            fired = false;
            float velocitySpeed = 100;
            float ballOffset = 8;
            cannonDirections tempCannonDirection=this.cannonDirection;
            // fireBackwards flips after each successful shot, so consecutive balls alternate
            // between the facing and its opposite; only the eight main directions have an opposite
            // listed here.
            if (fireBackwards)//if firing backwards, then reverse the direction of the cannon
            {
                switch (cannonDirection)
                {
                    case cannonDirections.N:
                        tempCannonDirection = cannonDirections.S;
                        break;
                    case cannonDirections.S:
                        tempCannonDirection = cannonDirections.N;
                        break;
                    case cannonDirections.E:
                        tempCannonDirection = cannonDirections.W;
                        break;
                    case cannonDirections.W:
                        tempCannonDirection = cannonDirections.E;
                        break;
                    case cannonDirections.NW:
                        tempCannonDirection = cannonDirections.SE;
                        break;
                    case cannonDirections.NE:
                        tempCannonDirection = cannonDirections.SW;
                        break;
                    case cannonDirections.SW:
                        tempCannonDirection = cannonDirections.NE;
                        break;
                    case cannonDirections.SE:
                        tempCannonDirection = cannonDirections.NW;
                        break;
                    default:
                        break;
                }
            }
            switch (tempCannonDirection)
            {
                case cannonDirections.N:
                    startings = new Vector2(position.X, position.Y - 32);
                    if (okToFire(startings))
                    {
                        tBall.moveTo(new Vector2(startings.X + ballOffset, startings.Y + ballOffset));
                        tBall.Visible = true;
                        tBall.PhysicalInfo.Still = false;
                        tBall.PhysicalInfo.Collideable = true;
                        tBall.PhysicalInfo.Velocity = new Vector2(0, -1 * velocitySpeed);
                    }
                    break;
                case cannonDirections.NE:
                    startings = new Vector2(position.X + 32, position.Y - 32);
                    if (okToFire(startings))
                    {
                        tBall.moveTo(new Vector2(startings.X + ballOffset, startings.Y + ballOffset));
                        tBall.Visible = true;
                        tBall.PhysicalInfo.Still = false;
                        tBall.PhysicalInfo.Collideable = true;
                        tBall.PhysicalInfo.Velocity = new Vector2(velocitySpeed, -velocitySpeed);
                    }
                    break;
                case cannonDirections.E:
                    startings = new Vector2(position.X + 32, position.Y);
                    if (okToFire(startings))
                    {
                        tBall.moveTo(new Vector2(startings.X + ballOffset, startings.Y + ballOffset));
                        tBall.Visible = true;
                        tBall.PhysicalInfo.Still = false;
                        tBall.PhysicalInfo.Collideable = true;
                        tBall.PhysicalInfo.Velocity = new Vector2(velocitySpeed, 0);
                    }
                    break;
                case cannonDirections.SE:
                    startings = new Vector2(position.X + 32, position.Y + 32);
                    if (okToFire(startings))
                    {
                        tBall.moveTo(new Vector2(startings.X + ballOffset, startings.Y + ballOffset));
                        tBall.Visible = true;
                        tBall.PhysicalInfo.Still = false;
                        tBall.PhysicalInfo.Collideable = true;
                        tBall.PhysicalInfo.Velocity = new Vector2(velocitySpeed, velocitySpeed);
                    }
                    break;
                case cannonDirections.S:
                    startings = new Vector2(position.X, position.Y + 32);
                    if (okToFire(startings))
                    {
                        tBall.moveTo(new Vector2(startings.X + ballOffset, startings.Y + ballOffset));
                        tBall.Visible = true;
                        tBall.PhysicalInfo.Still = false;
                        tBall.PhysicalInfo.Collideable = true;
                        tBall.PhysicalInfo.Velocity = new Vector2(0, velocitySpeed);
                    }
                    break;
                case cannonDirections.SW:
                    startings = new Vector2(position.X - 32, position.Y + 32);
                    if (okToFire(startings))
                    {
                        tBall.moveTo(new Vector2(startings.X + ballOffset, startings.Y + ballOffset));
                        tBall.Visible = true;
                        tBall.PhysicalInfo.Still = false;
                        tBall.PhysicalInfo.Collideable = true;
                        tBall.PhysicalInfo.Velocity = new Vector2(-velocitySpeed, velocitySpeed);
                    }
                    break;
                case cannonDirections.W:
                    startings = new Vector2(position.X - 32, position.Y);
                    if (okToFire(startings))
                    {
                        tBall.moveTo(new Vector2(startings.X + ballOffset, startings.Y + ballOffset));
                        tBall.Visible = true;
                        tBall.PhysicalInfo.Still = false;
                        tBall.PhysicalInfo.Collideable = true;
                        tBall.PhysicalInfo.Velocity = new Vector2(-1 * velocitySpeed, 0f);
                    }
                    break;
                case cannonDirections.NW:
                    startings = new Vector2(position.X - 32, position.Y - 32);
                    if (okToFire(startings))
                    {
                        tBall.moveTo(new Vector2(startings.X + ballOffset, startings.Y + ballOffset));
                        tBall.Visible = true;
                        tBall.PhysicalInfo.Still = false;
                        tBall.PhysicalInfo.Collideable = true;
                        tBall.PhysicalInfo.Velocity = new Vector2(-velocitySpeed, -velocitySpeed);
                    }
                    break;
                default:
                    break;
            }
            // fired is set only by okToFire, so when the target cell was occupied the ball stays
            // hidden and held and the next shot timer tries it again.
            if(fired){
                // Only the direction of the fixed-speed launch vector is kept; the ball leaves at
                // the speed it had when caught. E.g. a ball caught at speed 250 fired NE leaves
                // with velocity about (176.8, -176.8).
                var tempVec=tBall.PhysicalInfo.Velocity;
                tempVec.Normalize();
                tempVec *= velMag;
                tBall.PhysicalInfo.Velocity = tempVec;
                // The result of this Normalize is not assigned back, so the speed set on the line
                // above stands.
                tBall.PhysicalInfo.Velocity.Normalize();
                // Only reached when a ball actually left, so a blocked shot keeps the same side
                // and the next attempt, at least 150 ms later, retries it.
                fireBackwards = !fireBackwards;

            }
        }

        /// <summary>
        /// A method to check if balls can be fired at this point, i.e. no obstacles are in the way
        /// </summary>
        /// <param name="tV1">Vector that represents the position the cannon will be firing to</param>
        /// <returns>True if the cell is free to travel in, false if something is already occupying it</returns>
        private bool okToFire(Vector2 tV1)
        {
            // Only an exact position match blocks the shot, so an object that overlaps the target
            // cell without sharing its corner does not stop the ball.
            List<BaseObject> otherObjects=Pongout.Instance.GameWorld.OtherObjects;
            for(int i=0;i<otherObjects.Count;i++){
                if(otherObjects.ElementAt(i).Position.Equals(tV1)){
                    return false;
                }
            }
            //remove first held ball, fire it
            this.heldBallsList.RemoveAt(0);
            this.heldBallsVelocityList.RemoveAt(0);
            Cannon.totalBallsInCannons--;
            SoundEngine.getEngine().getSoundBank("SoundFx").PlayCue("CannonShot");
            fired = true;
            return true;
        }
    }
}
