/*
 * Loads contact groups, and the contacts in one group, from the Contacts table, querying the
 * database again each time a list property is read. GroupBy names the column used both to group
 * and to filter, and CurrentGroup selects the group whose contacts ContactList returns, so both
 * must be set before the lists are read. Rows with an empty group value are gathered under
 * resource string 1504, and loadContacts compares CurrentGroup with that same string to switch to
 * an empty-or-NULL query. Each load opens the shared connection through DataBaseCall, then closes
 * the reader and the connection.
 */
using System;
using System.Collections.Generic;
using mceTapiRexv2.Utils;
using System.Data.OleDb;
using Microsoft.MediaCenter.UI;


namespace mceTapiRexv2
{
    public class Contacts : ModelItem
    {
      
        
       
        private List<Group> lstGroup = new List<Group>();
        private short intItemsPerPage = 20;
        private Application application = new Application();
        connectDB db = new connectDB();
        public Contacts()
        {
        }
        /// <summary>
        /// Each read runs a new query and stores the result in the static field, so every Contacts
        /// instance sees the most recently loaded list.
        /// </summary>
        public List<Contact> ContactList
        {
            get
            {
                loadContacts();
                return lstContacts;
            }
        }
        /// <summary>
        /// Reloads only when the database is the primary source; otherwise it returns the last
        /// loaded list, which starts empty.
        /// </summary>
        public List<Group> GroupList
        {
            get
            {
                loadGroups();
                return lstGroup;
            }
        }
        public short ItemsPP
        {
            get
            {
                return intItemsPerPage;
            }
            set
            {  
                intItemsPerPage = value;
            }
        }


        static List<Contact> lstContacts = new List<Contact>();
        string strGroupBy;
        string strCurrentGroup;
        

        private void loadGroups()
        {
            if (application.isDatabasePrimarySource())
                loadGroupsFromDatabase();
        }

        private void loadGroupsFromDatabase()
        {
            if (GroupBy != null) {

                // For GroupBy "CompanyName", each result row holds one company's contact count in
                // column 0 and the company's name in column 1.
                string sqlstmt = "SELECT Count(*)," + GroupBy + " FROM  Contacts GROUP BY " + GroupBy;
                lstGroup = new List<Group>();

                OleDbDataReader MyReader = db.DataBaseCall(sqlstmt);

                while (MyReader.Read())
                {
                    if (MyReader[1].ToString() != "")
                    {
                        Group g = new Group();
                        g.Count = MyReader[0].ToString();
                        g.Name = MyReader[1].ToString();
                        lstGroup.Add(g);
                    }
                    else
                    {
                        // An empty group value, for example the row (3, ""), becomes a group with
                        // Count "3" named by resource string 1504. A row with count "0" is
                        // skipped.
                        if (MyReader[0].ToString() != "0")
                        {
                            Group g = new Group();
                            g.Count = MyReader[0].ToString();
                            g.Name = application.getResString("1504", "", "");
                            lstGroup.Add(g);
                        }

                    }
                }
                // The connection must be closed here because DataBaseCall opens it on every call,
                // and opening an already open OleDbConnection throws.
                MyReader.Close();
                db.con.Close();


            }

        }

        public string GroupBy
        {
            get
            {
                return strGroupBy;
            }
            set
            {
                strGroupBy = value;
            }
        }

        public string CurrentGroup
        {
            get
            {
                return strCurrentGroup;
            }
            set
            {
                strCurrentGroup = value;
            }
        }

        private void loadContacts()
        {

            // The group value is bound to the ? placeholder, so for CurrentGroup "Acme" only
            // Acme's rows come back.
            String SQLStmt = "SELECT * FROM  Contacts WHERE "+GroupBy+"=? ORDER BY "+GroupBy+" DESC";
            // The ungrouped entry has no real column value, so it is matched with an empty-string
            // literal or NULL instead of a parameter.
            bool blnUngrouped = CurrentGroup == application.getResString("1504", "", "");
            if (blnUngrouped) 
                SQLStmt = "SELECT * FROM  Contacts WHERE " + GroupBy + "='' OR " + GroupBy + " IS NULL ORDER BY LastName DESC";

            // The one-argument call resolves to the overload without parameters. A null
            // CurrentGroup is bound as an empty string.
            OleDbDataReader MyReader = blnUngrouped
                ? db.DataBaseCall(SQLStmt)
                : db.DataBaseCall(SQLStmt, CurrentGroup ?? "");

            lstContacts = new List<Contact>();
            while (MyReader.Read())
          {
              Contact c = new Contact(MyReader);
              lstContacts.Add(c);
                          
          }
            MyReader.Close();
            db.con.Close();
        }
    }
}
