/*
 * Plain data holder pairing a display name with an integer image ID.
 */
namespace dalririo
{
    public class GridValues
    {
        public string Name { get; set; }
        public int ImageID { get; set; }
    }
}
