/*
 * Tag names compared with collider tags, as in Bullet's Block and Prop checks.
 */
namespace Tag
{
    public class Constants
    {
        public static readonly string Block_TAG = "Block";
        public static readonly string Wall_TAG = "Wall";
        public static readonly string Prop_TAG = "Prop";
        public static readonly string Floor_TAG = "Floor";
    }
}
