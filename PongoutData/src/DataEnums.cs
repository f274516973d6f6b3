namespace PongoutData
{
    using System;

    /// <summary>
    /// Enum Types for help in reading the XML files
    /// </summary>
    public enum PlayerSide
    {
        Left,
        Right,
        Top,        // Only Needed for the four player match
        Bottom   // Only Needed for the four player match
    }

    /// <summary>
    /// Used for the Triangular bricks and baddle to recognize what way they face.
    /// </summary>
    public enum HYP_FACING
    {
        /// <summary>
        /// Zero means no facing; AreOpposites returns false for it whatever the other facing is.
        /// </summary>
        None = 0x0,
        BottomRight,  // For the possible forms of Triangular Bricks
        BottomLeft,
        TopRight,
        TopLeft  // These are the only facings the Triangular Bricks
    }

    /// <summary>
    /// The facing of the point of baddle
    /// </summary>
    public enum POINT_FACING
    {
        None = 0x0,
        Top,
        Left,
        Bottom,
        Right
    }

    public enum Brick_Map_Type
    {
        Empty = 0x0,
        BasicBrick,
        PaddlePower,
        BaddleBlock,
        Obstacle,
        TwoTriangles,
        Invunerable
    }

    /// <summary>
    /// The different shapes of Bricks.
    /// </summary>
    public enum BrickType
    {
        None = 0x0,
        Square,
        Triangle,
        Circle
    }

    /// <summary>
    /// The different types of powerups
    /// </summary>
    public enum PowerupType
    {
        None = 0x0,
        Speedup,
        SizeDouble,
        AddBall,
        PointBonus,
        BallKill
    }

    /// <summary>
    /// The different obstacles your level can have
    /// </summary>
    public enum ObstacleType
    {
        None = 0x0,
        Cannon,
        FadingTriangle,
        WormHole
    }

    /// <summary>
    /// The types of currently loaded powerups for a paddle
    /// </summary>
    public enum PADDLE_POWER_TYPE
    {
        None = 0x0,
        BallSteal,
        SmokeScreen,
        SlowMo,
        Reversal
    }

    /// <summary>
    /// The possible game modes that the level can support
    /// </summary>
    [Flags]
    public enum Game_Mode : short
    {
        None = 0x0,
        PointBaddle     = 0x1,
        TagBaddle       = 0x2,
        LifeBaddle      = 0x4,
        OnePlayer       = 0x8,
        TwoPlayer       = 0x10,
        ThreePlayer     = 0x20,
        FourPlayer      = 0x40
    }

    public enum Player_Choice
    {
        None = 0x0,
        Humman,
        EasyAI,
        MediumAI,
        HardAI,
        Networked    // For networked play
    }

    /// <summary>
    /// The blocks that make up a paddle power
    /// </summary>
    public enum PP_BLOCK_TYPE
    {
        Circle,
        Square
    }

    /// <summary>
    /// These are the flags for the various controller buttons
    /// </summary>
    [Flags]
    public enum ControllerButtons : ushort
    {
        None = 0x0,
        LeftJoystick    = 0x1,
        RightJoystick   = 0x2,
        X               = 0x4,
        Y               = 0x8,
        A               = 0x10,
        B               = 0x20,
        DPadUp          = 0x40,
        DPadDown        = 0x80,
        DPadLeft        = 0x100,
        DPadRight       = 0x200,
        Back            = 0x400,
        Start           = 0x800,
        LeftBumper      = 0x1000,
        RightBumper     = 0x2000,
        LeftTrigger     = 0x4000,
        RightTrigger    = 0x8000
    }

    #region Networking Enums

    /// <summary>
    /// Determines what the network data sent should be considered
    /// </summary>
    [Flags]
    public enum NetworkMessageType : short
    {
        None                = 0,
        Bool                = 1,
        Chat                = 2,
        TextList            = 3,
        GameSettings        = 4,
        ItemMessage         = 5,
        ByteList            = 6,
        InputWrapper        = 7,
        PosVel              = 8,
        BallInfo            = 9,
        Time                = 10,
        Int                 = 11,
        Vector2             = 12
    }

    /// <summary>
    /// The name of what the data contained in the message is
    /// </summary>
    [Flags]
    public enum NetworkMessageName : short
    {
        None                = 0,
        GameJoined          = 1,
        MapNameList         = 2,
        PlayerOrder         = 3,
        BallBroadcast       = 4,
        ReadyToStart        = 5,
        Start               = 6,
        TimerUpdate         = 7,
        PaddleSync          = 8
    }

    #endregion

    #region Data Needed for Sprite Sheets

    /// <summary>
    /// Preallocates which sprite sheets go to where.
    /// </summary>
    public enum SPRITE_SHEET_TYPE
    {
        Obstacle,
        PaddlePower,
        LoadAni,
        LifeBar
    }

    #endregion

    public class DataEnums
    {
        /// <summary>
        /// Compares two facings of Triangular Bricks to see if they are opposite.
        /// </summary>
        /// <param name="facing1">One of the possible facings for a Triangular Brick</param>
        /// <param name="facing2">One of the possible facings for a Triangular Brick</param>
        /// <returns>Whether or not the two possible facings are directionally oppostie</returns>
        public static bool AreOpposites(HYP_FACING facing1, HYP_FACING facing2)
        {
            // Only the four diagonal pairs count as opposites; any other pairing, including None
            // or a facing with itself, falls through and returns false.
            switch (facing1)
            {
                case HYP_FACING.TopLeft:
                    if (facing2.Equals(HYP_FACING.BottomRight))
                        return true;
                    break;
                case HYP_FACING.TopRight:
                    if (facing2.Equals(HYP_FACING.BottomLeft))
                        return true;
                    break;
                case HYP_FACING.BottomLeft:
                    if (facing2.Equals(HYP_FACING.TopRight))
                        return true;
                    break;
                case HYP_FACING.BottomRight:
                    if (facing2.Equals(HYP_FACING.TopLeft))
                        return true;
                    break;
            }
            return false;
        }

        /// <summary>
        /// Checks whether every mode of the second set is contained in the first
        /// </summary>
        /// <param name="mode1">One of the mode sets</param>
        /// <param name="mode2">The other mode set</param>
        /// <returns>Equivilant or not</returns>
        public static bool Equivalents(Game_Mode mode1, Game_Mode mode2)
        {
            // For example mode1 = PointBaddle | TwoPlayer (0x11) and mode2 = TwoPlayer (0x10) give
            // 0x11 & 0x10 = 0x10, which equals mode2, so the result is true. If mode2 is None the
            // result is always true.
            if ((mode1 & mode2).Equals(mode2))
                return true;

            return false;
        }
    }
}
