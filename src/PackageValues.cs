/*
 * Data holder pairing a name and an integer image ID with a package string.
 */
namespace dalririo
{
    public class PackageValues
    {
        public string Name { get; set; }
        public int ImageID { get; set; }
        public string Package { get; set; }
    }
}
