/*
 * Keeps a list of AI players and updates each of them once per game update. When a ball changes
 * direction, it tells every AI player to release its command for that ball. The direction handler
 * only acts when the sender is a PhysicalProperties; any other sender is ignored.
 */
using System;
using System.Collections.Generic;
using Pongout.Physics;
using Pongout.Objects;
using Pongout.World;
using Microsoft.Xna.Framework;

namespace Pongout.AI
{
    public class AIManager : IUpdateable
    {
        /// <summary>
        /// Returned by reference through AIPlayers, so callers add and remove AI players on this
        /// list directly.
        /// </summary>
        private List<AIPlayer> m_AIPlayers;
        private bool m_bEnabled;

        public AIManager()
        {
            m_AIPlayers = new List<AIPlayer>();
            m_bEnabled = true;
        }

        public List<AIPlayer> AIPlayers
        {
            get
            {
                return m_AIPlayers;
            }
        }

        #region IUpdateable Members

        public void Update(GameTime gameTime)
        {
            foreach (AIPlayer ai_player in m_AIPlayers)
            {
                 ai_player.Update(gameTime);
            }
        }

        #endregion

        #region Events

        public void OnBallDirectionChange(object sender)
        {
            PhysicalProperties phys_props = sender as PhysicalProperties;
            if (phys_props != null)
            {
                // The ball passed on is the properties' Parent cast with "as", so it is null when
                // that parent is not a Ball.
                Ball ball = phys_props.Parent as Ball;
                foreach (AIPlayer ai_player in m_AIPlayers)
                {
                    ai_player.ReleaseCommand(ball);
                }
            }
        }

        #endregion

        #region IUpdateable Members

        public event EventHandler<EventArgs> EnabledChanged;

        public bool Enabled
        {
            get { return m_bEnabled; }
        }

        public int UpdateOrder
        {
            get { return 0; }
        }

        public event EventHandler<EventArgs> UpdateOrderChanged;

        #endregion
    }
}
