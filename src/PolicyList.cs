/*
 * Holds one policy row together with its client's name, contact details and family codes. Amounts,
 * Term, PPT and Plan are doubles. Date-named fields such as issue_date, mat_date, ValidUpto and
 * sb_duedate are strings, so any date arithmetic needs parsing first.
 */
namespace dalririo
{
    public class PolicyList
    {
        public int clientid { get; set; }
        public string Name { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string familycode { get; set; }
        public string perscode { get; set; }
        public string policy_no { get; set; }
        public double premium { get; set; }
        public double tpremium { get; set; }
        public double sum_assured { get; set; }
        public string next_premium { get; set; }
        public string payment_mode { get; set; }
        public string issue_date { get; set; }
        public string mat_date { get; set; }
        public double InstDue { get; set; }
        public double TotalPremiumDue { get; set; }
        public double LateFee { get; set; }
        public string ValidUpto { get; set; }
        public double sb_amount { get; set; }
        public string sb_duedate { get; set; }
        public double Term { get; set; }
        public double PPT { get; set; }
        /// <summary>
        /// Plan is a double here but a string in PolicyData, so moving values between the two needs
        /// a conversion.
        /// </summary>
        public double Plan { get; set; }
        public string nominee { get; set; }
        public string relation { get; set; }
        public string agcode { get; set; }
    }

}
