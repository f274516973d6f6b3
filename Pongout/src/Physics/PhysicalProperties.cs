/*
 * Holds an object's motion state and raises a velocity-changed notification when the velocity is
 * set. Subscribers are kept in a list that rejects duplicates. Setting Velocity calls the private
 * event, which OnVelocityChanged serves by calling every handler in that list. The notification
 * fires only when the parent is a Ball with zero spin. Before firing, the AI manager's handler for
 * ball direction changes is added to the subscribers if the world and its AI manager exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pongout.Physics;
using Pongout.Objects;
using Pongout.World;
using Pongout.AI;

namespace Pongout.Physics
{
    public class PhysicalProperties
    {
        private Vector2 m_Velocity;      

        public Vector2 Velocity
        {
            get { return m_Velocity; }
            set
            {
                m_Velocity = value;
                RaiseVelocityChange();
            }
        }

        private bool m_bAIHooked = false;

        private void RaiseVelocityChange()
        {
            if (m_VelocityChanged != null && Parent != null)
            {
                Ball b = Parent as Ball;

                // A ball with spin, or any parent that is not a ball, changes velocity silently,
                // so the AI manager hears nothing about curving balls.
                if (b != null && Spin == 0f)
                {
                    EnsureAIHook();
                    m_VelocityChanged(this);
                }
            }
        }

        private void EnsureAIHook()
        {
            // Duplicate registrations are harmless here because the add accessor skips a handler
            // that is already listed.
            if (!m_bAIHooked)
            {
                GameWorld world = Pongout.Instance.GameWorld;
                if (world != null)
                {
                    if (world.AIManager != null)
                    {
                        VelocityChanged += new VelocityChangedHandler(world.AIManager.OnBallDirectionChange);
                    }
                }
            }
        }

        public Vector2 Acceleration { get; set; }
        public float Spin { get; set; }
        public bool Collideable { get; set; }
        public bool Still { get; set; }
        public bool WorldEffected { get; set; }
        public BaseObject Parent { get; set; }
        public PhysicalProperties(BaseObject parent, bool collide, bool still, bool worldEffect)
        {
            // Wired first so that the Velocity assignment below already raises the notification.
            this.m_VelocityChanged = new VelocityChangedHandler(OnVelocityChanged);

            this.Parent = parent;
            this.Acceleration = new Vector2(0f);
            // Parent is assigned before this line, so a Ball parent with zero spin triggers the AI
            // hook during construction.
            this.Velocity = new Vector2(0f);
            this.Collideable = collide;
            this.Still = still;
            this.WorldEffected = worldEffect;
            this.Spin = 0f;
        }

        public delegate void VelocityChangedHandler(object sender);

        // Define the event.
        private event VelocityChangedHandler m_VelocityChanged;

        private List<VelocityChangedHandler> m_VelocityChangedDelegates = new List<VelocityChangedHandler>();

        public event VelocityChangedHandler VelocityChanged
        {
            add
            {
                // Handler equality is delegate equality, so the same method on the same target is
                // registered only once.
                if (!m_VelocityChangedDelegates.Contains(value))
                {
                    m_VelocityChangedDelegates.Add(value);
                }
            }
            remove
            {
                if (m_VelocityChangedDelegates.Contains(value))
                {
                    m_VelocityChangedDelegates.Remove(value);
                }

            }
        }

        protected virtual void OnVelocityChanged(object sender)
        {
            if (m_VelocityChanged != null)
            {
                // Runs the handlers in subscription order; each receives this properties object as
                // sender, not the parent.
                foreach (VelocityChangedHandler eh in m_VelocityChangedDelegates)
                {
                    eh(this);
                }
            }
        }
    }
}
