// Stand-in for the TapiRex telephony program as its COM interop shows it (Helper, Application,
// evtIncomingCall). One application per process; StartCall puts the number on its stand-in line,
// and its caller can ring in a call with RingIn, which raises evtIncomingCall.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TapiRex
{
    public delegate void __Application_evtIncomingCallEventHandler(int CallID);

    [ComImport, Guid("5A3E1C52-8F0B-4D63-9C1E-6F1A2B3C4D01"), CoClass(typeof(HelperClass))]
    public interface Helper
    {
        Application GetApplication { get; }
    }

    public class HelperClass : Helper
    {
        public Application GetApplication
        {
            get { return ApplicationClass.Instance; }
        }
    }

    public interface Application
    {
        event __Application_evtIncomingCallEventHandler evtIncomingCall;
        void StartCall(string number);
    }

    public class ApplicationClass : Application
    {
        internal static readonly ApplicationClass Instance = new ApplicationClass();

        /// <summary>The numbers dialled on the stand-in line, oldest first.</summary>
        public readonly List<string> Line = new List<string>();

        public event __Application_evtIncomingCallEventHandler evtIncomingCall;

        public void StartCall(string number)
        {
            Line.Add(number);
            Console.WriteLine("TapiRex: StartCall " + number);
        }

        /// <summary>Rings in the call with this CallID, as TapiRex does for an incoming call.</summary>
        public void RingIn(int CallID)
        {
            Console.WriteLine("TapiRex: incoming call " + CallID);
            if (evtIncomingCall != null) evtIncomingCall(CallID);
        }
    }
}
