/*
 * Sets up a computer opponent by giving the tuning fields inherited from AIPlayer their values in
 * the constructor, and by overriding IntermediateUpdate so it picks a new command only when none
 * is pending. Each decision goes in priority order: intercept whichever of the closest ball or
 * paddle power arrives sooner, else release a queued ball toward a chosen row, else recentre the
 * paddle, sometimes after trying a paddle power. PathingUnitTest instead builds a fixed
 * back-and-forth movement loop.
 */
using Microsoft.Xna.Framework;

namespace Pongout.AI.Modes
{
    public class HardMode : AIPlayer
    {

        public HardMode(PlayerIndex owner) : base(owner)
        {
            // PlayerIndex.One has the value 0, so player one is labelled "Hard AI 1".
            name = "Hard AI " + ((int)myPlayer + 1);
            // Compared with MediumMode, these values give higher accuracy, a shorter reaction time
            // and smaller reversal and smoke screen penalties.
            _Accuracy = 0.95f;
            ReactionTime = 0.03f;
            REVERSAL_PENALTY = 0.15f; // how bad is a reversal
            SMOKE_SCREEN_PENALTY = 0.1f;
            // The weights matter relative to each other; here EMPTY_WEIGHT outranks
            // BASIC_BRICK_WEIGHT, which the medium settings reverse.
            BASIC_BRICK_WEIGHT = 7;
            TWO_TRI_WEIGHT = 10;
            INVUNERABLE_WEIGHT = 1;
            PADDLE_POWER_WEIGHT = 20;
            OBSTACLE_WEIGHT = 3;
            EMPTY_WEIGHT = 15;
            BADDLE_BLOCK_WEIGHT = 10;
        }


        protected override void IntermediateUpdate(GameTime gameTime)
        {
            double deltaTime = gameTime.ElapsedGameTime.TotalSeconds;

            // While a command chain is still running, this method does nothing, so it never
            // interrupts a command.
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
                    // Ties go to the ball; for example, a power Time of 0.4 against a ball Time of
                    // 0.6 chooses the power.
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

                    // NextDouble is uniform in [0, 1), so a power is attempted on about 30% of
                    // idle decisions.
                    double rand = m_Random.NextDouble();
                    if (rand > 0.7)
                        tryUsingAPaddlePower();

                    m_CurrentCommand = this.CenterPaddle();
                }
            }
        }

        void PathingUnitTest()
        {
            if (m_CurrentCommand == null)
            {
                // The two commands point at each other, forming an endless cycle: move 200 along
                // y, wait one second, then move to 150 the other way from the starting position.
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
