/*
 * Wraps a gamer for networked play. The constructor keeps the gamer as a NetworkGamer and, when it
 * is local, also as a LocalNetworkGamer, then creates fresh input and paddle data bound to this
 * tag.
 */
using Pongout.StateManager;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Pongout.Objects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Net;

namespace Pongout.Networking
{
    public class PlayerTag
    {
        public TagData.InputWrapper InputWrapper { get; set; }
        public TagData.PaddleData Paddle { get; set; }

        public NetworkGamer NetworkGamer { get; private set; }
        public LocalNetworkGamer LocalNetworkGamer { get; private set; }

        public PlayerTag(Microsoft.Xna.Framework.GamerServices.Gamer gamer)
        {
            NetworkGamer = gamer as NetworkGamer;
            // The as casts give null when the gamer is not of that type, so LocalNetworkGamer
            // stays null for a remote gamer.
            LocalNetworkGamer = gamer as LocalNetworkGamer;

            InputWrapper = new TagData.InputWrapper();
            Paddle = new TagData.PaddleData(this);
        }
    }
}
