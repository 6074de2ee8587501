/*
 * Shows nineteen report names as a list. On a tap, it runs the chosen report and shows its rows as
 * the lines of one dialog. The tapped position indexes reports, which is the same array handed to
 * the adapter, so the order on screen and the lookup agree. A name from clientReports goes through
 * getClientList and becomes a client line; any other name goes through getClientPolicyList and
 * describe.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace dalririo
{
    /// <summary>
    /// Main screen: the reports that Database knows. A tap runs one on logic.db with no filter and
    /// shows its rows.
    /// </summary>
    [Activity(Label = "Reports")]
    public class Activity1 : ListActivity
    {
        static readonly string[] clientReports = { "Client List", "Birthday List", "Anniversary List" };
        static readonly string[] policyReports = { "Premium Due List", "Multiple Due List", "Outstanding List", "Lapsed List",
            "Money Back Details", "Maturity List", "Inforce List", "Reduced Paidup", "Paidup Policies", "NB Statement",
            "Lapsed Policies (2 Yr)", "Lapsed Policies (5 Yr)", "Current Month Lapsed", "First Year Lapsation",
            "Second Year Lapsation", "Loan Interest Due" };
        /// <summary>
        /// Each of these is also in policyReports, so only rows from these three reports reach the
        /// installment part of describe.
        /// </summary>
        static readonly string[] dueReports = { "Multiple Due List", "Lapsed List", "Outstanding List" };

        /// <summary>
        /// Client names come first, so positions 0 to 2 are client reports and positions 3 to 18
        /// are policy reports.
        /// </summary>
        string[] reports = clientReports.Concat(policyReports).ToArray();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // A problem here is only reported: the list below is still set, so the screen opens
            // either way.
            if (!logic.db.DatabaseAvailable || !string.IsNullOrEmpty(logic.db.Message))
                logic.msg(this, "The data file could not be opened: " + logic.db.Message);

            ListAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, reports);
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            string request = reports[position];
            List<string> rows;
            if (clientReports.Contains(request))
                rows = logic.db.getClientList(request, new Bundle()).Select(c => c.Name + " | " + c.mobileno +
                    " | DOB " + logic.formatDate(c.DOB) + " | DOW " + logic.formatDate(c.DOW) + " | " + c.policy).ToList();
            else
                rows = logic.db.getClientPolicyList(this, request, "", new Bundle()).Select(p => describe(request, p)).ToList();

            // An empty result shows only the message, and no dialog opens.
            if (rows.Count == 0)
            {
                logic.msg(this, "No records found");
                return;
            }

            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
            alert.SetTitle(request);
            alert.SetMessage(string.Join("\n", rows));
            alert.SetPositiveButton("Ok", (sender, args) => { });
            alert.Show();
        }

        static string describe(string request, PolicyList p)
        {
            string row = p.Name + " | " + p.policy_no + " | " + logic.toCurrency(p.premium) + " " + logic.getModeName(p.payment_mode) +
                " | FUP " + logic.formatDate(p.next_premium) + " | DOC " + logic.formatDate(p.issue_date) + " | Maturity " + logic.formatDate(p.mat_date);
            // Money Back Details is not a due report, so a row gets at most one of the two
            // additions.
            if (dueReports.Contains(request))
                row += " | " + p.InstDue + " due, " + logic.toCurrency(p.TotalPremiumDue) + " till " + logic.formatDate(p.ValidUpto);
            if (request == "Money Back Details")
                row += " | SB " + logic.toCurrency(p.sb_amount) + " on " + logic.formatDate(p.sb_duedate);
            return row;
        }
    }
}
