/*
 * Holds one particle's motion and look, advanced by explicit time steps. Initialize resets all
 * motion fields and the age so an instance can be reused, and picks a random starting rotation.
 * Update then integrates acceleration, velocity, position and rotation by the given dt. Active
 * reports whether the accumulated age is still below the lifetime.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Pongout.ParticleSystems
{
 public class Particle
{
    public Vector2 Position;
    public Vector2 Velocity;
    public Vector2 Acceleration;
    
    /// <summary>
    /// Shares its value with the Color property and is not reset by Initialize, so a reused
    /// particle keeps its last color.
    /// </summary>
    public Color color = Color.White;

    private float lifetime;
    public float Lifetime
    {
        get { return lifetime; }
        set { lifetime = value; }
    }

    private float timeSinceStart;
    public float TimeSinceStart
    {
        get { return timeSinceStart; }
        set { timeSinceStart = value; }
    }
    
    private float scaleX;
    public float ScaleX
    {
        get { return scaleX; }
        set { scaleX = value; }
    }
    
    private float scaleY;
    public float ScaleY
    {
        get { return scaleY; }
        set { scaleY = value; }
    }

    private float rotation;
    public float Rotation
    {
        get { return rotation; }
        set { rotation = value; }
    }
    
    private float rotationSpeed;
    public float RotationSpeed
    {
        get { return rotationSpeed; }
        set { rotationSpeed = value; }
    }
    
    /// <summary>
    /// A lifetime of zero or less makes the particle inactive straight after Initialize.
    /// </summary>
    public bool Active
    {
        get { return TimeSinceStart < Lifetime; }
    }

    public Color Color
    {
        get { return color; }
        set { color = value; }
    }

    /// <summary>
    /// One generator is shared by every particle instance.
    /// </summary>
    private static Random rnd = new Random();

    public void Initialize(Vector2 position, Vector2 velocity, Vector2 acceleration, float lifetime, float scale, float rotationSpeed)
    { 
        Position = position;
        Velocity = velocity;
        Acceleration = acceleration;
        Lifetime = lifetime;

        ScaleX = scale;
        ScaleY = scale;
        RotationSpeed = rotationSpeed;

        TimeSinceStart = 0.0f;

        Rotation = RandomBetween(0.0f, MathHelper.TwoPi);
    }

    public void Update(float dt)
    {
        // Velocity changes before Position, so each step moves by the new velocity: from rest with
        // acceleration (0,10) and dt 0.5, velocity becomes (0,5) and position moves by (0,2.5).
        Velocity += Acceleration * dt;
        Position += Velocity * dt;
        Rotation += RotationSpeed * dt;

        TimeSinceStart += dt;
    }

    #region Utility Methods
    /// <summary>
    /// Generates a random number between two values
    /// </summary>
    /// <param name="min">The minimum value of the random number</param>
    /// <param name="max">The maximum value of the random number</param>
    /// <returns>The random number</returns>
    private float RandomBetween(float min, float max)
    {    
        // NextDouble lies in [0,1), so the result lies in [min,max).
        return min + (float)rnd.NextDouble() * (max - min);
    }
    #endregion
}
}
