/*
 * Checks the report and lookup queries of logic.db against rows inserted into the fresh data file
 * that Open builds. Policy adds policies of family F1, person 1, paid quarterly at premium 1000
 * and tpremium 1045, with next premium dates set relative to today by Day, so each report rule is
 * tested around the current date. Filter turns key and value pairs into the Bundle from which the
 * queries read their optional filters, and the report name is passed as the request string.
 */
using System;
using System.Linq;
using Android;
using Android.OS;
using Xunit;

namespace dalririo.Tests
{
    public class DataTests : Phone
    {
        /// <summary>
        /// Nos keeps the order the query returns, so assertions on it also test sorting.
        /// Device.Current is the screen the launch opened.
        /// </summary>
        string Nos(string request, Bundle filter, string clientid = "") =>
            string.Join(" ", logic.db.getClientPolicyList(Device.Current, request, clientid, filter).Select(p => p.policy_no));

        string Sorted(string request, Bundle filter) => string.Join(" ", Nos(request, filter).Split(' ').OrderBy(n => n));

        [Fact]
        public void Each_report_takes_the_policies_of_its_rule()
        {
            Open();
            DateTime today = DateTime.Today;
            // The financial year starts on 1 April: in February 2026 fy is 2025, and in May 2026
            // it is 2026.
            int fy = today.Month > 3 ? today.Year : today.Year - 1;
            string fyDay(int days) => new DateTime(fy, 4, 1).AddDays(days).ToString("yyyy-MM-dd");

            // Each policy is named for the report meant to pick it. Its next premium date, given
            // in days from today, puts it inside or outside that report's rule.
            Policy("DUE", Day(10));
            Policy("OUT", Day(-60));
            Policy("CML", Day(-165));
            Policy("LAP", Day(-400));
            Policy("TWO", Day(-715), issue_date: "2020-01-01");
            Policy("FIVE", Day(-1815));
            // RPU and PU have gone unpaid since the same day and differ only in issue date, 2500
            // against 3500 days ago, which splits them between Reduced Paidup and Paidup Policies.
            Policy("RPU", Day(-2000), issue_date: Day(-2500));
            Policy("PU", Day(-2000), issue_date: Day(-3500));
            Policy("FYL", Day(-200), issue_date: (today.Year - 1) + "-10-01");
            Policy("SYL", Day(-200), issue_date: (today.Year - 2) + "-10-01");
            Policy("NB", Day(60), issue_date: fyDay(1));
            Policy("MB", Day(60));
            // The sb row gives MB a money-back payment of 25000 inside this financial year, and
            // the last assertion reads it back as sb_amount.
            Insert("sb", "policy_no, sb_duedate, sb_amount", "MB", fyDay(100), "25000");
            Policy("MAT", Day(60), mat_date: fyDay(364));
            Policy("LOAN", Day(60), loan_dt: Day(5));
            Policy("SP", Day(-60), mode: "S");
            Policy("END", Day(-60), pr_end_date: Day(-100));

            // The range covers today to 30 days ahead, and of all the policies only DUE has its
            // next premium inside it.
            Bundle range = Filter("filter_range", "Y", "filter_from", Day(0), "filter_to", Day(30));
            Assert.Equal("DUE", Sorted("Premium Due List", range));
            // Overdue policies come here, but not the single-premium SP, nor FIVE, RPU and PU,
            // which have gone unpaid for about five years or more.
            Assert.Equal("CML END FYL LAP OUT SYL TWO", Sorted("Multiple Due List", range));
            Assert.Equal("CML OUT", Sorted("Outstanding List", range));
            Assert.Equal("FIVE FYL LAP PU RPU SYL TWO", Sorted("Lapsed List", range));
            Assert.Equal("MB", Sorted("Money Back Details", range));
            Assert.Equal("MAT", Sorted("Maturity List", range));
            Assert.Equal("CML DUE LOAN MAT MB NB OUT SP", Sorted("Inforce List", range));
            Assert.Equal("RPU", Sorted("Reduced Paidup", range));
            Assert.Equal("PU", Sorted("Paidup Policies", range));
            // From January to March the financial year began last April, so FYL, issued on 1
            // October of last year, falls inside it and joins NB. From April on it does not.
            Assert.Equal(today.Month > 3 ? "NB" : "FYL NB", Sorted("NB Statement", range));
            Assert.Equal("TWO", Sorted("Lapsed Policies (2 Yr)", range));
            Assert.Equal("FIVE", Sorted("Lapsed Policies (5 Yr)", range));
            Assert.Equal("CML", Sorted("Current Month Lapsed", range));
            Assert.Equal("FYL", Sorted("First Year Lapsation", range));
            Assert.Equal("SYL", Sorted("Second Year Lapsation", range));
            Assert.Equal("LOAN", Sorted("Loan Interest Due", range));
            Assert.Equal(25000, logic.db.getClientPolicyList(Device.Current, "Money Back Details", "", range).Single().sb_amount);
        }

        [Fact]
        public void Client_lists_take_birthdays_and_anniversaries_of_their_range()
        {
            Open();
            string thisMonth = DateTime.Today.ToString("MM");
            string otherMonth = DateTime.Today.AddMonths(6).ToString("MM");
            // The first client's birthday is in this month and the wedding anniversary in the
            // other month; the second client's dates are the other way round. The two months are
            // six apart, so they never coincide.
            Insert("client", "familycode, perscode, name, dob_a, mar_date", "F1", "1", "Asha", "1980-" + thisMonth + "-05", "2005-" + otherMonth + "-20");
            Insert("client", "familycode, perscode, name, dob_a, mar_date", "F1", "2", "Binu", "1982-" + otherMonth + "-15", "2005-" + thisMonth + "-10");
            Policy("P1", Day(10));
            string Names(string request, Bundle filter) => string.Join(" ", logic.db.getClientList(request, filter).Select(c => c.Name + ":" + c.policy));

            // Every client is listed with a policy number after the colon, which stays empty for
            // the second client, who has no policy.
            Assert.Equal("Asha:P1 Binu:", Names("Client List", new Bundle()));
            Assert.Equal("Asha:P1", Names("Birthday List", new Bundle()));
            Assert.Equal("Binu:", Names("Anniversary List", new Bundle()));
            string y = "2000-" + otherMonth;
            // Filter dates are compared by month and day only: the range in year 2000 still
            // matches the second client's 1982 birthday on the 15th.
            Assert.Equal("Binu:", Names("Birthday List", Filter("filter_bd", "Y", "filter_bd_from", y + "-01", "filter_bd_to", y + "-20")));
            // With both filters set, a client must meet both. The second client's birthday is in
            // range but the anniversary is not, and the first client's anniversary on the 20th
            // lies past the 10th.
            Assert.Equal("", Names("Client List", Filter("filter_bd", "Y", "filter_bd_from", y + "-01", "filter_bd_to", y + "-20",
                "filter_ann", "Y", "filter_ann_from", y + "-01", "filter_ann_to", y + "-10")));
            Assert.Equal("Asha:P1", Names("Client List", Filter("filter_ann", "Y", "filter_ann_from", y + "-01", "filter_ann_to", y + "-28")));

            Insert("client", "familycode, perscode, name, dob_a, mar_date", "F2", "1", "Chitra", "1990-03-02", "2015-04-28");
            Assert.Equal("Chitra:", Names("Birthday List", Filter("filter_bd", "Y", "filter_bd_from", "2026-02-20", "filter_bd_to", "2026-03-03")));
            Assert.Equal("Chitra:", Names("Anniversary List", Filter("filter_ann", "Y", "filter_ann_from", "2026-04-25", "filter_ann_to", "2026-05-02")));
        }

        [Fact]
        public void A_clients_or_familys_policies_with_the_optional_filters()
        {
            Open();
            Insert("family", "familycode, headname", "F1", "Asha");
            Insert("family", "familycode, headname", "F2", "Ravi");
            Insert("client", "familycode, perscode, name", "F1", "1", "Asha");
            Insert("client", "familycode, perscode, name", "F1", "2", "Binu");
            Insert("client", "familycode, perscode, name", "F2", "1", "Ravi");
            string cols = "policy_no, familycode, perscode, payment_mode, premium, sum_assured, issue_date, next_premium, mat_date, agcode, pr_end_date";
            Insert("policies", cols, "X1", "F1", "1", "Q", "1000", "100000", "2015-01-10", Day(10), "2035-01-10", "A1", "2099-01-01");
            Insert("policies", cols, "X2", "F1", "1", "Y", "5000", "500000", "2018-06-15", Day(40), "2038-06-15", "A2", "2099-01-01");
            Insert("policies", cols, "X3", "F1", "2", "M", "300", "50000", "2020-03-01", Day(20), "2030-03-01", "A1", "2099-01-01");
            Insert("policies", cols, "X4", "F2", "1", "Y", "2000", "200000", "2016-09-09", Day(5), "2036-09-09", "A2", "2099-01-01");

            // Client id 1 gives X1 and X2, the policies of the first client inserted, but not X4
            // of F2/1, although its perscode is also 1.
            Assert.Equal("X1 X2", Nos("", new Bundle(), "1"));
            Assert.Equal("X1", Nos("Premium Due List", Filter("filter_range", "Y", "filter_from", Day(0), "filter_to", Day(30)), "1"));
            // isFamily widens the same request to the client's whole family F1, which adds X3. It
            // is reset afterwards so the later checks see single clients.
            logic.isFamily = true;
            Assert.Equal("X1 X2 X3", Nos("", new Bundle(), "1"));
            Assert.Equal("X3", Nos("", Filter("filter_mode", "M"), "1"));
            logic.isFamily = false;

            Assert.Equal("X1 X3 X4", Sorted("", Filter("filter_fup", "Y", "filter_fup_from", Day(0), "filter_fup_to", Day(30))));
            Assert.Equal("X2 X3", Sorted("", Filter("filter_doc", "Y", "filter_doc_from", "2018-01-01", "filter_doc_to", "2020-12-31")));
            Assert.Equal("X1 X3", Sorted("", Filter("filter_mat", "Y", "filter_mat_from", "2030-01-01", "filter_mat_to", "2035-12-31")));
            Assert.Equal("X1 X4", Sorted("", Filter("filter_sas", "Y", "filter_sas_from", "100000", "filter_sas_to", "200000")));
            Assert.Equal("X2 X4", Sorted("", Filter("filter_prm", "Y", "filter_prm_from", "2000", "filter_prm_to", "5000")));
            Assert.Equal("X2 X4", Sorted("", Filter("filter_mode", "Y")));
            Assert.Equal("X1 X2 X3 X4", Sorted("", Filter("filter_mode", "ALL", "filter_agcode", " -- Please Select -- ")));
            Assert.Equal("X1 X3", Sorted("", Filter("filter_agcode", "A1")));
            // HL orders by premium from high to low (5000, 2000, 1000, 300) and LH reverses that.
            // FUP orders by next premium from soonest: 5, 10, 20 and 40 days ahead.
            Assert.Equal("X2 X4 X1 X3", Nos("", Filter("filter_sort", "HL")));
            Assert.Equal("X3 X1 X4 X2", Nos("", Filter("filter_sort", "LH")));
            Assert.Equal("X4 X1 X3 X2", Nos("", Filter("filter_sort", "FUP")));
        }

        [Fact]
        public void Details_of_clients_policies_families_agent_and_plans()
        {
            Open();
            Insert("family", "familycode, headname, mobileno, pin, pincode, religion", "F2", "Ravi", "9000000002", "P2", "682002", "Hindu");
            Insert("family", "familycode, headname", "F1", "Asha");
            Insert("client", "familycode, perscode, name, city, dob_a", "F2", "1", "Ravi", "Kochi", "1975-02-03");
            Insert("plans", "plan_no, plan_name, plan_type", "814", "Endowment", "E");
            Insert("plans", "plan_no, plan_name, plan_type", "914", "Anmol", "M");
            Insert("agent", "name, mobile, website", "Meera", "9000000009", "agent.example");
            Insert("policies", "policy_no, familycode, perscode, plan, premium, agcode", "X1", "F2", "1", "814", "1000", "A2");
            Insert("policies", "policy_no, familycode, perscode, plan, agcode", "X2", "F2", "1", "914", "A1");

            Bundle client = logic.db.getClient("1");
            // getClient joins the client's row with its family's row, so headname and religion
            // come from the family.
            Assert.Equal("Ravi Ravi Kochi 1975-02-03 Hindu", string.Join(" ", new[] { "name", "headname", "city", "dob_a", "religion" }.Select(client.GetString)));
            Bundle policy = logic.db.getClientPolicy("X1");
            Assert.Equal(1, policy.GetInt("clientid"));
            Assert.Equal("Endowment", policy.GetString("plan_name"));
            Assert.Equal(1000, policy.GetDouble("premium"));
            // An unknown policy gives a bundle without policy_no rather than null.
            Assert.Null(logic.db.getClientPolicy("X9").GetString("policy_no"));

            Assert.Equal("F2 P2 682002", string.Join(" ", new[] { "familycode", "pin", "pincode" }.Select(logic.db.getFamily().GetString)));
            // F2 was inserted first, yet the family list comes back with F1 before F2. Agent codes
            // come distinct and sorted after the placeholder.
            Assert.Equal("F1 F2", string.Join(" ", logic.db.getFamilyList().Select(f => f.familycode)));
            Assert.Equal(new[] { " -- Please Select -- ", "F1 - Asha", "F2 - Ravi" }, logic.db.getAllFamily());
            Assert.Equal(new[] { " -- Please Select -- ", "A1", "A2" }, logic.db.getAgcodes());
            Assert.Equal("Meera agent.example", logic.db.getAgent().GetString("name") + " " + logic.db.getAgent().GetString("website"));

            logic.db.getPlans();
            Assert.Equal(new[] { "914", "814" }, logic.plan_number);
            Assert.Equal(new[] { "914 - Anmol", "814 - Endowment" }, logic.plan_name);
        }

        [Fact]
        public void Service_tax_takes_the_first_year_rate_for_twelve_months_unless_issued_before_april_2012()
        {
            Open();
            Insert("plans", "plan_no, plan_name, stax", "814", "Endowment", "4.5/2.25");
            Insert("plans", "plan_no, plan_name", "815", "No tax");

            // The due day 2016-06-14 is within twelve months of issue, so 2000 × 1.045 = 2090. On
            // 2016-06-15 the twelve months are reached, so 2000 × 1.0225 = 2045. A policy issued
            // 2012-03-31 takes 2045 even in its first year, and a plan without stax leaves 2000.
            Assert.Equal("2090", logic.db.getServiceTax("2000", "2015-06-15", "2016-06-14", "814"));
            Assert.Equal("2045", logic.db.getServiceTax("2000", "2015-06-15", "2016-06-15", "814"));
            Assert.Equal("2045", logic.db.getServiceTax("2000", "2012-03-31", "2012-06-30", "814"));
            Assert.Equal("2000", logic.db.getServiceTax("2000", "2015-06-15", "2015-09-15", "815"));

            Insert("policies", "policy_no, familycode, perscode, plan, premium, tpremium, issue_date, next_premium", "X1", "F1", "1", "814", "2000", "0", "2015-06-15", "2015-09-15");
            Insert("client", "familycode, perscode, name", "F1", "1", "Asha");
            // UpdateServiceTax writes the taxed premium into tpremium, so X1 gets 2090.
            logic.db.UpdateServiceTax();
            Assert.Equal(2090, logic.db.getClientPolicy("X1").GetDouble("tpremium"));

            Insert("client", "familycode, perscode, name", "P2", "1", "Ravi");
            Insert("policies", "policy_no, familycode, perscode, plan, premium, tpremium, issue_date, next_premium", "X2", "P2", "1", "814", "2000", "0", "2015-06-15", "2015-09-15");
            Insert("policies", "policy_no, familycode, perscode, plan, premium, tpremium, issue_date, next_premium", "X3", "F1", "1", "814", "2000", "0", "2015-06-15", "2015-09-15");
            // With true, X2 of family P2 gets 2090 while X3 of family F1 keeps 0.
            logic.db.UpdateServiceTax(true);
            Assert.Equal(2090, logic.db.getClientPolicy("X2").GetDouble("tpremium"));
            Assert.Equal(0, logic.db.getClientPolicy("X3").GetDouble("tpremium"));
        }

        [Fact]
        public void Data_file_version_is_kept_in_the_file()
        {
            Open();
            logic.db.setDBVersion(7);
            Assert.Equal(7, logic.db.getDBVersion());
        }
    }
}
