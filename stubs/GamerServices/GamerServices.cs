// Stand-in for XNA 3.1 Microsoft.Xna.Framework.GamerServices (sign-in and marketplace services), which
// MonoGame lacks. Profiles are local ones made in this process: Guide.ShowSignIn signs one in for a free
// player slot, named "Player1" to "Player4", and Gamer.SignedInGamers[index] is that profile or null.
// The game stays a trial: Guide.IsTrialMode answers true and the marketplace never sells; only a test's
// own call (through InternalsVisibleTo) may set IsTrialMode.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// A player's profile: a gamertag, and a tag the game may hang its own data on.
    /// </summary>
    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        protected Gamer(string gamertag)
        {
            Gamertag = gamertag;
        }

        /// <summary>
        /// The profiles signed in on this machine, in player slot order.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; private set; }

        public object Tag { get; set; }
    }

    /// <summary>
    /// A profile signed in on one of this machine's player slots.
    /// </summary>
    public sealed class SignedInGamer : Gamer
    {
        internal SignedInGamer(PlayerIndex playerIndex)
            : base("Player" + ((int)playerIndex + 1))
        {
            PlayerIndex = playerIndex;
            Privileges = new GamerPrivileges();
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public GamerPrivileges Privileges { get; private set; }
    }

    /// <summary>
    /// What a signed-in profile is allowed to do.
    /// </summary>
    public sealed class GamerPrivileges
    {
        internal GamerPrivileges()
        {
        }

        /// <summary>
        /// A local profile may go to the marketplace (which sells nothing here).
        /// </summary>
        public bool AllowPurchaseContent
        {
            get { return true; }
        }
    }

    /// <summary>
    /// A read-only list of gamers, kept up to date by its owner.
    /// </summary>
    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection(IList<T> gamers)
            : base(gamers)
        {
        }
    }

    /// <summary>
    /// The signed-in profiles, also looked up by player slot.
    /// </summary>
    public sealed class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection()
            : base(new List<SignedInGamer>())
        {
        }

        /// <summary>
        /// The profile signed in on that player slot, or null when nobody is.
        /// </summary>
        public SignedInGamer this[PlayerIndex playerIndex]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                {
                    if (gamer.PlayerIndex == playerIndex)
                    {
                        return gamer;
                    }
                }
                return null;
            }
        }

        internal void SignIn(PlayerIndex playerIndex)
        {
            Items.Add(new SignedInGamer(playerIndex));
        }
    }

    /// <summary>
    /// The system screens: sign-in and marketplace, and the trial licence.
    /// </summary>
    public static class Guide
    {
        /// <summary>
        /// True: the game is unpaid. Nothing in the game can change this; the internal setter is for
        /// tests only.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>
        /// Kept as set; it does not unlock anything.
        /// </summary>
        public static bool SimulateTrialMode { get; set; }

        /// <summary>
        /// Sign-in and marketplace finish at once here, so no guide window is ever left open.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Signs in a local profile on each of the first paneCount player slots that have none.
        /// Local profiles serve online sessions too, so onlineOnly changes nothing.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four && paneCount > 0; index++)
            {
                if (Gamer.SignedInGamers[index] == null)
                {
                    Gamer.SignedInGamers.SignIn(index);
                    paneCount--;
                }
            }
        }

        /// <summary>
        /// The marketplace here sells nothing: the game stays a trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    /// <summary>
    /// The component that runs gamer services; it has no work to do here.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
