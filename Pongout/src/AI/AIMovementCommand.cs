using System;
using Microsoft.Xna.Framework;
using Pongout.Objects;
using PongoutData;
using Pongout.Util;

namespace Pongout.AI
{
    /// <summary>
    /// One step in a linked chain of paddle moves; Next points to the following step.
    /// </summary>
    public class AIMovementCommand : IDisposable
    {
        

        public Vector2 Target { get; set; }

        public AIMovementCommand Next { get; set; }

        public float PostWaitTime { get; set; }

        public float PreWaitTime { get; set; }

        public bool PreWaitDone { get; set; }

        public float MovementRate { get; set; }

        public BaseObject Object { get; set; }

        public bool ReleaseBall { get; set; }

        public AIMovementCommand()
            : this(Vector2.Zero)
        {
        }

        public AIMovementCommand(Vector2 target)
            : this(target, null)
        {
        }

        public AIMovementCommand(Vector2 target, AIMovementCommand next)
        {
            Target = target;
            Next = next;
            PostWaitTime = 0f;
            MovementRate = 1;
            PreWaitDone = false;
            // float.MinValue stands for no pre-wait.
            PreWaitTime = float.MinValue;
            ReleaseBall = false;
            Object = null;
        }

        /// <summary>
        /// Disposing the head walks the whole chain by recursion, so a very long chain goes that
        /// many calls deep.
        /// </summary>
        public void Dispose()
        {
            if (Next != null)
            {
                Next.Dispose();
            }
        }

        /// <summary>
        /// Determines if the paddle has reached the target.  If true, then this command
        /// should end and the next one begin.
        /// </summary>
        /// <param name="paddlePosition">The location and size of the paddle</param>
        /// <param name="postTimeElapsed">The time elapsed (in milliseconds) since we're
        /// reached the target.  If the time is less than the command's PostWaitTime, then
        /// we'll continue forward for a bit.</param>
        /// <returns>True if the command should cycle to the next one, and False if we should
        /// keep traveling.</returns>
        public bool ShouldCycleNext(Rectangle paddlePosition, float postTimeElapsed)
        {
            // PostWaitTime 0 ends the step as soon as the target is reached, whatever the elapsed
            // time.
            return Target.Intersects(paddlePosition) &&
                (postTimeElapsed >= PostWaitTime || PostWaitTime == 0);
        }


        /// <summary>
        /// Confirms that the Target for the command is in a valid spot for the AI to go.
        /// Basically, this reads the AI's boundaries, and if the target is outside of
        /// those boundaries, then it calculates a new target that is along those boundaries.
        /// </summary>
        /// <param name="player">The AI player for which to calculate a new target</param>
        public void EnsureTarget(AIPlayer player)
        {

            // Clamps the target to the protected area only along the axis the paddle moves on, Y
            // for side paddles and X for top and bottom paddles; the other coordinate is kept.
            // Example: Y 700 with Bottom 600 becomes Y 600.
            Rectangle protectedArea = player.ProtectedArea;
            Vector2 newTarget = Target;
            switch (player.Side)
            {
                case PlayerSide.Left:
                case PlayerSide.Right:
                    if (Target.Y > protectedArea.Bottom)
                    {
                        newTarget = new Vector2(Target.X, protectedArea.Bottom);
                    }
                    else if (Target.Y < protectedArea.Top)
                    {
                        newTarget = new Vector2(Target.X, protectedArea.Top);
                    }
                    break;
                case PlayerSide.Top:
                case PlayerSide.Bottom:
                    if (Target.X < protectedArea.Left)
                    {
                        newTarget = new Vector2(protectedArea.Left, Target.Y);
                    }
                    else if (Target.X > protectedArea.Right)
                    {
                        newTarget = new Vector2(protectedArea.Right, Target.Y);
                    }
                    break;
            }
            Target = newTarget;
        }
    }
}
