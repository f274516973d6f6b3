using Pongout.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Pongout.World;

namespace Pongout.Objects
{
    /// <summary>
    /// A base class for all game objects.
    /// </summary>
    public abstract class BaseObject
    {
        protected Vector2 position;
        private float width;
        private float height;
        private int drawOrder;
        public PhysicalProperties PhysicalInfo;
        public Polygon poly;

        /// <summary>
        /// The update function, called many times per second. Used to manage physics, drawing, etc.
        /// </summary>
        /// <param name="time"></param>
        public abstract void update(GameTime time);

        /// <summary>
        /// Draw always the same, regardless of camera position.
        /// </summary>
        /// <param name="sBatch">the sprite batch</param>
        public abstract void draw(SpriteBatch sBatch);

        /// <summary>
        /// Draw the object relative to a specific camera position.
        /// </summary>
        /// <param name="sBatch">the sprite batch</param>
        /// <param name="cam">the camera to render the object relative to</param>
        public abstract void draw(SpriteBatch sBatch, Camera cam);

        #region Property
        public Vector2 Position { get { return position; } set { position = value; } }
        public float X { get { return position.X; } set { position.X = value; } }
        public float Y { get { return position.Y; } set { position.Y = value; } }
        public float Width { get { return width; } set { width = value; } }
        public float Height { get { return height; } set { height = value; } }
        public int DrawOrder { get { return drawOrder; } set { drawOrder = value; } }
        //Allows members to use the integer values of the bounds as opposed to floats
        public Rectangle Bounds
        {
            get
            {
                // Casting truncates toward zero. X = 2.9 gives 2 and X = -0.5 gives 0, so Bounds
                // can sit up to a pixel off the float position.
                return new Rectangle((int)X, (int)Y, (int)Width, (int)Height);
            }
        }
        //Allows the developer to access the Polygon specific Bounds
        public Polygon PolyBounds { get { return poly; } set { poly = value; } }

        //Allows a more concise ID struct when networking; each object will have a unique ID
        public int ObjectId { get; set; }
        #endregion

        public BaseObject() //use this default just in case
        {
            // The shared counter is bumped before it is read, so each new object takes the next
            // value after the last one handed out. This id is how objects are matched across the
            // network.
            Pongout.Instance.IdCounter++;
            ObjectId = Pongout.Instance.IdCounter;

            position = new Vector2(0);
            drawOrder = 0;
            this.width = 0;
            this.height = 0;
            
            PhysicalInfo = new PhysicalProperties(this, true, false, true);
            poly = new Polygon();
        }

        public BaseObject(Vector2 pos, int drawPos, float width, float height)
        {
            // Same id rule as the default constructor. Both constructors must stay in step.
            Pongout.Instance.IdCounter++;
            ObjectId = Pongout.Instance.IdCounter;

            position = pos;
            drawOrder = drawPos;
            this.width = width;
            this.height = height;

            PhysicalInfo = new PhysicalProperties(this, true, false, true);
            poly = new Polygon();
        }

        public virtual void moveBy(Vector2 val)
        {
            position += val;
            // The polygon shifts by the same amount so the collision shape stays aligned with
            // position.
            poly.moveBy(val);
        }

        public virtual void moveTo(Vector2 val)
        {
            // Moving back to the origin and then to val keeps all motion in moveBy, so overrides
            // and the polygon follow too. Example: going from (3,4) to (10,0) calls moveBy(-3,-4)
            // then moveBy(10,0), a net shift of (7,-4).
            moveBy(-1*position);
            moveBy(val);
        }

        public virtual void HandleNetworkMessage(Networking.NetworkMessage msg)
        {

        }

        public abstract void Dispose();
    }
}
