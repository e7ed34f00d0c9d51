/*
 * Builds a Phonecall from one row of the call-list query in Phonecalls.loadCalls by reading
 * columns by position, so the column order of that SELECT must stay in step with the indexes used
 * here.
 */
using System;
using System.Text;
using System.Data.OleDb;

using Microsoft.MediaCenter.UI;

namespace mceTapiRexv2
{
    public partial class Phonecall
    {
        /// <summary>
        /// Host-less Application used here only to fetch the localized duration text.
        /// </summary>
        private static Application application = new Application();

        public Phonecall(OleDbDataReader dr)
        {
            DateTime? dtFrom = dr.GetDateTime(0);

            dtCallDate = dtFrom.ToString();

            // A null CallEnd reads back as DBNull, whose ToString is empty, so no duration is set
            // for that call.
            if (dr[1].ToString() != "")
            {
                DateTime? dtTo = (DateTime?)dr.GetValue(1);

                TimeSpan? diff = dtTo - dtFrom;
                dtCallDuration = application.getResString("866", diff.ToString(), "");
            }
            
            // Caller comes from CallerName (3), CallerID (2) and CallerGUID (9); the called party
            // comes from CalledName (4), CalledID (8) and CalledGUID (10).
            caller = new CallMember(dr.GetString(3), dr.GetString(2),dr.GetValue(9).ToString(),true);
            called = new CallMember(dr.GetString(4), dr.GetString(8),dr.GetValue(10).ToString(), false);

            bIncoming = dr.GetBoolean(5);
            bAnswered = dr.GetBoolean(6);
            bNew = dr.GetBoolean(7);
        }
    }
}
