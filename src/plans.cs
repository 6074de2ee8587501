/*
 * Data holder for a plan, with id, plan and name all as strings.
 */
namespace dalririo
{
    public class plans
    {
        public string id { get; set; }
        public string plan { get; set; }

        public string name { get; set; }

    }
}
