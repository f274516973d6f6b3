using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pongout.World;
using Pongout.Objects;
using Pongout.AI;
using Pongout.PaddlePowers;
using Pongout.Networking;
using SpriteSheetRuntime;

namespace Pongout.Physics
{
    /// <summary>
    /// Steps the world each frame: forces are applied to velocity, then the frame is split at the
    /// earliest collision, repeatedly, until no collision remains in the rest of the frame.
    /// </summary>
    public class PhysicsManager
    {
        /// <summary>
        /// Collision budget per frame; update() resets collisionCount, which detectCollisions()
        /// raises by one on each pass.
        /// </summary>
        public static int MAX_COLLISIONS_PER_FRAME = 200;
        //List of objects in the world that are considered important. At least one of these objects will be in a collision.
        private List<BaseObject> importantObjects;
        //List of objects in the world that are considered not as important but still are collidable.  Their collisions
        //Will not be considered.  The reason for this is because the more collisions that need to be detected
        //The more trips through this loop.
        private List<BaseObject> boringObjects;
        //Variables to store window width and height, this might not be necessary anymore
        private float width, height;
        //percent of the frame that has passed
        private float framePercent;
        //spacial grid used to optimize physics
        private SpacialGrid grid;
        //the list of possible collisions that are mentioned above.
        private List<BaseObject> possileCollisions;
        //number of collisions detected this frame
        private int collisionCount;
        //the collision handler used in ai
        public CollisionHandler handler;

        /// <summary>
        /// Creates a new physics manager with a specified width and height including a seed for spacial gridding
        /// </summary>
        /// <param name="world">The world whose width and height bound the board</param>
        /// <param name="div">The number of divisions to be made when gridding (num = div*div)</param>
        public PhysicsManager(GameWorld world, int div)
        {
            // Both lists are emptied again at the end of every update(), so objects have to be
            // re-added each frame before update() is called.
            importantObjects = new List<BaseObject>();
            boringObjects = new List<BaseObject>();
            width = world.Width;
            height = world.Height;
            // The grid covers the world's width and height, split div by div into cells; for
            // example div = 4 gives 16 cells.
            grid = new SpacialGrid(width, height, div);
            handler = null;
            possileCollisions = new List<BaseObject>();
        }

        /// <summary>
        /// Adds an object to the list of boring objects.  Boring objects are blocks.  Fewer blcoks can cause a bit
        /// a performance.  If more of any object is added, you may want to consider making it boring for performance
        /// sake
        /// </summary>
        /// <param name="obj">The object to be added</param>
        public void addBoringObject(BaseObject obj)
        {
            boringObjects.Add(obj);
        }

        /// <summary>
        /// Adds an object to a list of important objects.  This is any object that doesn't need to be gridded for
        /// performance.  This includes any paddle that moves as there are only two and we don't need to grid them
        /// as there will never be more than two paddles.
        /// </summary>
        /// <param name="obj">The important object</param>
        public void addImportantObject(BaseObject obj)
        {
            importantObjects.Add(obj);
        }

        /// <summary>
        /// Updates the physics for the world.  Here a collision is detected as well as objects moved.
        /// </summary>
        /// <param name="time">The game time elapsed</param>
        /// <param name="props">The world properties which carries information such as gravity and wind which is used 
        /// in detecting the collision</param>
        public void update(GameTime time, WorldProperties props)
        {
            //determine gravity stuff for important objects.
            foreach (BaseObject obj in importantObjects)
            {
                // Gravity and wind are added only when WorldEffected is false, so setting
                // WorldEffected to true leaves the object outside both forces.
                if (!obj.PhysicalInfo.WorldEffected)
                {
                    obj.PhysicalInfo.Acceleration += props.Gravity;
                    obj.PhysicalInfo.Acceleration += props.Wind;
                }

                // Still objects have their velocity forced to zero, so a still object never
                // drifts, even if its acceleration is set.
                if (!obj.PhysicalInfo.Still)
                {
                    // Acceleration is added once per frame and not scaled by elapsed time, so a
                    // frame rate change alters how strong gravity and wind feel.
                    if (obj.PhysicalInfo.Acceleration != Vector2.Zero)
                    {
                        obj.PhysicalInfo.Velocity += obj.PhysicalInfo.Acceleration;
                    }
                    // Spin rotates the velocity by Spin/1000 radians per millisecond; for example
                    // Spin 0.5 over a 16 ms frame turns it by 0.008 rad. Speed is kept, only
                    // direction changes.
                    if (obj.PhysicalInfo.Spin != 0)
                    {
                        Vector2 tempVel = obj.PhysicalInfo.Velocity;
                        float angle = (obj.PhysicalInfo.Spin / 1000f) * time.ElapsedGameTime.Milliseconds;
                        Vector2 newVel = new Vector2(0);
                        // Standard 2D rotation, with both components read from tempVel so the new
                        // X never feeds the new Y.
                        newVel.X = tempVel.X * (float)Math.Cos(angle) - tempVel.Y * (float)Math.Sin(angle);
                        newVel.Y = tempVel.X * (float)Math.Sin(angle) + tempVel.Y * (float)Math.Cos(angle);
                        obj.PhysicalInfo.Velocity = newVel;
                    }
                }
                else
                {
                    if (obj.PhysicalInfo.Velocity != Vector2.Zero)
                    {
                        obj.PhysicalInfo.Velocity = Vector2.Zero;
                    }
                }    
            }

            //Determine gravity stuff for boring objects, changed due to performance need of gravity calculation
            foreach (BaseObject obj in boringObjects)
            {
                if (!obj.PhysicalInfo.WorldEffected)
                {
                    obj.PhysicalInfo.Acceleration += props.Gravity;
                    obj.PhysicalInfo.Acceleration += props.Wind;
                }

                if (!obj.PhysicalInfo.Still)
                {
                    // Unlike the important list, acceleration is added even when it is zero; the
                    // result is the same.
                    obj.PhysicalInfo.Velocity += obj.PhysicalInfo.Acceleration;

                    if (obj.PhysicalInfo.Spin != 0)
                    {
                        Vector2 tempVel = obj.PhysicalInfo.Velocity;
                        float angle = (obj.PhysicalInfo.Spin / 1000f) * time.ElapsedGameTime.Milliseconds;
                        Vector2 newVel = new Vector2(0);
                        newVel.X = tempVel.X * (float)Math.Cos(angle) - tempVel.Y * (float)Math.Sin(angle);
                        newVel.Y = tempVel.X * (float)Math.Sin(angle) + tempVel.Y * (float)Math.Cos(angle);
                        obj.PhysicalInfo.Velocity = newVel;
                    }
                }
                else
                {
                    // This assigns unconditionally, so the Velocity setter and its change event
                    // fire for every still boring object each frame.
                    obj.PhysicalInfo.Velocity = Vector2.Zero;
                }
            }

            //Collision stuff here
            //set collision percent back to 0
            framePercent = 0;
            //set the collision count to 0
            collisionCount = 0;
            // Each pass resolves at most one collision and returns true while more may remain, so
            // the loop runs until a pass finds nothing and moves everything to the end of the
            // frame, or until the frame's collision budget is spent.
            while (detectCollisions(time) && collisionCount < MAX_COLLISIONS_PER_FRAME)
            {
            }

            //reset accelerations in here since gravity will be applied after every collision.
            foreach (BaseObject obj in importantObjects)
            {
                // Accelerations are zeroed after the collision loop so gravity and wind are
                // applied fresh next frame rather than piling up.
                obj.PhysicalInfo.Acceleration = Vector2.Zero;
            }
            foreach (BaseObject obj in boringObjects)
            {
                obj.PhysicalInfo.Acceleration = Vector2.Zero;
            }

            //clear the lists, once the accelerations of their objects are reset
            clearLists();
        }

        /// <summary>
        /// Detects collisions that are about to occur during this frame.  The only flaw I can think of is that if
        /// more than two objects were to collide in one frame, the simulation would not function.  This would not
        /// happen unless the frames per second were too low or the balls were moving too fast (approaching
        /// the void of infinity) Also if the velocity to position ration is too high, the same problem would occur
        /// </summary>
        /// <param name="time">The game time</param>
        /// <returns>True if we found an intersection and want to calculate another since the first will change the velocities
        /// of either one or both objects involved in the intersection.</returns>
        public bool detectCollisions(GameTime time)
        {
            // Counted on every pass, including the last pass that finds no collision.
            collisionCount++;
            //percentage of the frame that remains without collisions
            float timeRemaining = 1 - framePercent;
            //default value of above the percentage will be set to if there isn't any collision.
            CollisionResult res = new CollisionResult();
            // Infinity marks "no collision found"; any real hit has a smaller time and replaces
            // it.
            res.intersectionTime = float.PositiveInfinity;
            //clear the grid to make sure there are no objects in it before hand.
            grid.clear();

            //Add all objects to the grid, the grid has a check inside that will do nothing if there isn't cause to do
            //anything in the grid
            foreach (BaseObject obj in importantObjects)
            {
                if (obj.PhysicalInfo.Collideable)
                {
                    // Objects go into the grid with this frame's full displacement, so every cell
                    // they may sweep through holds them.
                    grid.insertObject(obj,obj.PhysicalInfo.Velocity / 1000 * (float)time.ElapsedGameTime.Milliseconds);
                }
            }
            foreach (BaseObject obj in boringObjects)
            {
                if (obj.PhysicalInfo.Collideable)
                {
                    grid.insertObject(obj, obj.PhysicalInfo.Velocity / 1000 * (float)time.ElapsedGameTime.Milliseconds);
                }
            }

            //Go trough the important objects for processing.  Here is performance gain, rather than having every single
            //object in the game being checked only the paddles are checked agains the other objects in the game
            foreach (BaseObject obj1 in importantObjects)
            {
                //only process if the object is collideable
                if (obj1.PhysicalInfo.Collideable)
                {
                    //clear the list
                    possileCollisions.Clear();
                    // Only objects sharing grid cells with obj1's swept path over the remaining
                    // frame are tested.
                    grid.getObjects(obj1, getFrameMovement(obj1, time, timeRemaining), ref possileCollisions);
                    //go through all the possible collisions
                    foreach (BaseObject obj2 in possileCollisions)
                    {
                        if (obj2.PhysicalInfo.Collideable)
                        {
                            // Balls pass through paddle-power pickups; only non-ball objects, such
                            // as paddles, can collide with them.
                            if (obj1.GetType()!=typeof(Ball) || 
                                (obj2.GetType()!=typeof(PaddlePower) && obj2.GetType()!=typeof(BallSteal) && 
                                obj2.GetType()!=typeof(Reversal) && obj2.GetType()!=typeof(SlowMo) && 
                                obj2.GetType()!=typeof(SmokeScreen)))
                            {
                                // A paddle never collides with a life bar.
                                if (obj1.GetType() != typeof(Paddle) || obj2.GetType() != typeof(LifeBar))
                                {
                                    //check for a collision, and take into account the velocity of the object.
                                    CollisionResult r = obj1.PolyBounds.testCollide(obj2.PolyBounds,
                                        getFrameMovement(obj1, obj2, time, timeRemaining));
                                    // Keeps only the earliest hit that lies within the remaining
                                    // frame; ties keep the first pair found.
                                    if (r.intersectionTime < res.intersectionTime && r.WillIntersect &&
                                        r.intersectionTime <= 1 /*prevent intersections outside of the area this frame possible*/)
                                    {
                                        res = r;
                                        //set the objects of the collision.
                                        res.Object1 = obj1;
                                        res.Object2 = obj2;
                                    }
                                    else if (r.Intersect && obj1.GetType() != typeof(LifeBar) && obj2.GetType() != typeof(LifeBar))//this is for real inside collisions happening all over the place
                                    {
                                        //we need to move it outside
                                        obj1.moveBy(r.MinimumTranslationVector * 1.1f);
                                        // Overlap that already exists is not queued as a
                                        // collision; obj1 is pushed out along the minimum
                                        // translation vector with a 10% margin so it clears the
                                        // overlap.
                                        r.intersectionTime = 0f;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //check if there wasn't a collisionr res
            if (float.IsPositiveInfinity(res.intersectionTime))
            {
                // No collision found, so all objects move through the rest of the frame and the
                // loop stops.
                moveAll(time, timeRemaining);
                return false;
            }
            else
            {
                float frameToMove = 0;
                //move objects based on a framepercent if a collision was made
                if (framePercent != 0)
                {
                    // Once part of the frame has passed, the collision time is a fraction of the
                    // time remaining; for example framePercent 0.4 and hit time 0.5 move everything
                    // by 0.3 of the frame.
                    frameToMove = timeRemaining * res.intersectionTime;
                }
                else
                {
                    frameToMove = res.intersectionTime;
                }
                // Objects move up to the contact point before the handler changes their
                // velocities, so the response acts on touching objects.
                moveAll(time, frameToMove);
                //handle the collision
                handleCollision(time, res);
                //add total frame per for the move value needed for the next collision in this frame.  This is not the
                //percent to move of the collision
                framePercent += frameToMove;
                // Clamped so timeRemaining on the next pass never goes below zero.
                if (framePercent > 1)
                {
                    framePercent = 1;
                }
                return true;
            }
        }

        /// <summary>
        /// Handles a collision by changing the velocities of the objects involved in the collision and adjusting 
        /// the acceleration if gravity is in effect.
        /// </summary>
        /// <param name="time">The ggame time</param>
        /// <param name="result">The result of the collision as determined earlier.</param>
        public void handleCollision(GameTime time, CollisionResult result)
        {
            //handle the collisions, check if there is an ai collision handler
            if (handler != null)
            {
                //tell the collision handler about the collision
                handler.handleCollision(result, time);
            }
            else
            {
                // Assigning zero also raises the velocity change event.
                result.Object1.PhysicalInfo.Velocity = Vector2.Zero;
                result.Object2.PhysicalInfo.Velocity = Vector2.Zero;
            }
        }

        /// <summary>
        /// Moves all the objects in the world according to the time passed.
        /// </summary>
        /// <param name="time">The game time</param>
        /// <param name="percent">The percentage of the frame to move the objects</param>
        public void moveAll(GameTime time, float percent)
        {
            // Still objects stay put; everyone else moves by velocity scaled to milliseconds and
            // the given fraction of the frame.
            foreach (BaseObject obj in importantObjects)
            {
                if (!obj.PhysicalInfo.Still)
                {
                    //get the total amount to move the object based on the percentage it is allowed to move this frame
                    Vector2 vecToMove = getFrameMovement(obj, time, percent);
                    //move the object by the amount determined
                    obj.moveBy(vecToMove);
                }
            }

            foreach (BaseObject obj in boringObjects)
            {
                if (!obj.PhysicalInfo.Still)
                {
                    //get the total amount to move the object based on the percentage it is allowed to move this frame
                    Vector2 vecToMove = getFrameMovement(obj, time, percent);
                    //move the object by the amount determined
                    obj.moveBy(vecToMove);
                }
            }
        }

        /// <summary>
        /// The total amount to move the object based on the percentage it is allowed to move this frame
        /// </summary>
        /// <param name="bo">The object</param>
        /// <param name="time">The frame time</param>
        /// <param name="percent">The percentage of the frame the object is allowed to move</param>
        /// <returns>The movement of the object according to its velocity, the frame time and the percent of the
        /// frame the object can take up.</returns>
        public Vector2 getFrameMovement(BaseObject bo, GameTime time, float percent)
        {
            // Velocity is in units per second; for example velocity (300, 0), a 16 ms frame and
            // percent 0.5 give (2.4, 0).
            return bo.PhysicalInfo.Velocity / 1000 * (float)time.ElapsedGameTime.Milliseconds * percent;
        }

        /// <summary>
        /// The combined translation of two moving objects.
        /// </summary>
        /// <param name="o1">Object 1</param>
        /// <param name="o2">Object 2</param>
        /// <param name="time">Frame Time</param>
        /// <param name="percent">Frame percentage of a collision on the remaining frame section</param>
        /// <returns>Returns the combined movement of the two objects this frame.</returns>
        public Vector2 getFrameMovement(BaseObject o1, BaseObject o2, GameTime time, float percent)
        {
            // Movement of o1 relative to o2; for example o1 at (100, 0) and o2 at (40, 0) per
            // second give (60, 0) per second.
            return getFrameMovement(o1, time, percent) - getFrameMovement(o2, time, percent);
        }

        /// <summary>
        /// Clears both object lists
        /// </summary>
        public void clearLists()
        {
            importantObjects.Clear();
            boringObjects.Clear();
        }

        /// <summary>
        /// draws the spacial grid
        /// </summary>
        /// <param name="s"></param>
        /// <param name="cam"></param>
        public void draw(SpriteBatch s, Camera cam)
        {
            grid.draw(s, cam);
        }

        /// <summary>
        /// Reflects the velocity based on an axis
        /// </summary>
        /// <param name="vel">Velocity to be changed</param>
        /// <param name="axis">Axis to be bounced off of</param>
        /// <returns>The reflected velocity</returns>
        public static Vector2 reflect(Vector2 vel, Vector2 axis)
        {
            // The axis is normalized here, so any non-zero length works; a zero axis gives an
            // invalid result.
            axis.Normalize();
            // Mirrors the velocity across the axis's perpendicular: v - 2(v·n)n. For example (3,
            // -4) off axis (0, 1) gives (3, 4).
            return (-2 * Physics.Polygon.DotPoduct(vel, axis) ) * axis + vel;
        }


        #region AI related stuff
        /// <summary>
        /// Sets the collision handler for this PhysicsManager
        /// </summary>
        /// <param name="chandler">CollisionHandler to take over when a collision occurs</param>
        public void setCollisionHandler(CollisionHandler chandler)
        {
            this.handler = chandler;
        }
        #endregion

        #region Removers
        /// <summary>
        /// Removes an object from the lists.  If an object has been killed it can be removed here.  If this
        /// is not done, it will cause massive slowdown due to no objects being removed if this step isn't done.
        /// </summary>
        /// <param name="obj">Object to be removed.</param>
        public void removeObject(BaseObject obj)
        {
            // Removes from both lists, so the caller does not need to know which list holds the
            // object.
            importantObjects.Remove(obj);
            boringObjects.Remove(obj);
        }
        #endregion
    }

}
