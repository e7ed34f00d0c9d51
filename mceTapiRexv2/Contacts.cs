/*
 * Loads contacts, or per-value group counts, either from the local database through connectDB or
 * from the Outlook default Contacts folder through Redemption, depending on
 * Application.Current.isDatabasePrimarySource(). The Keyword and GroupBy setters, RefreshList,
 * nextPage and prevPage trigger reloads. Each reload builds a SQL-style filter from sFilter,
 * GroupBy, CurrentGroup and currPage. It then replaces the list and raises property-change
 * notifications. maxPage, recomputed by each contact load, bounds the paging methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.MediaCenter.UI;
using System.Drawing;
using mceTapiRexv2.Utils;
using Redemption;

namespace mceTapiRexv2
{
    public class Contacts : ModelItem
    {
        /// <summary>
        /// Static, so every Contacts instance reads and replaces the same field; each load assigns
        /// a new list rather than clearing the old one.
        /// </summary>
        private static List<Contact> lstContacts = new List<Contact>();
        /// <summary>
        /// Zero-based page index; the Keyword setter resets it to 0 and nextPage/prevPage keep it
        /// within 0..maxPage.
        /// </summary>
        private int currPage = 0;
        /// <summary>
        /// Last zero-based page index, set only by the contact load methods from the total match
        /// count.
        /// </summary>
        private int maxPage;
        /// <summary>
        /// Chooses whether Keyword changes and RefreshList reload groups or contacts.
        /// </summary>
        private bool bGroupView = false;
        private List<Group> lstGroup = new List<Group>();
        private short intItemsPerPage = 20;
        private connectDB db = new connectDB();
        /// <summary>
        /// Space-separated keywords; a key starting with "-" excludes matches instead of requiring
        /// them.
        /// </summary>
        private string sFilter = "";
        /// <summary>
        /// Column or property name used both for grouping and for the CurrentGroup restriction in
        /// buildCondition.
        /// </summary>
        private string strGroupBy;
        private string strCurrentGroup;
        private int offset = 0;

        public List<Contact> ContactList
        {
            get { return lstContacts; }
        }

        public List<Group> GroupList
        {
            get { return lstGroup; }
        }

        public short ItemsPP
        {
            get { return intItemsPerPage; }
            set { intItemsPerPage = value; }
        }
        
        public string GroupBy
        {
            get { return strGroupBy; }
            set {
                // The Outlook source names the company property "CompanyName", so "Company" is
                // mapped for it. Every assignment reloads the groups, even the same value.
                if (value == "Company" && !Application.Current.isDatabasePrimarySource())
                    strGroupBy = "CompanyName";
                else
                    strGroupBy = value;
                loadGroups();
            }
        }

        public string CurrentGroup
        {
            get { return strCurrentGroup; }
            set { strCurrentGroup = value; }
        }

        private void loadGroups()
        {
            if (Application.Current.isDatabasePrimarySource())
                loadGroupsFromDatabase();
            else
                loadGroupsFromOutlook();
        }

        
        /// <summary>
        /// Builds a WHERE clause from the keywords, matched only against the GroupBy field. A
        /// single key "-acme" grouped by Company gives "WHERE ((Company IS NULL OR (Company) NOT LIKE '%acme%'))". The
        /// result is empty when there is no usable keyword.
        /// </summary>
        private string buildGroupCondition()
        {
            List<string> lstBuildCondition = new List<string>();
            if (sFilter != null && sFilter != "")
            {
                List<string> lstProperties = new List<string>();
                lstProperties.Add(GroupBy);
                string strNewCondition = "";
                string strNoExclude = "";
                string strSeparator;
                int i = 0;
                // Splitting on single spaces turns a double space into an empty token, and the
                // check below ends the loop at it. With "ab  cd", only "ab" is used.
                foreach (string strKey in sFilter.Split(' '))
                {
                    string strTempKey = strKey.Trim();
                    if (strTempKey != "" && strTempKey != " " && strTempKey != "-")
                    {
                        if (strTempKey.Substring(0, 1) == "-")
                        {
                            strNoExclude = "NOT";
                            strSeparator = " AND ";
                            strTempKey = strTempKey.Substring(1);
                        }
                        else
                        {
                            strNoExclude = "";
                            strSeparator = " OR ";
                        }
                        // Single quotes are doubled so the key stays inside the SQL string
                        // literal.
                        strTempKey = strTempKey.Replace("'", "''");

                        if (i++ > 0) strNewCondition += " AND ";

                        int j = 0;
                        foreach (string strProp in lstProperties)
                        {
                            if (j++ == 0) strNewCondition += "("; else strNewCondition += strSeparator;
                            // NOT LIKE on a NULL value is not true, so excluded keys also accept
                            // NULL to keep contacts with no value in the result.
                            strNewCondition += "(" + (strNoExclude != "" ? strProp + " IS NULL OR " : "") + "(" + strProp + ") " + strNoExclude + " LIKE '%" + strTempKey + "%')";
                        }
                        strNewCondition += ")";
                        lstBuildCondition.Add(strNewCondition);
                    }
                    else
                        break;
                }
            }

            string strNewCondition1 = "";
            if (lstBuildCondition.Count > 0)
            {
                int i = 0;
                foreach (string strCondi in lstBuildCondition)
                {
                    // Keyword conditions are joined with AND, and "WHERE" is added only when at
                    // least one exists, so no filter yields an empty string.
                    if (i++ > 0) strNewCondition1 += " AND ";
                    strNewCondition1 += strCondi;
                }
            }
            if (strNewCondition1 != "")
                strNewCondition1 = "WHERE " + strNewCondition1;

            return strNewCondition1;
        }
        private void loadGroupsFromDatabase()
        {
            if (GroupBy != null)
            {
                // Column 0 of each row is the count and column 1 the group value; GroupBy is
                // pasted in as the column name.
                string strSQL = "SELECT Count(*)," + GroupBy + " FROM  Contacts " + buildGroupCondition() + " GROUP BY " + GroupBy;
                lstGroup = new List<Group>();

                DataSet dataSet = db.SelectQuery(strSQL);
                DataTable datTable = dataSet.Tables[0];

                if (datTable != null && datTable.Rows.Count > 0)
                {
                    foreach (DataRow view in datTable.Rows)
                    {
                        // A non-empty value becomes its own group; NULL and '' rows fall to the
                        // branch below and share the group named by resource "1504".
                        if (view[1].ToString() != "")
                        {
                            Group group = new Group();
                            group.Count = view[0].ToString();
                            group.Name = view[1].ToString();
                            lstGroup.Add(group);
                        }
                        else if (view[0].ToString() != "0")
                        {
                            // NULL and '' are grouped apart, but both have no value: one group counts them.
                            Group group = lstGroup.Find(g => g.Name == Application.Current.getResString("1504", "", ""));
                            if (group != null)
                            {
                                // Counts are kept as strings, so they are parsed, summed and
                                // stored back: a NULL row of 3 and a '' row of 2 give "5".
                                group.Count = (int.Parse(group.Count) + int.Parse(view[0].ToString())).ToString();
                                continue;
                            }
                            group = new Group();
                            group.Count = view[0].ToString();
                            group.Name = Application.Current.getResString("1504", "", "");
                            lstGroup.Add(group);
                        }
                    }

                }
            }
            // Raised even when GroupBy is null, in which case GroupList is left as it was.
            FirePropertyChanged("GroupList");
        }

        /// <summary>
        /// Fields searched by keywords in buildCondition: database column names when the database
        /// is the source, otherwise Outlook property names.
        /// </summary>
        private List<string> getProperties()
        {
            if (Application.Current.isDatabasePrimarySource())
            {
                List<string> lstProperties = new List<string>();
                lstProperties.Add("LastName");
                lstProperties.Add("FirstName");
                lstProperties.Add("Company");
                lstProperties.Add("TelPrivate");
                lstProperties.Add("TelCompany");
                lstProperties.Add("Mobile");
                lstProperties.Add("Fax");
                return lstProperties;
            }
            else
            {
                List<string> lstProperties = new List<string>();
                lstProperties.Add("FullName");
                lstProperties.Add("Email1Address");
                lstProperties.Add("Email2Address");
                lstProperties.Add("Email2Address");
                lstProperties.Add("HomeAddress");
                lstProperties.Add("HomeAddressCity");
                lstProperties.Add("BusinessAddressCity");
                lstProperties.Add("OtherAddressCity");
                lstProperties.Add("HomeTelephoneNumber");
                lstProperties.Add("BusinessTelephoneNumber");
                lstProperties.Add("OtherTelephoneNumber");
       
                return lstProperties;
            }
        }


        /// <summary>
        /// Sorting by GroupBy puts equal values next to each other, so groups are counted as runs
        /// of consecutive items rather than by a query.
        /// </summary>
        private void loadGroupsFromOutlook()
        {
            if (GroupBy != null)
            {

                string strNewCondition1 = buildGroupCondition();
                // Turns the leading "WHERE" into an AND so the keyword filter extends the
                // MessageClass clause; an empty filter stays empty.
                strNewCondition1 = strNewCondition1.Replace("WHERE", " AND ");
                string strSQL = "SELECT * FROM  Folder WHERE MessageClass='IPM.Contact' " + strNewCondition1 +
                "ORDER BY " + GroupBy;

                lstGroup = new List<Group>();

                RDOSession session = new RDOSessionClass();
                // A new session is created and logged on with each call; nothing here keeps it
                // between loads.
                session.Logon("", "", false, false, false, false);
                RDOFolder contactFolder = session.GetDefaultFolder(rdoDefaultFolders.olFolderContacts);

                RDOItems contacts = contactFolder.Items.Restrict(strSQL);

                string CompanyName = "";
                int i = 0;

                // RDO item collections are indexed from 1.
                for (int j = 1; j <= contacts.Count; j++)
                {

                    RDOContactItem rdoContact = (RDOContactItem)contacts.Item(j);
                    // The first item seeds the run value; an empty first value leaves it "" which
                    // matches, since Convert.ToString gives "" for null.
                    if (j == 1 && rdoContact.get_Fields(GroupBy) != null && (rdoContact.get_Fields(GroupBy).ToString() != ""))
                        CompanyName = rdoContact.get_Fields(GroupBy).ToString();

                    // Values A, A, B: A's run reaches 2, B closes it as group A with count 2, and
                    // B's run starts at 1 and is added after the loop.
                    if (CompanyName == Convert.ToString(rdoContact.get_Fields(GroupBy)))
                    {
                        i++;
                    }
                    else
                    {
                        Group group = new Group();
                        group.Count = i.ToString();
                        if (CompanyName == "")
                        {
                            group.Name = Application.Current.getResString("1504", "", "");
                        }
                        else
                        {
                            group.Name = CompanyName;
                        }
                        // The no-value group is shown only when no keyword is set.
                        if ((CompanyName != "" || sFilter == "")) lstGroup.Add(group);
                        if ((rdoContact.get_Fields(GroupBy) != null))
                            CompanyName = rdoContact.get_Fields(GroupBy).ToString();
                        else
                            CompanyName = "";
                        i = 1;
                    }
                }
                //Add the last group
                Group group1 = new Group();
                group1.Count = i.ToString();
                if (CompanyName == "")
                {
                    group1.Name = Application.Current.getResString("1504", "", "");
                }
                else
                {
                    group1.Name = CompanyName;
                }
                if ((CompanyName != "" || sFilter == "")) lstGroup.Add(group1);
            }


            FirePropertyChanged("GroupList");
        }


        /// <summary>
        /// Unlike buildGroupCondition, matches each keyword against every field from getProperties.
        /// It also restricts to CurrentGroup and, when offset is positive, skips earlier pages.
        /// </summary>
        private string buildCondition(int offset)
        {
            List<string> lstBuildCondition = new List<string>();
            string strCondition = "";
            if (sFilter != null && sFilter != "")
            {
                List<string> lstProperties = getProperties();
                string strNewCondition = "";
                string strNoExclude = "";
                string strSeparator;
                int i = 0;
                foreach (string strKey in sFilter.Split(' '))
                {
                    string strTempKey = strKey.Trim();
                    if (strTempKey != "" && strTempKey != " " && strTempKey != "-")
                    {
                        if (strTempKey.Substring(0, 1) == "-")
                        {
                            strNoExclude = "NOT";
                            // An included key needs any field to match, so fields join with OR; an
                            // excluded key must be absent from every field, so they join with AND.
                            // "smith -ltd" requires smith somewhere and ltd nowhere.
                            strSeparator = " AND ";
                            strTempKey = strTempKey.Substring(1);
                        }
                        else
                        {
                            strNoExclude = "";
                            strSeparator = " OR ";
                        }
                        strTempKey = strTempKey.Replace("'", "''");

                        if (i++ > 0) strNewCondition += " AND ";

                        int j = 0;
                        foreach (string strProp in lstProperties)
                        {
                            if (j++ == 0) strNewCondition += "("; else strNewCondition += strSeparator;
                            strNewCondition += "(" + (strNoExclude != "" ? strProp + " IS NULL OR " : "") + "(" + strProp + ") " + strNoExclude + " LIKE '%" + strTempKey + "%') ";
                        }
                        strNewCondition += ")";
                        lstBuildCondition.Add(strNewCondition);
                    }
                    else
                        break;
                }
            }

            if (GroupBy != null && GroupBy != "")
            {
                // The resource "1504" group stands for empty and NULL values together, as in
                // loadGroupsFromDatabase, so both are matched.
                if (CurrentGroup == Application.Current.getResString("1504", "", ""))
                {
                    lstBuildCondition.Add("(" + GroupBy + "='' OR " + GroupBy + " IS NULL )");
                }
                else
                {
                    // A null CurrentGroup concatenates as nothing, giving GroupBy=''.
                    lstBuildCondition.Add(GroupBy + "='" + (CurrentGroup == null ? null : CurrentGroup.Replace("'", "''")) + "'");
                }
            }

            string strNewCondition1 = "";
            if (lstBuildCondition.Count > 0)
            {
                int i = 0;
                foreach (string strCondi in lstBuildCondition)
                {
                    if (i++ > 0) strNewCondition1 += " AND ";
                    strNewCondition1 += strCondi;
                }
            }
            // Earlier pages are skipped by excluding the first offset ContactGUIDs under the same
            // filter and LastName order. Page 2 at 20 per page excludes the TOP 40.
            if (offset > 0)
            {
                if (strNewCondition1 == "")
                    strCondition += " (ContactGUID NOT IN (SELECT TOP " + offset.ToString() + " ContactGUID FROM Contacts ORDER BY LastName ASC)) ";
                else
                    strCondition += " (ContactGUID NOT IN (SELECT TOP " + offset.ToString() + " ContactGUID FROM Contacts WHERE " + strNewCondition1 + " ORDER BY LastName ASC)) AND " + strNewCondition1;
            }
            else
                strCondition += strNewCondition1;
            if (strCondition != "")
                strCondition = "WHERE " + strCondition;
            return strCondition;
        }

        private void loadContacts()
        {

            if (Application.Current.isDatabasePrimarySource())
                loadContactsFromDatabase();
            else
                loadContactsFromOutlook();
        }
        



        private void loadContactsFromDatabase()
        {
            lstContacts = new List<Contact>();

            // With "all", TOP is omitted and int.Parse throws, so the catch puts every match on one
            // page.
            string TOP_N = Application.Current.itemsPP != "all" ? " TOP " + Application.Current.itemsPP : "";
            int intPP, intSkip;
            try
            {
                intPP = int.Parse(Application.Current.itemsPP);
                // Page 2 at 20 per page skips 2 × 20 = 40 rows.
                intSkip = intPP * currPage;
            }
            catch
            {
                intSkip = 0;
                intPP = int.MaxValue;
            }

            // The COUNT subquery gets the same condition, paging exclusion included, so intCounter
            // counts only rows from this page on.
            string strNewCondition = buildCondition(intSkip);

            string strSQL;
            if (GroupBy != null && GroupBy != "")
                strSQL = "SELECT " + TOP_N + " * , (Contacts.Picture IS NOT NULL) AS hasPicture,(SELECT COUNT(*) FROM Contacts " + strNewCondition + ") AS intCounter FROM  Contacts " + buildCondition(intSkip) + " ORDER BY LastName ASC";
            else
                strSQL = "SELECT " + TOP_N + " * , (Contacts.Picture IS NOT NULL) AS hasPicture ,(SELECT COUNT(*) FROM Contacts " + strNewCondition + ") AS intCounter FROM  Contacts " + buildCondition(intSkip) + " ORDER BY LastName ASC";

            DataSet dataSet = db.SelectQuery(strSQL);
            DataTable dataTable = dataSet.Tables[0];
            lstContacts = new List<Contact>();

            bool bMaxPage = false;

            // With no rows, maxPage keeps its previous value and no paging notifications are
            // raised.
            foreach (DataRow dataRow in dataTable.Rows)
            {
                Contact contact = new Contact(dataRow);
                lstContacts.Add(contact);

                // intCounter is equal on every row, so the page count is taken from the first row
                // only.
                if (!bMaxPage)
                {
                    // The rows skipped before this page are added back: 45 matches at 20 per page give
                    // Ceiling(2.25) - 1, so maxPage = 2, the last page.
                    int intCounter = int.Parse(dataRow["intCounter"].ToString()) + intSkip;
                    double pages = (double)intCounter / intPP;
                    maxPage = (int)Math.Ceiling(pages) - 1;
                    FirePropertyChanged("hasNextPage");
                    FirePropertyChanged("hasPrevPage");
                    bMaxPage = true;
                }
            }

            FirePropertyChanged("ContactList");

        }

        /// <summary>
        /// Pages by item index instead of SQL: the filter is built with offset 0 and the loop below
        /// reads from position intSkip + 1.
        /// </summary>
        public void loadContactsFromOutlook()
        {
            RDOSession session = new RDOSessionClass();
            session.Logon("", "", false, false, false, false);
            RDOFolder contactFolder = session.GetDefaultFolder(rdoDefaultFolders.olFolderContacts);

            lstContacts = new List<Contact>();

            string TOP_N = Application.Current.itemsPP != "all" ? " TOP " + Application.Current.itemsPP : "";
            int intPP, intSkip;
            try
            {
                intPP = int.Parse(Application.Current.itemsPP);
                intSkip = intPP * currPage;
            }
            catch
            {
                intSkip = 0;
                intPP = int.MaxValue;
            }


            string strSQL;
            if (GroupBy != null && GroupBy != "")
                strSQL = "SELECT  *  FROM  Folder " + buildCondition(0) + " ORDER BY LastName ASC";
            else
                strSQL = "SELECT  *  FROM  Folder " + buildCondition(0) + " ORDER BY LastName ASC";
  
            // Narrowed to contact items first, so the keyword and group filter is applied only to
            // contacts.
            RDOItems contactItems = contactFolder.Items.Restrict("SELECT * FROM Folder WHERE MessageClass='IPM.Contact'");

            // The MessageClass test is spliced in after WHERE; with no filter there is no WHERE,
            // and the previous restriction alone applies.
            RDOItems contacts = contactItems.Restrict(strSQL.Replace("WHERE", "WHERE MessageClass='IPM.Contact' AND "));

            // At 20 per page, page 1 reads items 21 to 40; a null item ends the loop early.
            for (int i = 1; ((i <= Math.Min(intPP,contacts.Count)));  i++)
            {
                    RDOContactItem rdoContact =(RDOContactItem)contacts.Item(i+intSkip);
                    if (rdoContact != null) lstContacts.Add(new Contact(rdoContact, null));
                    else break;
            }

            // Here the count covers every match, so nothing is added back: 40 matches at 20 per
            // page give 2 - 1 = 1. With "all", intPP is int.MaxValue and maxPage becomes 0, or -1
            // when nothing matches.
            double pages = (double)contacts.Count / intPP;
            maxPage = (int)Math.Ceiling(pages) - 1;
            FirePropertyChanged("hasNextPage");
            FirePropertyChanged("hasPrevPage");
            FirePropertyChanged("ContactList");
        }

        public bool GroupView
        {
            get { return bGroupView; }
            set { bGroupView = value; }
        }

        public string Keyword
        {
            get { return sFilter; }
            set
            {
                // Reloads only when the text actually changes, so setting the same keyword again
                // causes no query. A new keyword starts again at the first page.
                if (sFilter != value)
                {
                    sFilter = value;
                    currPage = 0;

                    // Only the current view is reloaded; the other list keeps its old content
                    // until it is loaded again.
                    if (bGroupView)
                        loadGroups();
                    else
                        loadContacts();

                    FirePropertyChanged("Keyword");
                }
            }
        }

        /// <summary>
        /// Reloads with the current keyword and page; unlike the Keyword setter, it does not reset
        /// currPage.
        /// </summary>
        public void RefreshList()
        {
            if (bGroupView)
                loadGroups();
            else
                loadContacts();
        }

        public bool hasPrevPage()
        {
            return currPage > 0;
        }

        public bool hasNextPage()
        {
            return (currPage < maxPage);
        }

        public void nextPage()
        {
            // At the last page nothing happens. Otherwise the notifications fire before the
            // reload, and the reload raises them again after recomputing maxPage.
            if (currPage < maxPage)
            {
                currPage++;
                FirePropertyChanged("hasNextPage");
                FirePropertyChanged("hasPrevPage");
                loadContacts();
            }
        }

        public void prevPage()
        {
            if (currPage > 0)
            {
                currPage--;
                FirePropertyChanged("hasNextPage");
                FirePropertyChanged("hasPrevPage");
                loadContacts();
            }
        }
    }
}
