/*
 * Holds one policy's details for display. Every field is typed as a string, so amounts and dates
 * arrive and leave as text, with no parsing or validation here.
 */
namespace dalririo
{
    public class PolicyData
    {
        public string Idd { get; set; }
        public string PolicyNo { get; set; }
        public string PName { get; set; }
        public string Plan { get; set; }
        public string Term { get; set; }
        public string SA { get; set; }
        public string Premium { get; set; }
        public string FUP { get; set; }
        public string DOC { get; set; }
        public string Mode { get; set; }
        public string InstDue { get; set; }
        public string TotalPremiumDue { get; set; }
        public string ValidUpto { get; set; }
        public string nominee { get; set; }
        public string relation { get; set; }
        public string agcode { get; set; }
    }
}
