/*
 * Sets up a medium computer opponent that follows the same decision order as HardMode but with
 * weaker tuning values. When no command is pending, it intercepts the sooner of the closest ball
 * or paddle power, else releases a queued ball toward a selected row, else recentres the paddle
 * and occasionally tries a paddle power.
 */
using Microsoft.Xna.Framework;

namespace Pongout.AI.Modes
{
    public class MediumMode : AIPlayer
    {

        public MediumMode(PlayerIndex owner) : base(owner)
        {
            // With PlayerIndex.Two, whose value is 1, the name becomes "Medium AI 2".
            name = "Medium AI " + ((int)myPlayer + 1);
            // Lower accuracy, a slower reaction time and larger reversal and smoke screen
            // penalties than HardMode.
            _Accuracy = 0.85f;
            ReactionTime = 0.06f;
            REVERSAL_PENALTY = 0.25f;
            SMOKE_SCREEN_PENALTY = 0.25f;
            // With these weights, basic bricks outrank empty, while paddle power stays the
            // highest.
            BASIC_BRICK_WEIGHT = 9;
            TWO_TRI_WEIGHT = 8;
            INVUNERABLE_WEIGHT = 1;
            PADDLE_POWER_WEIGHT = 14;
            OBSTACLE_WEIGHT = 3;
            EMPTY_WEIGHT = 7;
            BADDLE_BLOCK_WEIGHT = 12;
        }


        protected override void IntermediateUpdate(GameTime gameTime)
        {
            double deltaTime = gameTime.ElapsedGameTime.TotalSeconds;

            // A decision is made only after the previous command chain has finished.
            if (m_CurrentCommand == null)
            {
                var ball = GetClosestBall();
                var power = GetClosestPaddlePower(); 

                if (ball != null && power == null)
                {
                    var pos = ball.Value.Key.Position;
                    m_CurrentCommand = SetCommand(ball, pos); // intercepting the ball
                }

                else if (ball == null && power != null)
                {
                    var pos = power.Value.Key.Position;
                    m_CurrentCommand = SetCommand(power, pos); // intercepting the paddle power
                }

                else if (ball != null && power != null)
                {
                    Vector2 pos = Vector2.Zero;
                    // A strict less-than test, so equal arrival times favour the ball.
                    if (power.Value.Key.Time < ball.Value.Key.Time)
                    {
                        pos = power.Value.Key.Position;
                        m_CurrentCommand = SetCommand(power, pos); // intercepting the paddle power
                    }
                    else {
                        pos = ball.Value.Key.Position;
                        m_CurrentCommand = SetCommand(ball, pos); // intercepting the ball
                    }
                }

                else if (Paddle.BallQueue.Count > 0)
                {
                    fillFirstBrickList();
                    int releaseLocation = selectARowToReleaseTo();
                    ReleaseBallAt(releaseLocation);
                }

                else {

                    double rand = m_Random.NextDouble();
                    // Only values above 0.8 pass, so about 20% of idle decisions try a power,
                    // fewer than the 30% in HardMode.
                    if (rand > 0.8)
                        tryUsingAPaddlePower();

                    m_CurrentCommand = this.CenterPaddle();
                }
            }
        }

        void PathingUnitTest()
        {
            if (m_CurrentCommand == null)
            {
                // This builds a looping pair of commands: the first adds a one-second wait and a
                // 0.25 movement rate, and the second keeps its defaults.
                m_CurrentCommand = new AIMovementCommand(Paddle.Position + new Vector2(0, 200));
                m_CurrentCommand.PostWaitTime = 1.0f;
                m_CurrentCommand.MovementRate = 0.25f;

                var next = new AIMovementCommand();
                next.Target = Paddle.Position - new Vector2(0, 150);
                next.Next = m_CurrentCommand;
                m_CurrentCommand.Next = next;
            }
        }

    }
}
