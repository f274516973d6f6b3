/*
 * Drives the easy computer opponent's paddle, one decision at a time. The constructor fills the
 * inherited tuning fields with its own accuracy, reaction, penalty and brick-weight values. Each
 * update plans a new movement command only when none is pending. It chases whichever of the
 * nearest ball or nearest paddle power arrives first, releases a queued ball when there is nothing
 * to chase, and otherwise recentres the paddle, now and then trying a power first.
 */
using Microsoft.Xna.Framework;
using PongoutData;

namespace Pongout.AI.Modes
{
    public class EasyMode : AIPlayer
    {
        #region Constructors

        public EasyMode(PlayerIndex owner)
            : base(owner)
        {
            // PlayerIndex.One converts to 0, so the first player becomes "Easy AI 1".
            name = "Easy AI " + ((int)this.myPlayer+1);
            // These values replace the base class settings for this difficulty; the weights below
            // rank how attractive each brick kind is as a release target.
            _Accuracy = .7f;
            ReactionTime= .1f;
            REVERSAL_PENALTY = 0.4f;
            SMOKE_SCREEN_PENALTY = 0.5f;

            BASIC_BRICK_WEIGHT = 4;
            TWO_TRI_WEIGHT = 5;
            INVUNERABLE_WEIGHT = 1;
            PADDLE_POWER_WEIGHT = 7;
            OBSTACLE_WEIGHT = 2;
            EMPTY_WEIGHT = 3;
            BADDLE_BLOCK_WEIGHT = 6;
        }

        #endregion
        protected override void IntermediateUpdate(GameTime gameTime)
        {
            double time = gameTime.ElapsedGameTime.TotalSeconds;

            
            // A pending command is left to run; a new plan is made only once the command slot is
            // empty again.
            if (m_CurrentCommand == null)
            {
                var closestball = GetClosestBall();
                var closestpower = GetClosestPaddlePower();

                if (closestball != null && closestpower == null)
                {
                    var finalposition = closestball.Value.Key.Position;
                    m_CurrentCommand = SetCommand(closestball, finalposition);
                }
                else if (closestball == null && closestpower != null)
                {
                    var finalposition = closestpower.Value.Key.Position;
                    m_CurrentCommand = SetCommand(closestpower, finalposition);
                }
                else if (closestball != null && closestpower != null)
                {
                    var finalposition = Vector2.Zero;

                    // A strictly earlier arrival picks the power, so a tie in Time goes to the
                    // ball.
                    if (closestpower.Value.Key.Time < closestball.Value.Key.Time)
                    {
                        finalposition = closestpower.Value.Key.Position;
                        m_CurrentCommand = SetCommand(closestpower, finalposition);
                    }
                    else
                    {
                        finalposition = closestball.Value.Key.Position;
                        m_CurrentCommand = SetCommand(closestball, finalposition);
                    }
                }
                else
                {
                    // Nothing to intercept: a held ball is released toward the chosen row before
                    // anything else is considered.
                    if (Paddle.BallQueue.Count > 0)
                    {
                        fillFirstBrickList();

                        int row = selectARowToReleaseTo();

                        ReleaseBallAt(row);
                    }
                    else
                    {
                        // NextDouble lies in [0, 1), so a value above .90 gives roughly a
                        // one-in-ten chance per idle decision to try a paddle power.
                        var rand = m_Random.NextDouble();

                        if (rand > .90)
                        {
                            tryUsingAPaddlePower();
                        }

                        m_CurrentCommand = CenterPaddle();
                    }
                }
            }
        }

        private void PathingUnitTest()
        {
            if (m_CurrentCommand == null)
            {
                // Builds two commands whose Next fields point at each other, so the paddle keeps
                // alternating between 200 units below its start and 150 above it.
                m_CurrentCommand = new AIMovementCommand(Paddle.Position + new Vector2(0, 200));
                m_CurrentCommand.PostWaitTime = 1;
                m_CurrentCommand.MovementRate = .25f;

                AIMovementCommand temp = new AIMovementCommand();
                temp.Target = Paddle.Position - new Vector2(0, 150);
                temp.Next = m_CurrentCommand;
                m_CurrentCommand.Next = temp;
            }
        }
    }
}
