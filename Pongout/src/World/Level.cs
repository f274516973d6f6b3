/*
 * Turns the data of one level into game objects. Shared textures are loaded once, through a static
 * StringTable, the first time ContentManager gets a value; after that they are kept as integer
 * ids. Load walks the level's entries and places each on a 32-pixel grid. For each entry it builds
 * a circle, square or triangle brick with crack textures and an optional BaddleBlock, and it may
 * build a paddle-power block or an obstacle in its place. In TagBaddle mode it gives plain bricks
 * an owner by the colour in their texture path. Each entry ends in one addObject call on the
 * GameWorld.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Pongout.Util;
using Pongout.Objects;
using Pongout.BaddleBlocks;
using Pongout.PaddlePowers;
using Pongout.Objects.Obstacles;
using PongoutData;

namespace Pongout.World
{
    public class Level
    {
        /// <summary>
        /// Holds the data that the Name, Entries and Modes properties read and write.
        /// </summary>
        private PongoutData.LevelContent m_LevelContent;

        public Level(LevelContent data)
        {
            m_LevelContent = data;
        }

        /// <summary>
        /// These are shared by all levels: the table and the crack and neutral texture ids below
        /// are filled once and used by every Load call.
        /// </summary>
        static StringTable m_StringTable = null;
        static ContentManager m_Content = null;
        public static StringTable StringTable { get { return m_StringTable; } }
        public static ContentManager ContentManager
        {
            set                 // For the first time content manager variable is set we create all 
            {                   // strings we need to be unloaded at the end of the game run
                // Only the first non-null value takes effect, and later assignments, including
                // null, are ignored. Load reads m_StringTable, so this must be set before any
                // level loads.
                if (m_StringTable == null && value != null)
                {
                    m_StringTable = new StringTable(value);
                    m_Content = value;
                    LoadCracks();
                    LoadNeutrals();
                }
            }
        }

        /// <summary>
        /// Each LoadTexture call writes a texture id into a static field through its out parameter.
        /// Load later turns those ids back into textures with GetTexture.
        /// </summary>
        private static void LoadCracks()
        {
            m_StringTable.LoadTexture("Squares\\boxcracks1", out m_iBoxCrack1);
            m_StringTable.LoadTexture("Squares\\boxcracks2", out m_iBoxCrack2);
            // Circles have no crack textures of their own; they reuse the two box crack ids.
            m_iCircleCrack1 = m_iBoxCrack1;
            m_iCircleCrack2 = m_iBoxCrack2;
            m_StringTable.LoadTexture("Triangles\\TopLeft\\crack1", out m_iTopLeftTriCrack1);
            m_StringTable.LoadTexture("Triangles\\TopLeft\\crack2", out m_iTopLeftTriCrack2);
            m_StringTable.LoadTexture("Triangles\\TopRight\\crack1", out m_iTopRightTriCrack1);
            m_StringTable.LoadTexture("Triangles\\TopLeft\\crack2", out m_iTopLeftTriCrack2);
            m_StringTable.LoadTexture("Triangles\\TopRight\\crack1", out m_iTopRightTriCrack1);
            m_StringTable.LoadTexture("Triangles\\TopRight\\crack2", out m_iTopRightTriCrack2);
            m_StringTable.LoadTexture("Triangles\\BottomLeft\\crack1", out m_iBottomLeftTriCrack1);
            m_StringTable.LoadTexture("Triangles\\BottomLeft\\crack2", out m_iBottomLeftTriCrack2);
            m_StringTable.LoadTexture("Triangles\\BottomRight\\crack1", out m_iBottomRightTriCrack1);
            m_StringTable.LoadTexture("Triangles\\BottomRight\\crack2", out m_iBottomRightTriCrack2);
        }

        /// <summary>
        /// Loads the brown textures used as the unowned look of bricks in TagBaddle mode, one per
        /// shape and one per triangle facing.
        /// </summary>
        private static void LoadNeutrals()
        {
            //Box Particle
            m_StringTable.LoadTexture("Squares\\brown", out nBox);
            //Triangle Particles
            m_StringTable.LoadTexture("Triangles\\TopLeft\\brown", out nTLTri);
            m_StringTable.LoadTexture("Triangles\\TopRight\\brown", out nTRTri);
            m_StringTable.LoadTexture("Triangles\\BottomLeft\\brown", out nBLTri);
            m_StringTable.LoadTexture("Triangles\\BottomRight\\brown", out nBRTri);
            //Circle Particle
            m_StringTable.LoadTexture("Circles\\brown", out nCircle);
        }

        /// <summary>
        /// These are texture ids, not textures, and they hold meaningful values only after the
        /// ContentManager setter has run.
        /// </summary>
        private static int m_iBoxCrack1;
        private static int m_iBoxCrack2;
        private static int m_iCircleCrack1;
        private static int m_iCircleCrack2;
        private static int m_iTopLeftTriCrack1;
        private static int m_iTopLeftTriCrack2;
        private static int m_iTopRightTriCrack1;
        private static int m_iTopRightTriCrack2;
        private static int m_iBottomLeftTriCrack1;
        private static int m_iBottomLeftTriCrack2;
        private static int m_iBottomRightTriCrack1;
        private static int m_iBottomRightTriCrack2;
             
        //BrickType
        private static int nBox;
        private static int nCircle;
        private static int nBLTri;
        private static int nBRTri;
        private static int nTLTri;
        private static int nTRTri;

        public string Name
        {
            get { return m_LevelContent.Name; }
            set { m_LevelContent.Name = value; }
        }

        /// <summary>
        /// Entries returns the level data's own list, so changing it changes what Load builds.
        /// </summary>
        public List<PongoutData.LevelEntry> Entries
        {
            get { return m_LevelContent.Entries; }
            set { m_LevelContent.Entries = value; }
        }

        public PongoutData.Game_Mode Modes
        {
            get { return m_LevelContent.Modes; }
            set { m_LevelContent.Modes = value; }
        }

        /// <summary>
        /// Creates one object per entry and passes it to world. players is read only in TagBaddle
        /// mode, and only at index 1, 0, 3 or 2 when the matching colour appears in a texture path,
        /// so it needs that many slots.
        /// </summary>
        public void Load(GameWorld world, Player[] players)
        {
            BaseObject brick = null;
            PaddlePowerBlock ppBlock = null;
            PongoutData.LevelEntry entry;
            PongoutData.PP_BLOCK_TYPE type;

            // Each grid cell is 32 pixels and the grid starts 64 pixels in from the top-left
            // corner. For example, grid position (3, 2) lands at (160, 128).
            const int GRID_SIZE = 32;
            foreach (PongoutData.LevelEntry e in m_LevelContent.Entries)
            {
                entry = e;
                // These are reset for every entry so that nothing built for the previous entry
                // carries into this one.
                brick = null;
                ppBlock = null;

                Brick block = null;
                Obstacle obInstant = null;
                Texture2D background, backCrack1, backCrack2;
                int backgroundId;

                int hp = e.HP;

                // Loads the entry's own texture, which becomes the brick's main image.
                background = m_StringTable.LoadTexture(e.LocalPath, out backgroundId);

                Vector2 position = new Vector2();
                position.X = 64 + GRID_SIZE * e.GridPosition.X;
                position.Y = 64 + GRID_SIZE * e.GridPosition.Y;

                bool invun = e.Invulnerable;

                switch (e.BrickType)
                {
                    case PongoutData.BrickType.Circle:
                        backCrack1 = m_StringTable.GetTexture(m_iCircleCrack1);
                        backCrack2 = m_StringTable.GetTexture(m_iCircleCrack2);
                        // Only a circle without a powerup gets the crack textures; a circle that
                        // carries a powerup is built without them.
                        block = (e.PowerupType == PowerupType.None) ? 
                            new Circle(background, position, hp, invun, backCrack1, backCrack2) :
                            new Circle(background, position, hp, invun);
                        block.ptype = e.PowerupType;
                        break;
                    case PongoutData.BrickType.Square:
                        backCrack1 = m_StringTable.GetTexture(m_iBoxCrack1);
                        backCrack2 = m_StringTable.GetTexture(m_iBoxCrack2);
                        // Squares follow the same rule as circles, using the box crack textures.
                        block = (e.PowerupType == PowerupType.None) ? 
                            new Square(background, position, hp, invun, backCrack1, backCrack2) : 
                            new Square(background, position, hp, invun);
                        block.ptype = e.PowerupType;
                        break;
                    case PongoutData.BrickType.Triangle:
                        // Triangles always get the crack textures for their facing, and their
                        // ptype is forced to None. A powerup on the entry still attaches a
                        // BaddleBlock below.
                        switch (e.TriangleFacing)
                        {
                            case PongoutData.HYP_FACING.TopLeft:
                                backCrack1 = m_StringTable.GetTexture(m_iTopLeftTriCrack1);
                                backCrack2 = m_StringTable.GetTexture(m_iTopLeftTriCrack2);
                                block = new Triangle(background, position, hp, invun, e.TriangleFacing, backCrack1, backCrack2);
                                block.ptype = PowerupType.None;
                                break;
                            case PongoutData.HYP_FACING.TopRight:
                                backCrack1 = m_StringTable.GetTexture(m_iTopRightTriCrack1);
                                backCrack2 = m_StringTable.GetTexture(m_iTopRightTriCrack2);
                                block = new Triangle(background, position, hp, invun, e.TriangleFacing, backCrack1, backCrack2);
                                block.ptype = PowerupType.None;
                                break;
                            case PongoutData.HYP_FACING.BottomLeft:
                                backCrack1 = m_StringTable.GetTexture(m_iBottomLeftTriCrack1);
                                backCrack2 = m_StringTable.GetTexture(m_iBottomLeftTriCrack2);
                                block = new Triangle(background, position, hp, invun, e.TriangleFacing, backCrack1, backCrack2);
                                block.ptype = PowerupType.None;
                                break;
                            case PongoutData.HYP_FACING.BottomRight:
                                backCrack1 = m_StringTable.GetTexture(m_iBottomRightTriCrack1);
                                backCrack2 = m_StringTable.GetTexture(m_iBottomRightTriCrack2);
                                block = new Triangle(background, position, hp, invun, e.TriangleFacing, backCrack1, backCrack2);
                                block.ptype = PowerupType.None;
                                break;
                        }
                        break;
                }

                // Create a new BaddleBlock if there is one for this entry.
                switch (e.PowerupType)
                {
                    // Attaches a BaddleBlock chosen by the entry's PowerupType, whatever the
                    // shape. None and any unlisted value leave it unset. This reads block, so an
                    // entry with a powerup needs a brick type handled above.
                    case PowerupType.AddBall:
                        block.BaddleBlock = new ExtraBallBlock(); break;
                    case PowerupType.BallKill:
                        block.BaddleBlock = new BallKillerBlock(); break;
                    case PowerupType.PointBonus:
                        block.BaddleBlock = new MultiplierBlock(); break;
                    case PowerupType.SizeDouble:
                        block.BaddleBlock = new BallGrowBlock(); break;
                    case PowerupType.Speedup:
                        block.BaddleBlock = new SpeedUpBlock(); break;
                }

                // Paddle-power blocks are made only for circle and square entries, and type
                // records which of the two shapes it is.
                if( e.BrickType.Equals(PongoutData.BrickType.Circle) || e.BrickType.Equals(PongoutData.BrickType.Square) )
                {

                    type = (e.BrickType.Equals(PongoutData.BrickType.Circle))
                        ? PongoutData.PP_BLOCK_TYPE.Circle : PongoutData.PP_BLOCK_TYPE.Square;

                    switch (e.PaddlePower)
                    {
                        // None creates no paddle-power block, so such an entry falls back to
                        // an obstacle or a plain brick.
                        case PADDLE_POWER_TYPE.None:
                            break;
                        case PADDLE_POWER_TYPE.BallSteal:
                            // The two integer arguments step by four for each power: 0–3, 4–7,
                            // 8–11 and 12–15. Each power object is created in its Brick state and
                            // given the world.
                            ppBlock = new PaddlePowerBlock(position, 0, 3, type, new BallSteal(world, PADDLE_POWER_STATE.Brick),
                                hp, invun);
                            break;
                        case PADDLE_POWER_TYPE.Reversal:
                            ppBlock = new PaddlePowerBlock(position, 4, 7, type, new Reversal(world, PADDLE_POWER_STATE.Brick),
                                hp, invun);
                            break;
                        case PADDLE_POWER_TYPE.SlowMo:
                            ppBlock = new PaddlePowerBlock(position, 8, 11, type, new SlowMo(world, PADDLE_POWER_STATE.Brick),
                                hp, invun);
                            break;
                        case PADDLE_POWER_TYPE.SmokeScreen:
                            ppBlock = new PaddlePowerBlock(position, 12, 15, type, new SmokeScreen(world, PADDLE_POWER_STATE.Brick),
                                hp, invun);
                            break;
                    }
                }

                // Check for team settings
                if (block != null && Pongout.Instance.GameSettings.GameMode == PongoutData.Game_Mode.TagBaddle &&
                    block.BaddleBlock == null && !block.Invunerable)
                {
                    // In TagBaddle mode, an ordinary vulnerable brick without a BaddleBlock is
                    // owned by the player whose colour appears in its texture path. The checks run
                    // red, blue, green, yellow, and a later match overwrites an earlier one, so a
                    // path containing both red and yellow gives players[2]. A colour whose player
                    // slot is null keeps the earlier result.
                    block.Owner = null;
                    String path = e.LocalPath;
                    if (path.ToLower().Contains("red") && players[1] != null)
                        block.Owner = players[1];
                    if (path.ToLower().Contains("blue") && players[0] != null)
                        block.Owner = players[0];
                    if (path.ToLower().Contains("green") && players[3] != null)
                        block.Owner = players[3];
                    if (path.ToLower().Contains("yellow") && players[2] != null)
                        block.Owner = players[2];

                    // With no owner, the brick is shown with the brown neutral texture for its
                    // shape; a triangle gets the one for its facing.
                    if (block.Owner == null)
                    {
                        if (block.btype == PongoutData.BrickType.Square)
                            block.Image = m_StringTable.GetTexture(nBox);
                        if (block.btype == PongoutData.BrickType.Circle)
                            block.Image = m_StringTable.GetTexture(nCircle);
                        if (block.btype == PongoutData.BrickType.Triangle)
                        {
                            Triangle tri = (Triangle)block;
                            if(tri.HypFacing == PongoutData.HYP_FACING.BottomLeft)
                                block.Image = m_StringTable.GetTexture(nBLTri);
                            if (tri.HypFacing == PongoutData.HYP_FACING.BottomRight)
                                block.Image = m_StringTable.GetTexture(nBRTri);
                            if (tri.HypFacing == PongoutData.HYP_FACING.TopLeft)
                                block.Image = m_StringTable.GetTexture(nTLTri);
                            if (tri.HypFacing == PongoutData.HYP_FACING.TopRight)
                                block.Image = m_StringTable.GetTexture(nTRTri);
                        }
                    }
                }


                // The obstacle type is read independently of the brick type, and an unlisted value
                // creates no obstacle.
                switch (e.ObstacleType)
                {
                    case PongoutData.ObstacleType.Cannon:
                        obInstant = new Cannon(position);
                        break;
                    case PongoutData.ObstacleType.FadingTriangle:
                        obInstant = new FadingTriangle(position);
                        break;
                    case PongoutData.ObstacleType.WormHole:
                        obInstant = new WormHole(position);
                        break;
                }

                // One object is chosen per entry, in priority order: paddle-power block, then
                // obstacle, then shape brick. When a higher one wins, the block built above is
                // dropped, along with its BaddleBlock and owner.
                if (ppBlock != null)
                {
                    brick = ppBlock;
                }
                else if (obInstant != null)
                {
                    brick = obInstant;
                }
                else if (block != null)
                {
                    brick = block;
                }

                // Add the brick to the GameWorld
                world.addObject(brick);

                
            }
        }
    }
}
