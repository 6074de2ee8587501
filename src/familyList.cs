/*
 * Holds one family's contact record keyed by an integer familyid. The familycode and all other
 * fields are plain text.
 */
namespace dalririo
{
    public class familyList
    {
        public int familyid { get; set; }
        public string familycode { get; set; }
        public string address { get; set; }
        public string email { get; set; }
        public string mobileno { get; set; }
        public string headname { get; set; }
        public string pincode { get; set; }
        public string religion { get; set; }
        public string designation { get; set; }
    }
}
