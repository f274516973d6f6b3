/*
 * A base for menu entries that link to their neighbours in four directions to form a navigation
 * grid. Each entry carries active, selected and enabled flags plus three display colors. It raises
 * a Selected event, carrying the player index, when OnSelect is called. Subclasses supply update,
 * draw and input handling.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Pongout.StateManager;

namespace Pongout.Screens
{
    public abstract class MenuComponent
    {
        /// <summary>
        /// The four neighbour links are plain references that may be null. Nothing here checks that
        /// they point back to each other.
        /// </summary>
        private MenuComponent left;
        private MenuComponent right;
        private MenuComponent up;
        private MenuComponent down;
        private bool active;
        private bool selected;
        private bool enabled = true;
        private EventHandler<PlayerIndexEventArgs> _selected;
        public MenuComponent LeftConnection
        {
            get{ return left; }
            set { left = value; }
        }
        public MenuComponent RightConnection
        {
            get { return right; }
            set { right = value; }
        }
        public MenuComponent UpConnection
        {
            get { return up; }
            set { up = value; }
        }
        public MenuComponent DownConnection
        {
            get { return down; }
            set { down = value; }
        }
        public bool IsActive
        {
            get { return active; }
            set { active = value; }
        }
        /// <summary>
        /// The explicit accessors store handlers in _selected, which OnSelect is the only code here
        /// to invoke.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected
        {
            add { _selected += value; }
            remove { _selected -= value; }
        }

        //Colors
        private Color norm = Color.White;
        private Color select = Color.Yellow;
        private Color disable = Color.Gray;
        #region property Accessors
        public bool IsSelected
        {
            get{ return selected; }
            set { selected = value;}
        }
        public bool IsEnabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
        public Color NormalColor
        {
            get { return norm; }
            set { norm = value; }
        }
        public Color SelectedColor
        {
            get { return select; }
            set { select = value; }
        }
        public Color NotEnabledColor
        {
            get { return disable; }
            set { disable = value; }
        }
        #endregion

        protected internal virtual void OnSelect(PlayerIndex playerIndex)
        {
            // The null check skips the call when no handler has been added.
            if (_selected != null)
            {
                _selected(this, new PlayerIndexEventArgs(playerIndex));
            }
        }

        public abstract void update(GameTime time);
        public abstract void draw(SpriteBatch sBatch, GameTime time);
        public abstract void handleInput(InputState state, PlayerIndex? controllingPlayer);
    }
}
