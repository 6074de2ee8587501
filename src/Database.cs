/*
 * Wraps one SQLite database file for an insurance client book and turns its family, client,
 * policy, plan, agent and agency tables into lists, Bundles and filter choices. OpenDatabase must
 * run before any query method, because each one reads the shared sqldb connection. Each reader
 * keeps the last SQL text in sqldb_query and catches its own exceptions. On error it stores the
 * message in sqldb_message and returns whatever it has built so far, often an empty list or
 * Bundle. getClientPolicyList turns a request name and a Bundle of filters into one SQL query with
 * positional arguments, then adds late-fee figures from Utility.NEWLATEFEE row by row.
 * UpdateServiceTax and getServiceTax rewrite each policy's tpremium from its premium and the
 * plan's rate pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;

using Itenso.TimePeriod;

using Android.App;
using Android.Util;
using Android.OS;
using Android.Views;
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Android.Graphics;
using Android.Provider;
using Android.Runtime;

namespace dalririo
{
	/// <summary>
	/// Keeps one open connection plus the text of the last query and the last error, so callers
	/// check Message or DatabaseAvailable after a call instead of catching exceptions.
	/// </summary>
	public class Database
	{
		/// <summary>
		/// Null until OpenDatabase succeeds; the query methods use it directly, so a failed open
		/// surfaces later as an exception caught in each method.
		/// </summary>
		public SQLiteDatabase sqldb;
        /// <summary>
        /// Overwritten by each query method before it runs, so after a call it holds the SQL text
        /// that method built.
        /// </summary>
        public string sqldb_query;
        /// <summary>
        /// Holds the message of the most recent caught exception; nothing clears it on success, so
        /// an old message can outlive a later good call.
        /// </summary>
        public string sqldb_message;
        /// <summary>
        /// Backing field for DatabaseAvailable.
        /// </summary>
        public bool sqldb_available = false;
        /// <summary>
        /// Taken from logic.dbName when the object is built, so a later change to logic.dbName does
        /// not affect an existing instance.
        /// </summary>
        public string sqldb_name = logic.dbName;

		/// <summary>
		/// Builds an unopened instance; OpenDatabase must be called before any query method.
		/// </summary>
		public Database ()
		{
            sqldb_message = "";
            sqldb_available = false;
        }

		/// <summary>
		/// Builds the instance and opens the database at once; failures end up in Message rather
		/// than escaping the constructor.
		/// </summary>
		public Database(Context c)
		{
            try
            {
                sqldb_message = "";
                sqldb_available = false;
                OpenDatabase(c);
            }
            catch (SQLiteException sqlite_run_ex)
            {
                sqldb_message = sqlite_run_ex.Message;
            }
		}

        //define "database available property"
        public Boolean DatabaseAvailable
        {
            get
            {
                return this.sqldb_available;
            }
            set
            {
                this.sqldb_available = value;
            }
        }

        //define "message property"
        public String Message
        {
            get
            {
                return this.sqldb_message;
            }
            set
            {
                this.sqldb_message = value;
            }
        }

        /// <summary>
        /// Opens the file named sqldb_name under logic.path for reading and writing, and records in
        /// DatabaseAvailable whether that file exists.
        /// </summary>
        public void OpenDatabase (Context c)
		{
			string db_filepath = Path.Combine (logic.path, sqldb_name);
			try
			{
                // The flag is set from the file check before the open is tried, so it can be true
                // even when the open below then fails.
                DatabaseAvailable = System.IO.File.Exists(db_filepath);
				// With OpenReadwrite alone and no Create flag, a missing file makes the open
				// throw, and the catch below records the message.
				sqldb = SQLiteDatabase.OpenDatabase(db_filepath, null, DatabaseOpenFlags.OpenReadwrite);
			}
            catch (Exception sqlite_run_ex)
            {
                sqldb_message = sqlite_run_ex.Message;
            }
		}

        /// <summary>
        /// Checks both null and IsOpen, so it can be called before any open or more than once
        /// without error.
        /// </summary>
        public void CloseDatabase()
        {
            if (sqldb != null)
                if (sqldb.IsOpen == true)
                    sqldb.Close();
        }

        public void setDBVersion(Int32 version)
        {
            try
            {
                sqldb.ExecSQL("PRAGMA user_version = " + version.ToString ());
            }
            catch (Exception sqlite_run_ex)
            {
                sqldb_message = sqlite_run_ex.Message;
            }
        }

        /// <summary>
        /// Returns SQLite's user_version, or 0 when the read fails.
        /// </summary>
        public Int32 getDBVersion()
        {
            Int32 db_version = 0;
            try
            {
                // Reads through the shared logic.db instance rather than this object's own
                // connection, so the result comes from whichever instance logic.db holds.
                var sqlupg = logic.db.sqldb.RawQuery("PRAGMA user_version", null);
                sqlupg.MoveToFirst();
                db_version = sqlupg.GetInt(sqlupg.GetColumnIndex("user_version"));
                sqlupg.Close();
            }
            catch (Exception sqlite_run_ex)
            {
                sqldb_message = sqlite_run_ex.Message;
            }
            
            // Stays 0 if the query or column read throws, so a caller cannot tell a version of 0
            // apart from a failed read.
            return db_version;
        }

        /// <summary>
        /// Returns one familyList per row of the family table, ordered by familycode; on error it
        /// returns the rows read before the failure.
        /// </summary>
        public List<familyList> getFamilyList()
        {
            List<familyList> _list = new List<familyList>();
            
            try
            {
                sqldb_query = "SELECT * " +
                                " FROM family" +
                                " ORDER BY familycode";

                var res_family = sqldb.RawQuery(sqldb_query, null);
                // On an empty cursor MoveToFirst leaves it after the last row, so the loop below
                // is skipped and an empty list is returned.
                res_family.MoveToFirst();

                // Each pass maps one row by column name and then advances, and the loop stops once
                // the cursor moves past the last row.
                while (!res_family.IsAfterLast)
                {
                    _list.Add(new familyList()
                    {
                        familyid = res_family.GetInt(res_family.GetColumnIndex("_id")),
                        familycode = res_family.GetString(res_family.GetColumnIndex("familycode")),
                        address = res_family.GetString(res_family.GetColumnIndex("address")),
                        email = res_family.GetString(res_family.GetColumnIndex("email")),
                        mobileno = res_family.GetString(res_family.GetColumnIndex("mobileno")),
                        headname = res_family.GetString(res_family.GetColumnIndex("headname")),
                        pincode = res_family.GetString(res_family.GetColumnIndex("pincode")),
                        religion = res_family.GetString(res_family.GetColumnIndex("religion")),
                        designation = res_family.GetString(res_family.GetColumnIndex("designation"))
                    });

                    res_family.MoveToNext();
                }
                res_family.Close();
            }
            catch (Exception sqlite_run_ex)
            {
                sqldb_message = sqlite_run_ex.Message;
            }

            return _list;
        }

        /// <summary>
        /// Lists clients with their comma-joined policy numbers. request picks the date filter:
        /// "Birthday List" or "Anniversary List" always filter on month and day, while "Client
        /// List" adds those filters only when the Bundle flags them. Any other request lists every
        /// client. filter is read on every path, so a null filter throws inside the try and returns
        /// an empty list with the error in Message.
        /// </summary>
        public List<clientList> getClientList(string request, Bundle filter = null)
        {
            List<clientList> _list = new List<clientList>();
            
            try
            {
                // WHERE clause text; it stays empty for a plain client list with no flags set.
                var i_filter = "";
                DateTime bday_to_dt, bday_from_dt, anni_from_dt, anni_to_dt;
                // Default window is the current calendar month: the first day, and one month later
                // minus one day as the last day.
                DateTime first_day_of_this_month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                // For example, with today in February of a leap year, this gives the 29th;
                // AddMonths and AddDays handle month lengths.
                DateTime last_day_of_this_month = first_day_of_this_month.AddMonths(1).AddDays(-1);

                //default set birthday/anniv date range to current month
                bday_to_dt = last_day_of_this_month;
                bday_from_dt = first_day_of_this_month;
                anni_to_dt = last_day_of_this_month;
                anni_from_dt = first_day_of_this_month;

                //birthday filter is selected
                if (filter.GetString("filter_bd") == "Y")
                {
                    // The filter strings must be exactly yyyy-MM-dd; any other form makes
                    // ParseExact throw and the whole list comes back empty.
                    string bd_to = filter.GetString("filter_bd_to");
                    bday_from_dt = DateTime.ParseExact(filter.GetString("filter_bd_from"), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    bday_to_dt = DateTime.ParseExact(bd_to, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }

                //anniversary filter is selected
                if (filter.GetString("filter_ann") == "Y")
                {
                    string anni_to = filter.GetString("filter_ann_to");
                    anni_from_dt = DateTime.ParseExact(filter.GetString("filter_ann_from"), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    anni_to_dt = DateTime.ParseExact(anni_to, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }

                //birthday / anniversary list request
                if (request == "Birthday List")
                {
                    // Compares only month and day, so the year of birth is ignored; with bounds
                    // 03-01 and 03-31, anyone born in any March matches. Dates SQLite's strftime
                    // cannot parse give NULL and drop out.
                    i_filter = " WHERE ((strftime('%m-%d', c.dob_a) BETWEEN '" + bday_from_dt.ToString("MM-dd") + "' AND '" + bday_to_dt.ToString("MM-dd") + "')) ";
                }

                // Same month-day test as the birthday list, but on the marriage date column.
                if (request == "Anniversary List")
                {
                    i_filter = " WHERE ((strftime('%m-%d', c.mar_date) BETWEEN '" + anni_from_dt.ToString("MM-dd") + "' AND '" + anni_to_dt.ToString("MM-dd") + "')) ";
                }

                // For the general list, each selected filter is added with a leading AND, and then
                // the leading AND is turned into WHERE.
                if (request == "Client List")
                {
                    // For the plain client list, the birthday window applies only when the flag is
                    // set; otherwise it stays unused.
                    if (filter.GetString("filter_bd") == "Y")
                    {
                        i_filter += " AND ((strftime('%m-%d', c.dob_a) BETWEEN '" + bday_from_dt.ToString("MM-dd") + "' AND '" + bday_to_dt.ToString("MM-dd") + "')) ";
                    }

                    if (filter.GetString("filter_ann") == "Y")
                    {
                        i_filter += " AND ((strftime('%m-%d', c.mar_date) BETWEEN '" + anni_from_dt.ToString("MM-dd") + "' AND '" + anni_to_dt.ToString("MM-dd") + "')) ";
                    }

                    // With no filters selected, i_filter stays empty and every client is returned.
                    if (!string.IsNullOrEmpty(i_filter))
                    {
                        // TrimStart removes any leading spaces and letters A, N or D, not the
                        // exact word; it works here because each clause starts with " AND ((".
                        i_filter = " WHERE " + i_filter.TrimStart(" AND ".ToCharArray());
                    }
                }

                // LEFT JOINs keep clients who have no policy or no family row; GROUP BY on
                // familycode and perscode gives one row per client, and GROUP_CONCAT joins that
                // client's distinct policy numbers with commas, which is NULL when there are none.
                sqldb_query = "SELECT c._id, c.name, c.mobileno, c.sex, c.familycode, c.perscode, c.dob_a, c.mar_date, c.designation, c.occupation, c.height, c.weight, f.religion," +
                               " GROUP_CONCAT(DISTINCT p.policy_no) AS policy" +
                               " FROM client c LEFT JOIN policies p ON (c.familycode = p.familycode AND c.perscode = p.perscode)" +
                               " LEFT JOIN family f ON (c.familycode = f.familycode) " + i_filter +
                               " GROUP BY c.familycode, c.perscode ORDER BY c.name";

                // The date bounds are already formatted into the SQL text, so no arguments are
                // passed.
                var res_clientpolicy = sqldb.RawQuery(sqldb_query, null);
                res_clientpolicy.MoveToFirst();
                
                while (!res_clientpolicy.IsAfterLast)
                {
                    _list.Add(new clientList()
                    {
                        clientid = res_clientpolicy.GetInt(res_clientpolicy.GetColumnIndex("_id")),
                        Name = res_clientpolicy.GetString(res_clientpolicy.GetColumnIndex("name")),
                        familycode = res_clientpolicy.GetString(res_clientpolicy.GetColumnIndex("familycode")),
                        perscode = res_clientpolicy.GetString(res_clientpolicy.GetColumnIndex("perscode")),
                        mobileno = res_clientpolicy.GetString(res_clientpolicy.GetColumnIndex("mobileno")),
                        sex = res_clientpolicy.GetString(res_clientpolicy.GetColumnIndex("sex")),
                        policy = res_clientpolicy.GetString(res_clientpolicy.GetColumnIndex("policy")),
                        DOB = res_clientpolicy.GetString(res_clientpolicy.GetColumnIndex("dob_a")),
                        DOW = res_clientpolicy.GetString(res_clientpolicy.GetColumnIndex("mar_date")),
                        designation = res_clientpolicy.GetString(res_clientpolicy.GetColumnIndex("designation")),
                        occupation = res_clientpolicy.GetString(res_clientpolicy.GetColumnIndex("occupation")),
                        height = res_clientpolicy.GetString(res_clientpolicy.GetColumnIndex("height")),
                        weight = res_clientpolicy.GetString(res_clientpolicy.GetColumnIndex("weight")),
                        religion = res_clientpolicy.GetString(res_clientpolicy.GetColumnIndex("religion"))
                    });

                    res_clientpolicy.MoveToNext();
                }
                res_clientpolicy.Close();
            }
            catch (Exception sqlite_run_ex)
            {
                sqldb_message = sqlite_run_ex.Message;
            }

            return _list;
        }

        /// <summary>
        /// Builds and runs a policy query from a named report in request, an optional client or
        /// family id in clientid, and the filter Bundle. Each request adds AND clauses to i_filter
        /// and pushes one entry into i_args for each ? in that clause, in the same order. filter is
        /// read before the try, so it must not be null. c is not read.
        /// </summary>
        public List<PolicyList> getClientPolicyList(Context c, string request, string clientid = "", Bundle filter = null)
        {
			List<PolicyList> _list = new List<PolicyList>();
			// Positional arguments; their order must match the ? marks in the final SQL, and any
			// new clause must add its values in step with its placeholders.
			List<string> i_args = new List<string>();

			string i_filter = "";
            string i_join = "";
            string i_field = "";
            string i_orderby = String.Empty;

            string pol_to = String.Empty, pol_from = String.Empty;
            // Today as yyyy-MM-dd, used by the lapsation reports; SQLite's julianday parses this
            // form.
            string stoday_date = DateTime.Today.ToString("yyyy-MM-dd");
            DateTime first_day_of_this_month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

            // With the range flag set, the caller's from and to strings are used as given;
            // otherwise the range is the current calendar month as yyyy-MM-dd text.
            if (filter.GetString("filter_range") == "Y")
            {
                pol_to = filter.GetString("filter_to");
                pol_from = filter.GetString("filter_from");
            }
            else
            {
                DateTime last_day_of_this_month = first_day_of_this_month.AddMonths(1).AddDays(-1);
                pol_to = last_day_of_this_month.ToString("yyyy-MM-dd");
                pol_from = first_day_of_this_month.ToString("yyyy-MM-dd");
            }

            try
            {
				// The request checks are separate ifs and not else-ifs; only one request name can
				// match, but the generic filters further down apply on top of any request.
				if (request == "Premium Due List")
				{
                    // Keeps policies whose next premium date is set, lies before the premium end
                    // date, and falls inside the chosen range; modes 'S' and 'P' are left out.
                    i_filter += " AND p.payment_mode != 'S' AND p.payment_mode != 'P' AND p.next_premium is not null AND p.next_premium < p.pr_end_date AND (p.next_premium BETWEEN ? AND ?) ";
                    i_args.Add(pol_from ?? "");
                    i_args.Add(pol_to ?? "");
                    i_orderby = "p.next_premium ASC";
				}

                // Compares days between pol_from and the next premium date: at least 60 days with
                // the lapsed flag, else 30 to 1800 days. Only one argument is added, since each
                // form has a single ?.
                if (request == "Multiple Due List")
                {
                    if (filter.GetString("filter_lapsed") == "Y")
                    {
                        i_filter += " AND (p.payment_mode != NULL OR p.payment_mode != '') AND p.payment_mode != 'S' AND (julianday(?) - julianday(next_premium)) >= 60 ";
                    }
                    else
                    {
		                i_filter += " AND (p.payment_mode != NULL OR p.payment_mode != '') AND p.payment_mode != 'S' AND (julianday(?) - julianday(next_premium)) BETWEEN 30 AND 1800 ";
                    }
                    // pol_from here is either the caller's filter_from or the first day of the
                    // current month, so the day counts are measured from that date and not from
                    // today.
                    i_args.Add(pol_from ?? "");
                }

                // Measures from today, with the date written into the SQL text instead of passed
                // as an argument: 0 to 180 days past the next premium date, newest first.
                if (request == "Outstanding List")
                {
                    DateTime dt = DateTime.Now.Date;
                    pol_from = dt.ToString("yyyy-MM-dd");
                    i_filter += " AND p.payment_mode != 'S' AND p.payment_mode != 'P' AND p.next_premium is not null AND p.next_premium < p.pr_end_date AND ((julianday('" + pol_from + "') - julianday(p.next_premium)) BETWEEN 0 AND 180)";
                    i_orderby = "p.next_premium DESC";
                }
                
                // Same conditions as the outstanding list but 180 days or more past the next
                // premium date.
                if (request == "Lapsed List")
                {
                    DateTime dt = DateTime.Now.Date;
                    pol_from = dt.ToString("yyyy-MM-dd");
                    i_filter += " AND p.payment_mode != 'S' AND p.payment_mode != 'P' AND p.next_premium is not null AND p.next_premium < p.pr_end_date AND ((julianday('" + pol_from + "') - julianday(p.next_premium)) >= 180)";
                    i_orderby = "p.next_premium DESC";
                }
                
                // Adds due dates and amounts from the sb table for the range returned by
                // logic.GetCurrentFinancialYear, which is split on '~' into from and to bounds;
                // this overrides any filter range.
                if (request == "Money Back Details")
                {
                    string[] ncd = logic.GetCurrentFinancialYear().Split('~');
                    pol_from = ncd[0];
                    pol_to = ncd[1];

                    i_field = ", s.sb_duedate, s.sb_amount ";
                    i_join = " LEFT JOIN sb s ON (p.policy_no = s.policy_no) ";
                    i_filter += " AND s.sb_duedate >= ? AND s.sb_duedate <= ? ";
                    i_args.Add(pol_from ?? "");
                    i_args.Add(pol_to ?? "");
                }

                // Policies whose maturity date falls in the range from
                // logic.GetCurrentFinancialYear.
                if (request == "Maturity List")
                {
                    string[] ncd = logic.GetCurrentFinancialYear().Split('~');
                    pol_from = ncd[0];
                    pol_to = ncd[1];

                    i_filter += " AND (p.mat_date >= ? AND p.mat_date <= ?) ";
                    i_args.Add(pol_from ?? "");
                    i_args.Add(pol_to ?? "");
                    i_orderby = "p.next_premium ASC";
                }

                // Policies with a next premium date before the premium end date and at most 180
                // days behind today; unlike the lapse reports, no payment mode is left out.
                if (request == "Inforce List")
                {
                    DateTime dt = DateTime.Now.Date;
                    pol_from = dt.ToString("yyyy-MM-dd");
                    i_filter += " AND p.next_premium is not null AND p.next_premium < p.pr_end_date AND ((julianday('" + pol_from + "') - julianday(p.next_premium)) <= 180)";
                    i_orderby = "p.next_premium DESC";
                }

                //unpaid for more than 5 yr (1825 days) after less than 3 yr (1095 days) of payments (REDUCED PAIDUP POLICY)
                if (request == "Reduced Paidup")
                {
			        // Both ? marks take pol_from: first for the gap to the next premium date, and
			        // again as the lower bound on the maturity date.
			        i_filter += " AND p.payment_mode != 'S' AND p.payment_mode != 'P' AND p.next_premium is not null AND ((julianday(?) - julianday(p.next_premium)) > 1825) AND ((julianday(p.next_premium) - julianday(p.issue_date)) < 1095) AND p.mat_date > ?";
                    i_args.Add(pol_from ?? "");
                    i_args.Add(pol_from ?? "");
                }

                //unpaid for more than 5 yr (1825 days) after at least 3 yr (1095 days) of payments (PAIDUP POLICY)
                if (request == "Paidup Policies")
                {
			        // Same as the reduced paid-up query except the paid span from issue date to
			        // next premium is 1095 days or more.
			        i_filter += " AND p.payment_mode != 'S' AND p.payment_mode != 'P' AND p.next_premium is not null AND ((julianday(?) - julianday(p.next_premium)) > 1825) AND ((julianday(p.next_premium) - julianday(p.issue_date)) >= 1095) AND p.mat_date > ?";
                    i_args.Add(pol_from ?? "");
                    i_args.Add(pol_from ?? "");
                }

                // The financial-year default for the NB statement applies only when no explicit
                // issue-date filter is set; with filter_doc set, the block further down supplies
                // the range instead.
                if (filter.GetString("filter_doc") != "Y")
				{
		            if (request == "NB Statement")
				    {
                        //the current month and financial year date
                        DateTime curr_fin_yr_from_dt, curr_fin_yr_to_dt;

                        //current fin year date range
                        if (first_day_of_this_month.Month >= 4)
                        {
                            // From April onward the year starts on April 1 of this year and ends
                            // on March 31 of next year; for example, in July the range runs from
                            // this April to next March.
                            pol_from = first_day_of_this_month.ToString("yyyy") + "-04-01";
                            curr_fin_yr_to_dt = first_day_of_this_month.AddYears(1);
                            pol_to = curr_fin_yr_to_dt.ToString("yyyy") + "-03-31";
                        }
                        else
                        {
                            // In January to March the year started last April, so the range runs
                            // from April 1 of last year to March 31 of this year.
                            curr_fin_yr_from_dt = first_day_of_this_month.AddYears(-1);
                            pol_from = curr_fin_yr_from_dt.ToString("yyyy") + "-04-01";
                            pol_to = first_day_of_this_month.ToString("yyyy") + "-03-31";
                        }

                        i_filter += " AND (p.issue_date BETWEEN '" + pol_from + "' AND '" + pol_to + "')";
                        i_orderby = "p.issue_date DESC";
                    }
				}

                // Policies issued on or after a fixed date whose next premium date is 700 to 730
                // days behind pol_from.
                if (request == "Lapsed Policies (2 Yr)")
                {
                    i_filter += " AND p.payment_mode != 'S' AND p.payment_mode != 'P' AND p.next_premium < p.pr_end_date AND p.issue_date  >= '2014-01-01' AND ((julianday(?) - julianday(p.next_premium)) BETWEEN 700 AND 730)";
                    i_args.Add(pol_from ?? "");
                }

                if (request == "Lapsed Policies (5 Yr)")
                {
                    i_filter += " AND p.payment_mode != 'S' AND p.payment_mode != 'P' AND p.next_premium < p.pr_end_date AND ((julianday(?) - julianday(p.next_premium)) BETWEEN 1800 AND 1830)";
                    i_args.Add(pol_from ?? "");
                }

                if (request == "Current Month Lapsed")
                {
                    i_filter += " AND p.payment_mode != 'S' AND p.payment_mode != 'P' AND p.next_premium < p.pr_end_date AND ((julianday(?) - julianday(p.next_premium)) BETWEEN 151 AND 180)";
                    i_args.Add(pol_from ?? "");
                }

                // Issue dates from April 1 of last year to March 31 of this year, whatever the
                // current month, with premiums at least 180 days behind today.
                if (request == "First Year Lapsation")
                {
                    DateTime curr_fin_yr_from_dt = first_day_of_this_month.AddYears(-1);
                    pol_from = curr_fin_yr_from_dt.ToString("yyyy") + "-04-01";
                    pol_to = first_day_of_this_month.ToString("yyyy") + "-03-31";

                    i_filter += " AND p.payment_mode != 'S' AND p.payment_mode != 'P' AND p.next_premium is not null AND p.next_premium < p.pr_end_date AND ((julianday('" + stoday_date + "') - julianday(p.next_premium)) >= 180) AND (p.issue_date BETWEEN '" + pol_from + "' AND '" + pol_to + "') ";
                }

                if (request == "Second Year Lapsation")
                {
                    // Shifts the issue-date window one year further back than the first-year
                    // report.
                    DateTime last_yr_from_dt = first_day_of_this_month.AddYears(-2);
                    DateTime last_yr_to_dt = first_day_of_this_month.AddYears(-1);
                    pol_from = last_yr_from_dt.ToString("yyyy") + "-04-01";
                    pol_to = last_yr_to_dt.ToString("yyyy") + "-03-31";

                    i_filter += " AND p.payment_mode != 'S' AND p.payment_mode != 'P' AND p.next_premium is not null AND p.next_premium < p.pr_end_date AND ((julianday('" + stoday_date + "') - julianday(p.next_premium)) >= 180) AND (p.issue_date BETWEEN '" + pol_from + "' AND '" + pol_to + "') ";
                }

                // Adds loan columns from the loan table and filters the policy loan date by
                // pol_from and pol_to, from the caller's range or the current month.
                if (request == "Loan Interest Due")
                {
                    i_field = ", p.loan, p.loan_dt, l.loaninterest ";
                    i_join = " LEFT JOIN loan l ON (p.policy_no = l.policy_no) ";
                    i_filter += " AND p.loan_dt >= ? AND p.loan_dt <= ? ";
                    i_args.Add(pol_from ?? "");
                    i_args.Add(pol_to ?? "");
                }

                // The generic range filters below each add a pair of arguments; a missing bound
                // becomes an empty string, and SQLite compares that as text.
                if (filter.GetString("filter_fup") == "Y")
				{
                    i_filter += " AND (p.next_premium >= ? AND p.next_premium <= ?) ";
                    i_args.Add(filter.GetString("filter_fup_from") ?? "");
                    i_args.Add(filter.GetString("filter_fup_to") ?? "");
					i_orderby = "p.issue_date ASC";
				}

				// Explicit issue-date range; when set, it replaces the NB statement default above.
				if (filter.GetString("filter_doc") == "Y")
				{
                    i_filter += " AND (p.issue_date >= ? AND p.issue_date <= ?) ";
                    i_args.Add(filter.GetString("filter_doc_from") ?? "");
                    i_args.Add(filter.GetString("filter_doc_to") ?? "");
				}

				if (filter.GetString("filter_mat") == "Y")
				{
                    i_filter += " AND (p.mat_date >= ? AND p.mat_date <= ?) ";
                    i_args.Add(filter.GetString("filter_mat_from") ?? "");
                    i_args.Add(filter.GetString("filter_mat_to") ?? "");
				}

				if (filter.GetString("filter_sas") == "Y")
				{
                    i_filter += " AND (p.sum_assured >= ? AND p.sum_assured <= ?) ";
                    i_args.Add(filter.GetString("filter_sas_from") ?? "");
                    i_args.Add(filter.GetString("filter_sas_to") ?? "");
				}

				if (filter.GetString("filter_prm") == "Y")
				{
                    i_filter += " AND (p.premium >= ? AND p.premium <= ?) ";
                    i_args.Add(filter.GetString("filter_prm_from") ?? "");
                    i_args.Add(filter.GetString("filter_prm_to") ?? "");
				}

				// A mode of "ALL" or an empty value means no payment mode filter.
				if (!String.IsNullOrEmpty (filter.GetString("filter_mode")) && filter.GetString("filter_mode") != "ALL")
				{
                    i_filter += " AND p.payment_mode = ? ";
                    i_args.Add(filter.GetString("filter_mode"));
			    }
			
				// Skips the agency code while it still holds the " -- Please Select -- " entry
				// that getAgcodes puts first.
				if (!String.IsNullOrEmpty (filter.GetString("filter_agcode")) && filter.GetString("filter_agcode").IndexOf("Select") == -1)
				{
                    i_filter += " AND p.agcode = ?";
                    i_args.Add(filter.GetString("filter_agcode"));
				}
				
				// Premium high-to-low, low-to-high or next premium order replaces any order set by
				// the request; "N" or any other value keeps it.
				if (filter.GetString("filter_sort") != "N")
				{
                    if (filter.GetString("filter_sort") == "HL")
					{
						i_orderby = "p.premium DESC";
					}
						
					if (filter.GetString("filter_sort") == "LH")
					{
						i_orderby = "p.premium ASC";
					}

                    if (filter.GetString("filter_sort") == "FUP")
                    {
                        i_orderby = "p.next_premium ASC";
                    }
                }

                // With a client id, the query starts from the client table and WHERE already holds
                // the id test, so i_filter's leading AND joins on directly. This path always
                // orders by policy_no and ignores i_orderby.
                if (!string.IsNullOrEmpty(clientid))
                {
                    if (logic.isFamily == true)
                    {
                        // When logic.isFamily is true the id is a family _id, and the query
                        // returns the policies of every client in that family.
                        sqldb_query = "SELECT DISTINCT (p.policy_no), c._id, c.name, c.mobileno, c.email, c.sex, c.familycode, c.perscode, p.tpremium, p.plan, p.payment_mode, p.issue_date, p.mat_date, p.premium, p.sum_assured, p.next_premium, p.ppt, p.term, p.nominee, p.relation, p.agcode, l.plan_name " + i_field +
                                     " FROM client c " +
                                     " LEFT JOIN family f ON (c.familycode = f.familycode)" +
                                     " LEFT JOIN policies p ON (c.familycode = p.familycode AND c.perscode = p.perscode)" +
                                     " LEFT JOIN plans l ON (p.plan = l.plan_no) " + i_join +
                                     " WHERE f._id = ? " + i_filter +
                                     " GROUP BY p.policy_no ORDER BY p.policy_no";
                    }
                    else
                    {
						// Otherwise the id is a single client's _id.
						sqldb_query = "SELECT DISTINCT (p.policy_no), c._id, c.name, c.mobileno, c.email, c.sex, c.familycode, c.perscode, p.tpremium, p.plan, p.payment_mode, p.issue_date, p.mat_date, p.premium, p.sum_assured, p.next_premium, p.ppt, p.term, p.nominee, p.relation, p.agcode, l.plan_name " + i_field +
                                     " FROM client c " +
                                     " LEFT JOIN policies p ON (c.familycode = p.familycode AND c.perscode = p.perscode)" +
                                     " LEFT JOIN plans l ON (p.plan = l.plan_no) " + i_join +
                                     " WHERE c._id = ? " + i_filter +
                                     " GROUP BY p.policy_no ORDER BY p.policy_no";
					}
                    // Goes first because its ? comes before every placeholder from i_filter in the
                    // SQL text.
                    i_args.Insert(0, clientid);
                }
                else
                {
                    // Without a client id, the leading AND must become WHERE; TrimStart strips
                    // spaces and letters A, N and D, which works because each clause then starts
                    // with "p." or "(".
                    if (!string.IsNullOrEmpty(i_filter))
                    {
                        i_filter = " WHERE " + i_filter.TrimStart(" AND ".ToCharArray());
					}

                    // Starts from policies, so a policy with no matching client still appears,
                    // with null client columns.
                    sqldb_query = "SELECT DISTINCT (p.policy_no), c._id, c.name, c.email, c.mobileno, c.sex, c.familycode, c.perscode, p.tpremium, p.plan, p.payment_mode, p.issue_date, p.mat_date, p.premium, p.sum_assured, p.next_premium, p.ppt, p.term, p.nominee, p.relation, p.agcode, l.plan_name " + i_field +
                                 " FROM policies p" +
                                 " LEFT JOIN client c ON (p.familycode = c.familycode AND p.perscode = c.perscode)" +
                                 " LEFT JOIN plans l ON (p.plan = l.plan_no) " + i_join + " " + i_filter;
                    // Orders by client name unless a request or sort choice set an order.
                    if (string.IsNullOrEmpty(i_orderby))
                    {
                        sqldb_query = sqldb_query + " GROUP BY p.policy_no ORDER BY c.name";
                    }
                    else
                    {
                        sqldb_query = sqldb_query + " GROUP BY p.policy_no ORDER BY " + i_orderby;
                    }
                }

                // Empty when no clauses used ?, and the arguments are bound as text in list order.
                var _res = sqldb.RawQuery(sqldb_query, i_args.ToArray());
				_res.MoveToFirst();

                // Declared outside the loop: for requests that skip the late-fee or money-back
                // steps, they stay 0 or empty; otherwise each row overwrites them.
                double ins_due = 0, tot_due = 0, latefee = 0, sb_amount = 0;
                string valid_upto = string.Empty, sb_duedate = string.Empty;

                while (!_res.IsAfterLast)
                {
					// Only these three reports compute dues, and they do so from today's date
					// rather than the filter range.
					if (request == "Multiple Due List" || request == "Lapsed List" || request == "Outstanding List")
					{
                        string plan = _res.GetString(_res.GetColumnIndex("plan"));
                        string mode = _res.GetString(_res.GetColumnIndex("payment_mode"));
                        pol_to = DateTime.Today.ToString("yyyy-MM-dd");
						// NEWLATEFEE returns a Bundle, and the four keys read below must match the
						// names it writes.
						Bundle latefee_bundle = Utility.NEWLATEFEE(plan, mode, pol_to, _res.GetString(_res.GetColumnIndex("next_premium")), _res.GetDouble(_res.GetColumnIndex("premium")), _res.GetDouble(_res.GetColumnIndex("tpremium")));

                        ins_due = latefee_bundle.GetDouble("InstDue");
						tot_due = latefee_bundle.GetDouble("TotalPremiumDue");
						valid_upto = latefee_bundle.GetString("ValidUpto");
						latefee = latefee_bundle.GetDouble("latefee");
					}

				try
				{
                    // In its own try so a failed read of the money-back columns leaves the
                    // previous values and keeps the row.
                    if (request == "Money Back Details")
                    {
                        sb_amount = _res.GetDouble(_res.GetColumnIndex("sb_amount"));
                        sb_duedate = _res.GetString(_res.GetColumnIndex("sb_duedate"));
                    }
			    }
                catch { }
                
                // Text columns that come back null are shown as "N/A"; numeric reads of null
                // columns come back as 0.
                _list.Add(new PolicyList()
                    {
                        clientid = _res.GetInt(_res.GetColumnIndex("_id")),
                        Name = _res.GetString (_res.GetColumnIndex ("name")) ?? "N/A",
                        familycode = _res.GetString(_res.GetColumnIndex("familycode")),
                        Email = _res.GetString(_res.GetColumnIndex("email")),
                        Mobile = _res.GetString(_res.GetColumnIndex("mobileno")),
                        perscode = _res.GetString(_res.GetColumnIndex("perscode")),
                        policy_no = _res.GetString(_res.GetColumnIndex("policy_no")),
                        premium = _res.GetDouble(_res.GetColumnIndex("premium")),
                        tpremium = _res.GetDouble(_res.GetColumnIndex("tpremium")),
                        sum_assured = _res.GetDouble(_res.GetColumnIndex("sum_assured")),
                        next_premium = _res.GetString (_res.GetColumnIndex ("next_premium")) ?? "N/A",
                        payment_mode = _res.GetString (_res.GetColumnIndex ("payment_mode")) ?? "N/A",
                        issue_date = _res.GetString (_res.GetColumnIndex ("issue_date")) ?? "N/A",
                        mat_date = _res.GetString (_res.GetColumnIndex ("mat_date")) ?? "N/A",
                        InstDue = ins_due,
                        TotalPremiumDue = tot_due,
                        ValidUpto = valid_upto,
                        LateFee = latefee,
                        sb_amount = sb_amount,
                        sb_duedate = sb_duedate,
                        Term = _res.GetDouble(_res.GetColumnIndex("term")),
                        PPT = _res.GetDouble(_res.GetColumnIndex("ppt")),
                        Plan = _res.GetDouble(_res.GetColumnIndex("plan")),
                        nominee = _res.GetString (_res.GetColumnIndex ("nominee")) ?? "N/A",
                        relation = _res.GetString (_res.GetColumnIndex ("relation")) ?? "N/A",
                        agcode = _res.GetString (_res.GetColumnIndex ("agcode")) ?? "N/A"
                    });

                    _res.MoveToNext();
                }
                
                _res.Close();
            }
            catch (Exception sqlite_run_ex)
            {
                sqldb_message = sqlite_run_ex.Message;
            }

            // Runs after the try, so it also filters a partial list left by an error; rows whose
            // installment due came out as exactly 0 are dropped.
            if (request == "Multiple Due List")
			{
                _list = _list.Where(x => x.InstDue != 0.0).ToList();
			}

			return _list;
		}

		/// <summary>
		/// Returns one policy's fields by policy number, joined to its client and plan; the Bundle
		/// is empty when no row matches or on error.
		/// </summary>
		public Bundle getClientPolicy (string policy_no)
		{
			Bundle b_policy = new Bundle ();

            try
            {
                // Aliasing the client id as clientid gives it its own column name in a result that
                // also holds every policy column from p.*.
                sqldb_query = "SELECT c._id AS clientid, c.name, p.*, l.plan_name, l.plan_type " +
                    " FROM client c " +
                    " LEFT JOIN policies p ON (c.familycode = p.familycode AND c.perscode = p.perscode)" +
                    " LEFT JOIN plans l ON (p.plan = l.plan_no) WHERE p.policy_no = ?";

                var _res_policy = sqldb.RawQuery(sqldb_query, new string[] { policy_no ?? "" });
                _res_policy.MoveToFirst();

                // Only the first matching row is copied, so if several clients share a policy
                // number the rest are ignored.
                if (_res_policy.Count > 0)
				{
					_res_policy.MoveToFirst();
					b_policy.PutInt ("clientid", _res_policy.GetInt (_res_policy.GetColumnIndex ("clientid")));
					b_policy.PutString ("name", _res_policy.GetString (_res_policy.GetColumnIndex ("name")));
					b_policy.PutString ("plan_name", _res_policy.GetString (_res_policy.GetColumnIndex ("plan_name")));
            		b_policy.PutString ("plan_type", _res_policy.GetString (_res_policy.GetColumnIndex ("plan_type")));
                	b_policy.PutString ("policy_no", _res_policy.GetString (_res_policy.GetColumnIndex ("policy_no")));
                	b_policy.PutString ("issue_date", _res_policy.GetString (_res_policy.GetColumnIndex ("issue_date")));
                	b_policy.PutString ("comp_date", _res_policy.GetString (_res_policy.GetColumnIndex ("comp_date")));
                    b_policy.PutString("payment_mode", _res_policy.GetString(_res_policy.GetColumnIndex("payment_mode")));
					b_policy.PutDouble ("premium", _res_policy.GetDouble (_res_policy.GetColumnIndex ("premium")));
					b_policy.PutDouble ("tpremium", _res_policy.GetDouble (_res_policy.GetColumnIndex ("tpremium")));
					b_policy.PutDouble ("sum_assured", _res_policy.GetDouble (_res_policy.GetColumnIndex ("sum_assured")));
					b_policy.PutString ("plan", _res_policy.GetString (_res_policy.GetColumnIndex ("plan")));
                    b_policy.PutString("term", _res_policy.GetString(_res_policy.GetColumnIndex("term")));
                    b_policy.PutString("ppt", _res_policy.GetString(_res_policy.GetColumnIndex("ppt")));
                    b_policy.PutString ("next_premium", _res_policy.GetString (_res_policy.GetColumnIndex ("next_premium")));
					b_policy.PutString ("mat_date", _res_policy.GetString (_res_policy.GetColumnIndex ("mat_date")));
					b_policy.PutDouble ("mat_amount", _res_policy.GetDouble (_res_policy.GetColumnIndex ("mat_amount")));
					b_policy.PutString ("pr_end_date", _res_policy.GetString (_res_policy.GetColumnIndex ("pr_end_date")));
					b_policy.PutString ("nominee", _res_policy.GetString (_res_policy.GetColumnIndex ("nominee")));
					b_policy.PutString ("relation", _res_policy.GetString (_res_policy.GetColumnIndex ("relation")));
					b_policy.PutString ("agcode", _res_policy.GetString (_res_policy.GetColumnIndex ("agcode")));
				}

				_res_policy.Close();
            }
            catch (Exception sqlite_run_ex)
            {
                sqldb_message = sqlite_run_ex.Message;
            }

            return b_policy;
		}

		/// <summary>
		/// Refills the shared logic.plan_number and logic.plan_name lists from the plans table,
		/// sorted by plan name, so the same index in each list refers to the same plan.
		/// </summary>
		public void getPlans()
		{
            // Both lists are replaced before the query, so after a failure they hold only the rows
            // read so far.
            logic.plan_name = new List<string>();
            logic.plan_number = new List<string>();

            try
            {
                sqldb_query = "SELECT * FROM plans ORDER BY plan_name";
                var _res_plans = sqldb.RawQuery(sqldb_query, null);
                _res_plans.MoveToFirst();

				while (!_res_plans.IsAfterLast)
				{
                    logic.plan_number.Add(_res_plans.GetString(_res_plans.GetColumnIndex("plan_no")));
                    // Display text is "number - name", for example a plan numbered 10 named Alpha
                    // shows as "10 - Alpha".
                    logic.plan_name.Add(_res_plans.GetString(_res_plans.GetColumnIndex("plan_no")) + " - " + _res_plans.GetString(_res_plans.GetColumnIndex("plan_name")));
					_res_plans.MoveToNext();
				}
				_res_plans.Close();
            }
            catch (Exception sqlite_run_ex)
            {
                sqldb_message = sqlite_run_ex.Message;
            }
		}

        /// <summary>
        /// Returns family choices for a picker: a placeholder first, then "familycode - headname"
        /// for each family with a code.
        /// </summary>
        public List <string> getAllFamily()
        {
            // The placeholder takes index 0, so real families start at index 1.
            List<string> _list = new List<string>(); _list.Add(" -- Please Select -- ");

            try
            {
                sqldb_query = "SELECT * FROM family WHERE familycode IS NOT NULL ORDER BY familycode";

                var _res_family = sqldb.RawQuery(sqldb_query, null);
                _res_family.MoveToFirst();

                while (!_res_family.IsAfterLast)
                {
                    _list.Add(_res_family.GetString(_res_family.GetColumnIndex("familycode")) + " - " + _res_family.GetString(_res_family.GetColumnIndex("headname")));
                    _res_family.MoveToNext();
                }

                _res_family.Close();
            }
            catch (Exception sqlite_run_ex)
            {
                sqldb_message = sqlite_run_ex.Message;
            }

            return _list;
        }

        /// <summary>
        /// Returns the distinct non-null agency codes from policies, sorted, after the same
        /// placeholder entry that the agcode filter in getClientPolicyList looks for.
        /// </summary>
        public List <string> getAgcodes()
        {
            List<string> _list = new List<string>(); _list.Add(" -- Please Select -- ");

            try
            {
                sqldb_query = "SELECT DISTINCT(agcode) FROM policies WHERE agcode IS NOT NULL ORDER BY agcode";

                var _res_agcode = sqldb.RawQuery(sqldb_query, null);
                _res_agcode.MoveToFirst();

                while (!_res_agcode.IsAfterLast)
                {
                    _list.Add(_res_agcode.GetString(_res_agcode.GetColumnIndex("agcode")));
                    _res_agcode.MoveToNext();
                }
                _res_agcode.Close();
            }
            catch (Exception sqlite_run_ex)
            {
                sqldb_message = sqlite_run_ex.Message;
            }

            return _list;
		}


		/// <summary>
		/// Copies the first row of the family table into a Bundle; the Bundle is empty when the
		/// table is empty or a read fails.
		/// </summary>
		public Bundle getFamily()
		{
			Bundle b = new Bundle ();

            try
            {
                sqldb_query = "SELECT * FROM family";
                var _res_family = sqldb.RawQuery(sqldb_query, null);
                _res_family.MoveToFirst();

                // There is no WHERE or ORDER BY, so which row counts as first is left to SQLite.
                if (_res_family.Count > 0)
				{
					b.PutString ("familycode", _res_family.GetString (_res_family.GetColumnIndex ("familycode")));
					b.PutString ("headname", _res_family.GetString (_res_family.GetColumnIndex ("headname")));
					b.PutString ("mobileno", _res_family.GetString (_res_family.GetColumnIndex ("mobileno")));
					// Both pin and pincode are read, so the table must have both columns; if
					// either is missing the read throws and only the fields put before it remain.
					b.PutString ("pin", _res_family.GetString (_res_family.GetColumnIndex ("pin")));
					b.PutString ("email", _res_family.GetString (_res_family.GetColumnIndex ("email")));
					b.PutString ("address", _res_family.GetString (_res_family.GetColumnIndex ("address")));
					b.PutString ("designation", _res_family.GetString (_res_family.GetColumnIndex ("designation")));
					b.PutString ("pincode", _res_family.GetString (_res_family.GetColumnIndex ("pincode")));
					b.PutString ("religion", _res_family.GetString (_res_family.GetColumnIndex ("religion")));
				}
				_res_family.Close();
            }
            catch (Exception sqlite_run_ex)
            {
                sqldb_message = sqlite_run_ex.Message;
            }

            return b;
		}

		/// <summary>
		/// Copies the first agent row into a Bundle; with no rows, it returns an empty Bundle.
		/// </summary>
		public Bundle getAgent()
		{
			Bundle b = new Bundle ();

            try
            {
                sqldb_query = "SELECT * FROM agent";
                var _res_agent = sqldb.RawQuery(sqldb_query, null);

                if (_res_agent.Count > 0)
				{
					_res_agent.MoveToFirst();

					b.PutString ("name", _res_agent.GetString (_res_agent.GetColumnIndex ("name")));
					b.PutString ("mobile", _res_agent.GetString (_res_agent.GetColumnIndex ("mobile")));
					b.PutString ("email", _res_agent.GetString (_res_agent.GetColumnIndex ("email")));
					b.PutString ("address", _res_agent.GetString (_res_agent.GetColumnIndex ("address")));
					b.PutString ("company", _res_agent.GetString (_res_agent.GetColumnIndex ("company")));
					b.PutString ("aboutus", _res_agent.GetString (_res_agent.GetColumnIndex ("aboutus")));
					b.PutString ("photo", _res_agent.GetString (_res_agent.GetColumnIndex ("photo")));
					b.PutString ("slogan", _res_agent.GetString (_res_agent.GetColumnIndex ("slogan")));
					// On Android, GetColumnIndex gives -1 for an absent column and reading -1
					// throws, so this separate try lets the fields above survive a table without
					// website.
					try
					{
						b.PutString("website", _res_agent.GetString(_res_agent.GetColumnIndex ("website")));
					}
					catch { }
				}
				_res_agent.Close();
            }
            catch (Exception sqlite_run_ex)
            {
                sqldb_message = sqlite_run_ex.Message;
            }

            return b;
		}

		/// <summary>
		/// Returns one client by _id with their family's religion and head name; the Bundle is
		/// empty when no row matches.
		/// </summary>
		public Bundle getClient(string clientid)
		{
			Bundle b = new Bundle ();

            try
            {
                // LEFT JOIN keeps the client even when no family row matches, in which case
                // religion and headname come back null.
                sqldb_query = "SELECT c.*, f.religion, f.headname FROM client c LEFT JOIN family f ON (c.familycode = f.familycode) WHERE c._id = ?";

                var _res_client = sqldb.RawQuery(sqldb_query, new string[] { clientid ?? "" });

                if (_res_client.Count > 0)
				{
					_res_client.MoveToFirst();
					// The id is stored as a string here, while getClientPolicy stores clientid as
					// an int.
					b.PutString ("clientid", _res_client.GetString (_res_client.GetColumnIndex ("_id")));
					b.PutString ("name", _res_client.GetString (_res_client.GetColumnIndex ("name")));
					b.PutString ("headname", _res_client.GetString (_res_client.GetColumnIndex ("headname")));
					b.PutString ("familycode", _res_client.GetString (_res_client.GetColumnIndex ("familycode")));
					b.PutString ("perscode", _res_client.GetString (_res_client.GetColumnIndex ("perscode")));
					b.PutString ("mobileno", _res_client.GetString (_res_client.GetColumnIndex ("mobileno")));
					b.PutString ("email", _res_client.GetString (_res_client.GetColumnIndex ("email")));
					b.PutString ("sex", _res_client.GetString (_res_client.GetColumnIndex ("sex")));
					b.PutString ("address", _res_client.GetString (_res_client.GetColumnIndex ("address")));
					b.PutString ("street", _res_client.GetString (_res_client.GetColumnIndex ("street")));
					b.PutString ("city", _res_client.GetString (_res_client.GetColumnIndex ("city")));
					b.PutString ("state", _res_client.GetString (_res_client.GetColumnIndex ("state")));
					b.PutString ("dob_a", _res_client.GetString (_res_client.GetColumnIndex ("dob_a")));
					b.PutString ("dob_r", _res_client.GetString (_res_client.GetColumnIndex ("dob_r")));
					b.PutString ("mar_date", _res_client.GetString (_res_client.GetColumnIndex ("mar_date")));
					b.PutString ("designation", _res_client.GetString (_res_client.GetColumnIndex ("designation")));
					b.PutString ("occupation", _res_client.GetString (_res_client.GetColumnIndex ("occupation")));
					b.PutString ("height", _res_client.GetString (_res_client.GetColumnIndex ("height")));
					b.PutString ("weight", _res_client.GetString (_res_client.GetColumnIndex ("weight")));
					b.PutString ("religion", _res_client.GetString (_res_client.GetColumnIndex ("religion")));
				}
				_res_client.Close();
            }
            catch (Exception sqlite_run_ex)
            {
                sqldb_message = sqlite_run_ex.Message;
            }

            return b;
        }

		/// <summary>
		/// Recomputes tpremium for every policy, or only for those whose familycode starts with P1
		/// to P4 when check is true. Errors are not caught here and reach the caller.
		/// </summary>
		public void UpdateServiceTax (bool check = false)
		{
			string i_filter = "";
			if (check == true)
			{
                // LIKE 'P1%' matches any code that begins with P1, so P10 and P1A also match.
                i_filter = "WHERE (familycode LIKE 'P1%' OR familycode LIKE 'P2%' OR familycode LIKE 'P3%' OR familycode LIKE 'P4%')";
			}

            // The filter is plain text with no user values, so no arguments are needed.
            var _res_policy = sqldb.RawQuery("SELECT * FROM policies " + i_filter, null);
			_res_policy.MoveToFirst();

			if (_res_policy.Count > 0)
			{ 
			while (!_res_policy.IsAfterLast)
			{
                    // Updates run while the select cursor on the same table is still open; each
                    // policy is matched by policy_no, and the new value is whatever getServiceTax
                    // returns, which is the premium unchanged when no rate applies.
                    sqldb.ExecSQL ("UPDATE policies SET " +
                        " tpremium = ?" +
                        " WHERE policy_no = ?",
                        new Java.Lang.Object[] {
                            getServiceTax(
                                _res_policy.GetString(_res_policy.GetColumnIndex("premium")),
                                _res_policy.GetString(_res_policy.GetColumnIndex("issue_date")),
                                _res_policy.GetString(_res_policy.GetColumnIndex("next_premium")),
                                _res_policy.GetString(_res_policy.GetColumnIndex("plan"))) ?? "",
                            _res_policy.GetString(_res_policy.GetColumnIndex("policy_no")) ?? "" });
				
					_res_policy.MoveToNext();
				}
			}
            
            _res_policy.Close();
        }

        /// <summary>
        /// Returns premium plus tax as a string, using the plan's stax value of the form "a/b":
        /// rate a applies in the first 12 months from issue to next premium, rate b after that. The
        /// premium comes back unchanged when any input is empty, the plan is not found or stax is
        /// empty.
        /// </summary>
        public String getServiceTax(String premium, String issue_date, String fup_date, String plan)
		{
			string s_tpremium = premium;

			// Returning the premium as given keeps tpremium equal to premium for rows lacking any
			// of these values.
			if (!String.IsNullOrEmpty(premium) && !String.IsNullOrEmpty(issue_date) && !String.IsNullOrEmpty(fup_date) && !String.IsNullOrEmpty(plan))
			{
                var _res_plans = sqldb.RawQuery("SELECT * FROM plans WHERE plan_no = ?", new string[] { plan });

				_res_plans.MoveToFirst();
				// Only the first plan row with this number is used.
				if (_res_plans.Count > 0)
				{
						string s_stax = _res_plans.GetString(_res_plans.GetColumnIndex ("stax"));
						if (!String.IsNullOrEmpty (s_stax))
						{
							double d_stax = 0.0;
							DateTime issuedate = DateTime.ParseExact (issue_date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
							DateTime fupdate = DateTime.ParseExact(fup_date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
							DateTime last_revise = DateTime.ParseExact("2012-04-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);

							// Needs at least two parts; "4" alone has no second part and indexing
							// it throws, and since nothing here catches, the error goes to the
							// caller.
							string[] stax_splt = s_stax.Split('/');

							double stax1 = Convert.ToDouble(stax_splt[0]);
							double stax2 = Convert.ToDouble(stax_splt[1]);

							// Itenso's DateDiff gives the calendar distance from issue to next
							// premium; Months below is the total whole months between them.
							DateDiff ddff = new DateDiff(issuedate, fupdate);
					
							// Under 12 months uses the first rate, except for policies issued
							// before the fixed revision date, which use the second rate from the
							// start.
							if (ddff.Months < 12)
							{
								d_stax = stax1;
								if (issuedate < last_revise)
								{
									d_stax = stax2;
								}
							}
							else
							{
								d_stax = stax2;
							}

							// For example, a premium of "1000" with stax "4/2" and 5 months
							// elapsed gives 1000 + round(40) = "1040"; at 14 months it gives 1000
							// + 20 = "1020". Math.Round rounds halves to even, so 250 at 5 percent
							// adds 12, not 13.
							s_tpremium = (Convert.ToDouble(premium) + Math.Round(Convert.ToDouble(premium) * (d_stax/100), 0)).ToString();
						}
				}

				_res_plans.Close();
					
			}

			// The result is the double's ToString, so a premium given as "1000.00" with no tax due
			// comes back unchanged, but once taxed it becomes "1040".
			return s_tpremium;
		}

	}
}
