    using System.Collections.Generic;
    using Microsoft.MediaCenter.UI;
using SKYPE4COMLib;

namespace mceTapiRexv2
{
    /// <summary>
    /// Holds a contact's name, company and numbers from Outlook, an OLE DB row or a Skype user.
    /// Properties lists only the filled values, each with a resource-string label, in the order
    /// they were added.
    /// </summary>
    public class Contact
    {
        string strFirstName;
        string strLastName;
        string strCompany;
        string strTelPrivate;
        string strTelCompany;
        string strMobile;
        string strFax;
        string strVoip;
        Image imgPicture;
        List<ContactAttribute> properties = new List<ContactAttribute>();
        /// <summary>
        /// One shared instance serves every contact for label strings and picture lookups.
        /// </summary>
        static Application application = new Application();

        ///<summary>creates a contact by an outlook contact</summary>
        ///<returns>a contact created by an outlook contact</returns>
        ///<changed date="18.06.2011">23:23:36</changed>
        public Contact(Redemption.RDOContactItem oContact, Image picture) 
        {
            //Firstname
            if (oContact.FirstName != "" || oContact.LastName!="")
            {
                // FirstName and LastName are set only in this branch. When both Outlook names are
                // empty they stay null and only the display label is filled, from
                // LastNameAndFirstName.
                strFirstName = oContact.FirstName;
                strLastName = oContact.LastName;
                addProperty(1576, oContact.FirstName + " " + oContact.LastName);
            } else addProperty(1576, oContact.LastNameAndFirstName);
            //Company
            Company = oContact.CompanyName;
            addProperty(1496, oContact.CompanyName);
            if (oContact.HomeTelephoneNumber != "")
            {
                // The home number is preferred. The primary number is used only when the home
                // number is empty.
                strTelPrivate = oContact.HomeTelephoneNumber;
                addProperty(1500, oContact.HomeTelephoneNumber, "phone");
            }
            else
            {
                strTelPrivate = oContact.PrimaryTelephoneNumber;
                addProperty(1500, oContact.PrimaryTelephoneNumber, "phone");
            }
            // TelBusiness
            if (oContact.BusinessTelephoneNumber != "")
            {
                strTelCompany = oContact.BusinessTelephoneNumber;
                addProperty(1625, oContact.BusinessTelephoneNumber, "phone");
            }
            else
            {
                // Used only when the business number is empty.
                strTelCompany = oContact.OtherTelephoneNumber;
                addProperty(1625, oContact.OtherTelephoneNumber, "phone");
            }
            // TelMobile
            strMobile = oContact.MobileTelephoneNumber;
            addProperty(790, oContact.MobileTelephoneNumber, "phone");
            // TelFax
            strFax = oContact.TelexNumber;
            // Fax and VoIP entries get no callBy, so they are listed but cannot be dialled.
            addProperty(789, oContact.TelexNumber);
            // TelVoip
            strVoip = oContact.NetMeetingAlias;
            addProperty(1626, oContact.NetMeetingAlias);
            //Picture
            imgPicture = picture;
        }

        ///<summary>creates a contact with an image for the mce</summary>
        ///<returns>the contact with an image for the mce</returns>
        ///<changed date="18.06.2011">23:23:05</changed>
        public Contact(System.Data.DataRow dr, Image picture)
        {
            //Firstname
            strFirstName = dr["FirstName"].ToString();
            // A database null turns into an empty string through ToString, so addProperty skips
            // it. The name label is at least " ", so it is always added, even when both names are
            // empty.
            strLastName = dr["LastName"].ToString();
            addProperty(1576, dr["FirstName"].ToString() + " " + dr["LastName"].ToString());
            //Company
            strCompany = dr["Company"].ToString();
            addProperty(1496, dr["Company"].ToString());
            // TelPrivate
            strTelPrivate = dr["TelPrivate"].ToString();
            addProperty(1500, dr["TelPrivate"].ToString(), "phone");
            // TelCompany
            strTelCompany = dr["TelCompany"].ToString();
            addProperty(1625, dr["TelCompany"].ToString(), "phone");
            // TelMobile
            strMobile = dr["Mobile"].ToString();
            addProperty(790, dr["Mobile"].ToString(), "phone");
            // TelFax
            strFax = dr["Fax"].ToString();
            addProperty(789, dr["Fax"].ToString());
            // TelVoip
            strVoip = dr["Voip"].ToString();
            addProperty(1627, dr["Voip"].ToString());
            //Picture

            imgPicture = picture;
        }

        ///<summary>creates a contact</summary>
        ///<returns>the contact</returns>
        ///<changed date="18.06.2011">23:22:55</changed>
        public Contact(System.Data.DataRow dr)
        {
            //Firstname
            strFirstName = dr["FirstName"].ToString();
            // The picture is looked up by the first column of the row, so the query must select
            // that column first.
            strLastName = dr["LastName"].ToString();
            addProperty(1576, dr["FirstName"].ToString() + " " + dr["LastName"].ToString());
            //Company
            strCompany = dr["Company"].ToString();
            addProperty(1496, dr["Company"].ToString());
            // TelPrivate
            strTelPrivate = dr["TelPrivate"].ToString();
            addProperty(1500, dr["TelPrivate"].ToString(), "phone");
            // TelCompany
            strTelCompany = dr["TelCompany"].ToString();
            addProperty(1625, dr["TelCompany"].ToString(), "phone");
            // TelMobile
            strMobile = dr["Mobile"].ToString();
            addProperty(790, dr["Mobile"].ToString(), "phone");
            // TelFax
            strFax = dr["Fax"].ToString();
            addProperty(789, dr["Fax"].ToString());
            // TelVoip
            strVoip = dr["Voip"].ToString();
            addProperty(1627, dr["Voip"].ToString());
            //Picture

            imgPicture = application.getPicture(dr[0].ToString());
        }

        ///<summary>creates a contact by a skype contact</summary>
        ///<returns>the contact by a skype contact</returns>
        ///<changed date="18.06.2011">23:22:38</changed>
        public Contact(User sUser)
        {
            // The full name goes into LastName only, and FirstName stays null.
            strLastName = sUser.FullName;
            addProperty(1576, sUser.FullName);
            //Company
            strCompany = sUser.City + "(" + sUser.Country + ")";
            // The format is "City(Country)". Even with both parts empty this gives "()", so the
            // entry is always added.
            addProperty(1628, sUser.City + "(" + sUser.Country + ")");
            // TelPrivate
            strTelPrivate = sUser.PhoneHome;
            // Skype phone numbers are added without callBy. Only the handle, marked "skype", is
            // callable.
            addProperty(1500, sUser.PhoneHome);
            // TelCompany
            strTelCompany = sUser.PhoneOffice;
            addProperty(1625, sUser.PhoneOffice);
            // TelMobile
            strMobile = sUser.PhoneMobile;
            addProperty(790, sUser.PhoneMobile);
            // TelVoip
            strVoip = sUser.Handle;
            addProperty(839, sUser.Handle, "skype");
            //Picture
            string sFile = application.GetPictureFromSkype(sUser.Handle);
            // When no picture file is returned, Picture stays null.
            if (sFile != "")
            {
                imgPicture = new Image("file://" + sFile);
            }
        }

        ///<summary>adds a callable attribute if the value is not empty</summary>
        private void addProperty(int resId, string value, string callBy)
        {
            // Null and empty values are skipped, so every listed entry has text. The label is
            // looked up by the numeric id as a string.
            if (value != null && value != "")
            {
                properties.Add(new ContactAttribute(application.getResString(resId.ToString()), value, callBy));
            }
        }

        ///<summary>adds an attribute if the value is not empty</summary>
        private void addProperty(int resId, string value)
        {
            if (value != null && value != "")
            {
                properties.Add(new ContactAttribute(application.getResString(resId.ToString()), value));
            }
        }

        public List<ContactAttribute> Properties
        {
            get { return properties; }
            set { properties = value; }
        }

        ///<summary>returns the firstname</summary>
        ///<returns>the firstname</returns>
        ///<changed date="18.06.2011">23:22:27</changed>
        public string FirstName
        {
            get { return strFirstName; }
            set { strFirstName = value; }
        }

        ///<summary>returns the lastname</summary>
        ///<returns>the lastname</returns>
        ///<changed date="18.06.2011">23:22:15</changed>
        public string LastName
        {
            get { return strLastName; }
            set { strLastName = value; }
        }


        ///<summary>returns the name of the company</summary>
        ///<changed date="18.06.2011">23:23:14</changed>
        public string Company
        {
            get { return strCompany; }
            set { strCompany = value; }
        }

        ///<summary>returns the private telephone</summary>
        ///<returns>the number</returns>
        ///<changed date="18.06.2011">23:22:05</changed>
        public string TelPrivate
        {
            get { return strTelPrivate; }
            set { strTelPrivate = value; }
        }

        ///<summary>returns the telephone of the company</summary>
        ///<returns>the number</returns>
        ///<changed date="18.06.2011">23:21:55</changed>
        public string TelCompany
        {
            get { return strTelCompany; }
            set { strTelCompany = value; }
        }

        ///<summary>returns a mobile phone number</summary>
        ///<returns>the number</returns>
        ///<changed date="18.06.2011">23:21:44</changed>
        public string Mobile
        {
            get { return strMobile; }
            set { strMobile = value; }
        }

        ///<summary>returns the fax-number</summary>
        ///<returns>the number</returns>
        ///<changed date="18.06.2011">23:21:31</changed>
        public string Fax
        {
            get { return strFax; }
            set { strFax = value; }
        }

        ///<summary>returns the VoIP number</summary>
        ///<returns>the number</returns>
        ///<changed date="18.06.2011">23:21:19</changed>
        public string Voip
        {
            get { return strVoip; }
            set { strVoip = value; }
        }

        ///<summary>returns the Image for the contact</summary>
        ///<changed date="18.06.2011">23:23:15</changed>
        public Image Picture
        {
            get { return imgPicture; }
            set { imgPicture = value; }
        }
    }
}
