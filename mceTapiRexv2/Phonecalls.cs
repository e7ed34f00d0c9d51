/*
 * Pages through the Calls table newest first for the UI. CallList loads the current page on
 * demand, and nextPage and prevPage move currPage within 0..maxPage and reload. The page size
 * comes from the stored calls_per_page option, read through a host-less Application. hasNextPage
 * and hasPrevPage are re-announced before each reload, and loadCalls announces CallList after
 * filling the list.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Windows.Forms;

using Microsoft.MediaCenter.UI;

namespace mceTapiRexv2
{
    public class Group
    {
        string strName;
        string strCount;

        public string Name
        {
            get
            {
                return this.strName;
            }
            set
            {
                strName = value;
            }
        }

        public string Count
        {
            get
            {
                return this.strCount;
            }
            set
            {
                strCount = value;
            }
        }
    }

    public class Phonecalls : ModelItem
    {
        private static Application application = new Application();        

        List<Phonecall> lstPhonecalls = new List<Phonecall>();

        Utils.connectDB db = new Utils.connectDB();

        /// <summary>
        /// Zero-based page index; maxPage is the last valid index, derived from the total call
        /// count in loadCalls.
        /// </summary>
        private int currPage = 0;
        private int maxPage = 0;

        public List<Phonecall> CallList
        {
            get
            {
                // An empty list triggers a load, so a page with no calls reruns the query on every
                // read.
                if (this.lstPhonecalls.Count == 0)
                {
                    lstPhonecalls = new List<Phonecall>();
                    loadCalls();
                }

                return this.lstPhonecalls;
            }

            set
            {
                lstPhonecalls = value;
            }
        }

        /// <summary>
        /// Skips earlier pages by excluding the newest iItemsPP * currPage CallIDs. With 20 per
        /// page on page 2, the 40 newest are excluded and TOP 20 of the rest are taken. With "all",
        /// TOP is omitted and iItemsPP is 0, so nothing is skipped and maxPage is left unchanged.
        /// </summary>
        private void loadCalls()
        {
            string sTop = "";
            if (application.itemsPP != "all")
                sTop = " TOP " + application.itemsPP;

            int iItemsPP;
            if (!int.TryParse(application.itemsPP, out iItemsPP))
                iItemsPP = 0;

            int iLastItem = iItemsPP * this.currPage;
            
            string extraParams = "";
            if (iLastItem > 0)
            {
                extraParams = " WHERE CallID NOT IN (SELECT TOP " + iLastItem.ToString() + " CallID FROM Calls ORDER BY CallDate DESC)";
            }

            // The last column repeats the table's total row count on every row; only the first
            // row's copy is read.
            string dbQuery = 
                  "SELECT " + sTop + " CallDate,CallEnd,CallerID,CallerName,CalledName,Incoming,Answered, New,CalledID,CallerGUID,CalledGUID, (SELECT COUNT(*) FROM Calls) FROM Calls " + extraParams +"  ORDER BY CallDate DESC";
            
            OleDbDataReader dr = db.DataBaseCall(dbQuery);

            bool bFirstRun = false;

            while (dr.Read())
            {
                Phonecall p = new Phonecall(dr);

                if(!bFirstRun)
                {
                    // maxPage = ceil(total / pageSize) - 1, so 45 calls at 20 per page gives
                    // ceil(2.25) - 1 = 2. With no rows returned, maxPage keeps its previous value.
                    int iTotalCount = dr.GetInt32(11);

                    if (iItemsPP > 0)
                    {
                        double pages = (double)iTotalCount / iItemsPP;
                        maxPage = (int)Math.Ceiling(pages) - 1;
                    }

                    bFirstRun = true;
                }

                lstPhonecalls.Add(p);
            }

            dr.Close();
            db.con.Close();

            this.FirePropertyChanged("CallList");
        }

        public bool hasPrevPage()
        {
            return (currPage > 0);
        }

        public bool hasNextPage()
        {
            return (currPage < maxPage);
        }

        /// <summary>
        /// Does nothing on the last page. Otherwise the list is replaced and the next page is
        /// loaded, which clears the previous page's calls.
        /// </summary>
        public void nextPage()
        {
            // only load next page if available
            if (currPage < maxPage)
            {
                currPage++;

                FirePropertyChanged("hasNextPage");
                FirePropertyChanged("hasPrevPage");

                lstPhonecalls = new List<Phonecall>();
                loadCalls();
            }
        }

        public void prevPage()
        {
            // only load  previous page if available
            if (currPage > 0)
            {
                currPage--;

                FirePropertyChanged("hasNextPage");
                FirePropertyChanged("hasPrevPage");

                lstPhonecalls = new List<Phonecall>();
                loadCalls();
            }
        }
    }
}
