/*
 * Holds one due entry for a policy. Only basic_premium is numeric, while the fee, instalment,
 * total and all due dates are kept as strings.
 */
namespace dalririo
{
    public class multipleDue
    {
        public string policy_no { get; set; }
        public string mode { get; set; }
        public double basic_premium { get; set; }
        public string old_due_date { get; set; }
        public string premium_due_date { get; set; }
        public string late_fee { get; set; }
        public string install_due { get; set; }
        public string total_premium { get; set; }
        public string valid_upto { get; set; }

    }

}
