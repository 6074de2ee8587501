/*
 * Data holder pairing a name and color with an image ID kept as a string.
 */
namespace dalririo
{
    public class ImageList
    {
        public string Name { get; set; }
        public string color { get; set; }
        public string ImageID { get; set; }
    }
}
