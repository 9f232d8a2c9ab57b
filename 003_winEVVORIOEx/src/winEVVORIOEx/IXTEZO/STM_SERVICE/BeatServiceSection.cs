/*
 * Keeps an in-memory table of connected sessions, one row per websocket id, holding user id, IP
 * and group code, behind a lazily created singleton. Create must run once before any other method,
 * because it defines the columns and the composite key. Every accessor waits on autoEvent, runs a
 * DataTable.Select filter built from escaped values, then sets the event again, so the event works
 * as a one-at-a-time lock that BeatService's send methods also share. Exceptions inside the
 * accessors are swallowed, so callers get empty strings or null instead of errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Threading;


namespace winEVVORIOEx.IXTEZO.STM_SERVICE
{
    class BeatServiceSection
    {
        public static BeatServiceSection BeatServiceSectionObj = null;
        /// <summary>
        /// Creates the instance on first access and returns the same one afterwards.
        /// </summary>
        public static BeatServiceSection hBeatServiceSection
        {
            get
            {
                if (BeatServiceSectionObj == null)
                {
                    BeatServiceSectionObj = new BeatServiceSection();
                }

                return BeatServiceSectionObj;
            }
        }

        public DataTable userTable = new DataTable("STM_USER_TABLE");
        /// <summary>
        /// Starts signaled, so the first WaitOne passes at once. Each WaitOne consumes the signal
        /// and Set releases one waiter. The lock is not reentrant: code holding it must not call
        /// another method here or a BeatService send method, or it blocks forever.
        /// </summary>
        public AutoResetEvent autoEvent = new AutoResetEvent(true);


        /// <summary>
        /// Enum names become column names through ToString. empty has no column.
        /// </summary>
        public enum UserCol : int { ws_id = 0, user_id = 1, user_ip = 2, group_code = 3, empty = 4 };

        /// <summary>
        /// Doubles single quotes so the value stays inside the quoted literal of a Select
        /// expression, e.g. a'b becomes a''b. A null input returns null, and Format then renders it
        /// as nothing between the quotes.
        /// </summary>
        public static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public void Create()
        {
            var ws_id = new DataColumn(UserCol.ws_id.ToString(), typeof(System.String));
            var user_id = new DataColumn(UserCol.user_id.ToString(), typeof(System.String));
            var user_ip = new DataColumn(UserCol.user_ip.ToString(), typeof(System.String));
            var group_code = new DataColumn(UserCol.group_code.ToString(), typeof(System.String));


            userTable.Columns.Add(ws_id);
            userTable.Columns.Add(user_id);
            userTable.Columns.Add(user_ip);
            userTable.Columns.Add(group_code);

            // With the composite key (ws_id, user_id), adding a second row with the same pair
            // throws a ConstraintException.
            DataColumn[] PrimaryKeyColumns = new DataColumn[2];
            PrimaryKeyColumns[0] = ws_id;
            PrimaryKeyColumns[1] = user_id;

            userTable.PrimaryKey = PrimaryKeyColumns;
            // The event is already signaled from construction, so this only ensures it stays open.
            this.autoEvent.Set();
        }

        /// <summary>
        /// Replaces the row for a websocket id. Note the parameter order: group code comes before
        /// user id.
        /// </summary>
        public void AddUser(string wsid, string groupCode, string userid, string userip)
        {
            autoEvent.WaitOne();

            try
            {
                DataRow[] drs = null;
                // Removing every row with this wsid first keeps at most one row per socket, so a
                // reconnect under a new user overwrites the old entry instead of adding a second.
                string expression = string.Format("{0}='{1}'", UserCol.ws_id, EscapeFilterValue(wsid));
                drs = userTable.Select(expression);

                if (drs.Length != 0)
                {
                    for (int i = 0; i < drs.Length; i++)
                    {
                        userTable.Rows.Remove(drs[i]);
                    }
                }

                DataRow NewRow = userTable.NewRow();
                NewRow[UserCol.ws_id.ToString()] = wsid;
                NewRow[UserCol.group_code.ToString()] = groupCode;
                NewRow[UserCol.user_id.ToString()] = userid;
                NewRow[UserCol.user_ip.ToString()] = userip;

                userTable.Rows.Add(NewRow);
            }
            catch (Exception) { }

            // Set is outside the try, so the lock is released even when the insert failed and the
            // exception was swallowed.
            autoEvent.Set();
        }

        public void ClearUser(string wsid)
        {
            autoEvent.WaitOne();

            DataRow[] drs = null;

            try
            {
                string expression = string.Format("{0}='{1}'", UserCol.ws_id, EscapeFilterValue(wsid));
                drs = userTable.Select(expression);

                for (int i = 0; i < drs.Length; i++)
                {
                    userTable.Rows.Remove(drs[i]);
                }

            }
            catch (Exception) { }

            autoEvent.Set();
        }

        /// <summary>
        /// Returns a detached copy of all rows in the group, so the caller can read it after the
        /// lock is released. Returns null when no row matches or the query fails, never an empty
        /// table.
        /// </summary>
        public DataTable GetGroupToUserList(string groupCode)
        {
            autoEvent.WaitOne();

            DataTable t = null;
            DataRow[] drs = null;

            try
            {
                string expression = string.Format("{0}='{1}'", UserCol.group_code, EscapeFilterValue(groupCode));
                drs = userTable.Select(expression);

                if (drs.Length != 0)
                {
                    t = new DataTable();

                    t = drs.CopyToDataTable();
                }
            }
            catch (Exception) { }

            autoEvent.Set();

            return t;
        }

        /// <summary>
        /// A user with several sessions has several rows; only the first row Select returns
        /// supplies the code. Returns an empty string when the user is unknown.
        /// </summary>
        public string GetGroupCode(string userid)
        {
            autoEvent.WaitOne();
            string retCode = "";

            DataRow[] drs = null;

            try
            {
                string expression = string.Format("{0}='{1}'",  UserCol.user_id, EscapeFilterValue(userid));
                drs = userTable.Select(expression);

                if (drs.Length != 0)
                {
                    retCode = drs[0][UserCol.group_code.ToString()].ToString();
                }
            }
            catch (Exception) { }

            autoEvent.Set();

            return retCode;
        }

        /// <summary>
        /// Like GetGroupCode, this yields the socket of the first matching row only, or an empty
        /// string when none matches.
        /// </summary>
        public string GetUserToWsid(string userid)
        {
            autoEvent.WaitOne();
            string retWsid = "";

            DataRow[] drs = null;

            try
            {
                string expression = string.Format("{0}='{1}'",  UserCol.user_id, EscapeFilterValue(userid));
                drs = userTable.Select(expression);

                if (drs.Length != 0)
                {
                    retWsid = drs[0][UserCol.ws_id.ToString()].ToString();
                }
            }
            catch (Exception) { }

            autoEvent.Set();

            return retWsid;
        }


    }
}
