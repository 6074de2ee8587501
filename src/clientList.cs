/*
 * Holds one client's personal record. Apart from the integer clientid, every field is a string,
 * including DOB, DOW, height and weight, which are kept unparsed.
 */
namespace dalririo
{
    public class clientList
    {
        public int clientid { get; set; }
        public string Name { get; set; }
        public string familycode { get; set; }
        public string perscode { get; set; }
        public string mobileno { get; set; }
        public string sex { get; set; }
        public string policy { get; set; }
        public string DOB { get; set; }
        public string DOW { get; set; }
        public string designation { get; set; }
        public string occupation { get; set; }
        public string height { get; set; }
        public string weight { get; set; }
        public string religion { get; set; }
    }
}
