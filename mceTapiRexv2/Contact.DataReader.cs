/*
 * Builds one contact from the row an OleDb reader is positioned on, copying each named column as
 * text into string properties that the Media Center UI can bind to.
 */
using System.Data.OleDb;
using Microsoft.MediaCenter.UI;


namespace mceTapiRexv2
{
    public class Contact : ModelItem
    {
        public string Identity { get; set; }
        public string Name { get; set; }
        public string EntryID { get; set; }
        public string ID { get; set; }
        public string JobTitle { get; set; }
        public string CompanyName { get; set; }
        public string Picure { get; set; }
        public string PictureMcePath { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        /// <summary>
        /// The caller must already have called Read on the reader. A DBNull column becomes an empty
        /// string through ToString, and a column name the query did not return throws.
        /// </summary>
        public Contact(OleDbDataReader pRecords)
        {
            this.Name = pRecords["Name"].ToString();
            this.FirstName = pRecords["FirstName"].ToString();
            this.LastName = pRecords["LastName"].ToString();
            this.JobTitle = pRecords["JobTitle"].ToString();
            this.CompanyName = pRecords["CompanyName"].ToString();
            // Picure takes the PictureMcePath column, while the PictureMcePath property is left
            // unset here.
            this.Picure = pRecords["PictureMcePath"].ToString();

            this.EntryID = pRecords["EntryID"].ToString();
            this.Identity = pRecords["Identity"].ToString();
            this.ID = pRecords["ID"].ToString();
        }
    }
}
