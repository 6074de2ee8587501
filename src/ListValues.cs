/*
 * Data holder for a named, colored list entry with an integer image ID and a DateTime.
 */
using System;

namespace dalririo
{
    public class ListValues
    {
        public string Name { get; set; }
        public string color { get; set; }
        public int ImageID { get; set; }
        public DateTime dt { get; set; }
    }
}
