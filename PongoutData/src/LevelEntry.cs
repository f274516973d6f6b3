/*
 * Holds the content-loaded data for one brick in a level. When the content omits the two optional
 * fields, they keep their default value, None.
 */
namespace PongoutData
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;

    public struct LevelEntry
    {
        public Point GridPosition;
        public int HP;
        public bool Invulnerable;

        public string LocalPath;

        public BrickType BrickType;
        public PowerupType PowerupType;
        [ContentSerializer(Optional = true)]
        public ObstacleType ObstacleType;
        public HYP_FACING TriangleFacing;
        [ContentSerializer(Optional = true)]
        public PADDLE_POWER_TYPE PaddlePower;
    }
}
