/*
 * Display model of one call row. The constructor turns a Calls row from Application.getPhonecall
 * into formatted strings, two CallMember parties and three flags. Thumbnail shows the picture of
 * the other party. Columns are read by index, so the constructor depends on that query's column
 * order.
 */
using Microsoft.MediaCenter.UI;
using System;
using mceTapiRexv2.Utils;
using System.Data;
using System.Threading;

namespace mceTapiRexv2
{
    //<summary>
    //Represents Phonecall
    //</summary>
    public partial class Phonecall
    {


        //<summary>
        //Represents the Phonecall-Object
        //</summary> 
        public Phonecall(DataRow dr)
        {
             

            // CallDate must be a non-null DateTime; "g" gives short date plus short time in the
            // current thread's culture.
            DateTime dtCallDate = (DateTime)dr[0];
            this.dtCallDate = dtCallDate.ToString("g", Thread.CurrentThread.CurrentCulture.DateTimeFormat);

            // A null CallEnd turns into "", which leaves the duration null.
            if (dr[1].ToString() != "")
            {
                DateTime dtCallEnd = (DateTime)dr[1];
                TimeSpan ts = dtCallEnd - dtCallDate;
                // The span becomes a time of day after midnight, e.g. 10:00:00 to 10:03:30 gives
                // 00:03 under an HH:mm short time pattern (seconds dropped), which is then placed
                // into resource string 866.
                dtCallDuration = Application.Current.getResString("866", new DateTime(ts.Ticks).ToString("t",Thread.CurrentThread.CurrentCulture.DateTimeFormat));
            }
            // Caller uses columns 3, 2, 9 (name, id, guid); called uses 4, 8, 10; the last
            // argument tells the two apart.
            caller = new CallMember(dr[3].ToString(), dr[2].ToString(), dr[9].ToString(),true);
            called = new CallMember(dr[4].ToString(), dr[8].ToString(), dr[10].ToString(),false);
            // Columns 5 to 7 must be non-null booleans or the casts throw.
            bIncoming = (bool)dr[5];
            bAnswered = (bool)dr[6];
            bNew = (bool)dr[7];


        }

        string dtCallDate,dtCallDuration;

        bool bIncoming, bAnswered, bNew;

        CallMember caller = null;


        public CallMember Caller
        {
            get { return caller; }
            set { caller = value; }
        }

        CallMember called = null;

        public CallMember Called
        {
            get { return called; }
            set { called = value; }
        }
        public string CallDate
        {
            get { return dtCallDate; }
            set { dtCallDate = value; }
        }

        public string CallDuration
        {
            get { return dtCallDuration; }
            set { dtCallDuration = value; }
        }

        public bool Incoming
        {
            get { return bIncoming; }
            set { bIncoming = value; }
        }

        public bool Answered
        {
            get { return bAnswered; }
            set { bAnswered = value; }
        }

        public bool New
        {
            get { return bNew; }
            set { bNew = value; }
        }

        public Image Thumbnail
        {
            get
            {
                // Incoming calls show the caller's picture and outgoing ones the called party's;
                // the setter ignores its value.
                if (bIncoming)
                    return Caller.Picture;
                else
                    return Called.Picture;
            }
            set
            { }
        }


    }


}
