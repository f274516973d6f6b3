using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Pongout.Physics;
using PongoutData;
using Pongout.World;
using Pongout.Screens;
using Pongout.Sound;

namespace Pongout.PaddlePowers
{
    #region Enum PADDLE_POWER_STATE
    /// <summary>
    /// This enum defines all possible states that a paddle power
    /// can be in
    /// </summary>
    public enum PADDLE_POWER_STATE
    {
        /// <summary>
        /// None - No paddle power
        /// </summary>
        None,

        /// <summary>
        /// Brick - inside a paddlebrick
        /// </summary>
        Brick,

        /// <summary>
        /// Falling - the brick was destroyed
        /// and this power is falling 
        /// </summary>
        Falling,

        /// <summary>
        /// Stored - leftover, not quite sure it
        /// still will be used in the future
        /// </summary>
        Stored,

        /// <summary>
        /// Active - applied to a paddle
        /// </summary>
        Active,
    }
    #endregion

}
