/*
 * Wraps a COM object's connection point so that .NET callers can subscribe delegates to its
 * Application events. The constructor stores the object as a connection point container, and the
 * first add_ call lazily runs Init to find the connection point and create the sink list. Each
 * add_ call creates its own sink helper, registers it with Advise and records the returned cookie
 * plus the handler. Each remove_ call finds the first helper holding an equal delegate,
 * unregisters its cookie and drops it. Once the last helper of any kind is removed, the connection
 * point is released and reset, so a later add_ starts over through Init. Every add and remove
 * locks on this instance.
 */
namespace TapiRex {
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    
    
    
    
    
    
    
    /// <summary>
    /// Wrapper class for handling Application's events.
    /// </summary>
    internal sealed partial class __Application_EventProvider : __Application_Event, IDisposable {
        
        /// <summary>
        /// Container taken from the wrapped COM object in the constructor and kept for the object's
        /// lifetime, so Init can look up the connection point again after it has been released.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer @m_ConnectionPointContainer;

        /// <summary>
        /// Every live sink helper for all event kinds shares this one list, one entry per
        /// successful add_ call; it is null before the first add and after the last remove.
        /// </summary>
        private ArrayList @m_aEventSinkHelpers;

        /// <summary>
        /// Connection point used for Advise and Unadvise; null until Init runs and again after the
        /// last helper is removed, which is how the add_ methods know to call Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint @m_ConnectionPoint;
        
        /// <summary>
        /// Callers hold the instance lock when they run this. FindConnectionPoint fails through COM
        /// if the container does not expose the requested interface, and that exception reaches the
        /// add_ caller.
        /// </summary>
        private void Init() {
                        System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
            // Interface ID of the outgoing event interface whose connection point is requested;
            // the bytes follow the Guid(byte[]) layout.
            Guid tmp = new Guid(new byte[] {0x3C,0x99,0xEB,0xEF,0x6F,0xB6,0xBC,0x42,0x9F,0x1F,0x5E,0x2A,0x50,0x70,0x5C,0xF6});
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out pCP);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(pCP));
            // A fresh empty list is made on each Init, so helpers from an earlier connection never
            // mix with new ones.
            this.m_aEventSinkHelpers = new ArrayList();
        }
        
        /// <summary>
        /// Subscribes one handler. Adding the same handler twice makes two helpers and two COM
        /// connections, and each needs its own remove call.
        /// </summary>
        public void add_evtIncomingCall(__Application_evtIncomingCallEventHandler @handler) {
            System.Threading.Monitor.Enter(this);
            try {
                // A null connection point means either no add yet or everything was removed, so
                // the connection point and list are rebuilt.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                // One helper per subscription rather than one shared sink, so each handler has its
                // own cookie and can be unregistered alone.
                __Application_SinkHelper @tmp_sinkHelper = new __Application_SinkHelper();
                int @tmp_cookie=0;
                // If Advise throws, the helper is never added to the list and the finally block
                // still releases the lock.
                this.m_ConnectionPoint.Advise(@tmp_sinkHelper, out @tmp_cookie);
                // The cookie is kept because Unadvise needs it later to end exactly this
                // connection.
                @tmp_sinkHelper.m_dwCookie = @tmp_cookie;
                @tmp_sinkHelper.m_evtIncomingCallDelegate = @handler;
                // Only a helper whose Advise succeeded reaches the list, so every entry has a
                // valid cookie.
                this.m_aEventSinkHelpers.Add(@tmp_sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes the first helper whose incoming-call delegate equals the handler, by delegate
        /// equality (same target and method). A handler that was never added, or a null handler,
        /// matches nothing, and the call does nothing.
        /// </summary>
        public void remove_evtIncomingCall(__Application_evtIncomingCallEventHandler @handler) {
            System.Threading.Monitor.Enter(this);
            try {
                // A null list means nothing is subscribed, so there is nothing to unregister.
                if ((this.m_aEventSinkHelpers != null)) {
                    // The count is read once. This is safe because the loop stops right after the
                    // single RemoveAt it may do.
                    int @tmp_ECookieNumber=this.m_aEventSinkHelpers.Count;
                    int @tmp_index=0;
                    if ((0 < @tmp_ECookieNumber)) {
                        do  {
                            __Application_SinkHelper @tmp_sinkHelper = ((__Application_SinkHelper)(this.m_aEventSinkHelpers[@tmp_index]));
                            // Helpers made for other event kinds leave this delegate null and are
                            // skipped, so only incoming-call subscriptions can match.
                            if (((@tmp_sinkHelper.m_evtIncomingCallDelegate != null) 
                                        && (@tmp_sinkHelper.m_evtIncomingCallDelegate.Equals(@handler) == true))) {
                                // Example: with three helpers and a match at index 1, index 1 is
                                // removed, its cookie is unadvised, and since the count was 3 the
                                // connection point stays.
                                this.m_aEventSinkHelpers.RemoveAt(@tmp_index);
                                // Unregisters this helper's connection with the cookie saved when
                                // it was added.
                                this.m_ConnectionPoint.Unadvise(@tmp_sinkHelper.m_dwCookie);
                                // The count was taken before RemoveAt, so 1 here means the list is
                                // now empty across all event kinds. The COM reference is released
                                // and both fields are nulled, and the next add_ call runs Init
                                // again.
                                if ((@tmp_ECookieNumber == 1)) {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // Only the first match is removed, so one remove undoes one add
                                // even when the same handler was added more than once.
                                break;
                            }
                            @tmp_index = (@tmp_index + 1);
                        }
                        while ((@tmp_index < @tmp_ECookieNumber));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Same steps as the incoming-call add, with the handler stored in the outgoing-call
        /// delegate field of its own helper.
        /// </summary>
        public void add_evtOutgoingCall(__Application_evtOutgoingCallEventHandler @handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                __Application_SinkHelper @tmp_sinkHelper = new __Application_SinkHelper();
                int @tmp_cookie=0;
                this.m_ConnectionPoint.Advise(@tmp_sinkHelper, out @tmp_cookie);
                @tmp_sinkHelper.m_dwCookie = @tmp_cookie;
                @tmp_sinkHelper.m_evtOutgoingCallDelegate = @handler;
                this.m_aEventSinkHelpers.Add(@tmp_sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Matches only helpers whose outgoing-call delegate equals the handler. It releases the
        /// connection point when the removed helper was the last of any kind.
        /// </summary>
        public void remove_evtOutgoingCall(__Application_evtOutgoingCallEventHandler @handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int @tmp_ECookieNumber=this.m_aEventSinkHelpers.Count;
                    int @tmp_index=0;
                    if ((0 < @tmp_ECookieNumber)) {
                        do  {
                            __Application_SinkHelper @tmp_sinkHelper = ((__Application_SinkHelper)(this.m_aEventSinkHelpers[@tmp_index]));
                            if (((@tmp_sinkHelper.m_evtOutgoingCallDelegate != null) 
                                        && (@tmp_sinkHelper.m_evtOutgoingCallDelegate.Equals(@handler) == true))) {
                                this.m_aEventSinkHelpers.RemoveAt(@tmp_index);
                                this.m_ConnectionPoint.Unadvise(@tmp_sinkHelper.m_dwCookie);
                                if ((@tmp_ECookieNumber == 1)) {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            @tmp_index = (@tmp_index + 1);
                        }
                        while ((@tmp_index < @tmp_ECookieNumber));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Same subscribe steps, storing the handler as the call-disconnected delegate.
        /// </summary>
        public void add_evtCallDisconnected(__Application_evtCallDisconnectedEventHandler @handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                __Application_SinkHelper @tmp_sinkHelper = new __Application_SinkHelper();
                int @tmp_cookie=0;
                this.m_ConnectionPoint.Advise(@tmp_sinkHelper, out @tmp_cookie);
                @tmp_sinkHelper.m_dwCookie = @tmp_cookie;
                @tmp_sinkHelper.m_evtCallDisconnectedDelegate = @handler;
                this.m_aEventSinkHelpers.Add(@tmp_sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes the first helper whose call-disconnected delegate equals the handler. Helpers
        /// for other events only count toward the last-helper check.
        /// </summary>
        public void remove_evtCallDisconnected(__Application_evtCallDisconnectedEventHandler @handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int @tmp_ECookieNumber=this.m_aEventSinkHelpers.Count;
                    int @tmp_index=0;
                    if ((0 < @tmp_ECookieNumber)) {
                        do  {
                            __Application_SinkHelper @tmp_sinkHelper = ((__Application_SinkHelper)(this.m_aEventSinkHelpers[@tmp_index]));
                            if (((@tmp_sinkHelper.m_evtCallDisconnectedDelegate != null) 
                                        && (@tmp_sinkHelper.m_evtCallDisconnectedDelegate.Equals(@handler) == true))) {
                                this.m_aEventSinkHelpers.RemoveAt(@tmp_index);
                                this.m_ConnectionPoint.Unadvise(@tmp_sinkHelper.m_dwCookie);
                                if ((@tmp_ECookieNumber == 1)) {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            @tmp_index = (@tmp_index + 1);
                        }
                        while ((@tmp_index < @tmp_ECookieNumber));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Same subscribe steps, storing the handler as the call-answered delegate.
        /// </summary>
        public void add_evtCallAnswered(__Application_evtCallAnsweredEventHandler @handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                __Application_SinkHelper @tmp_sinkHelper = new __Application_SinkHelper();
                int @tmp_cookie=0;
                this.m_ConnectionPoint.Advise(@tmp_sinkHelper, out @tmp_cookie);
                @tmp_sinkHelper.m_dwCookie = @tmp_cookie;
                @tmp_sinkHelper.m_evtCallAnsweredDelegate = @handler;
                this.m_aEventSinkHelpers.Add(@tmp_sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes the first call-answered helper equal to the handler, releasing the connection
        /// point if the list had only that one entry.
        /// </summary>
        public void remove_evtCallAnswered(__Application_evtCallAnsweredEventHandler @handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int @tmp_ECookieNumber=this.m_aEventSinkHelpers.Count;
                    int @tmp_index=0;
                    if ((0 < @tmp_ECookieNumber)) {
                        do  {
                            __Application_SinkHelper @tmp_sinkHelper = ((__Application_SinkHelper)(this.m_aEventSinkHelpers[@tmp_index]));
                            if (((@tmp_sinkHelper.m_evtCallAnsweredDelegate != null) 
                                        && (@tmp_sinkHelper.m_evtCallAnsweredDelegate.Equals(@handler) == true))) {
                                this.m_aEventSinkHelpers.RemoveAt(@tmp_index);
                                this.m_ConnectionPoint.Unadvise(@tmp_sinkHelper.m_dwCookie);
                                if ((@tmp_ECookieNumber == 1)) {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            @tmp_index = (@tmp_index + 1);
                        }
                        while ((@tmp_index < @tmp_ECookieNumber));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Same subscribe steps, storing the handler as the universal-event delegate.
        /// </summary>
        public void add_evtUniversal(__Application_evtUniversalEventHandler @handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                __Application_SinkHelper @tmp_sinkHelper = new __Application_SinkHelper();
                int @tmp_cookie=0;
                this.m_ConnectionPoint.Advise(@tmp_sinkHelper, out @tmp_cookie);
                @tmp_sinkHelper.m_dwCookie = @tmp_cookie;
                @tmp_sinkHelper.m_evtUniversalDelegate = @handler;
                this.m_aEventSinkHelpers.Add(@tmp_sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes the first helper whose universal-event delegate equals the handler. Helpers for
        /// other events stay advised.
        /// </summary>
        public void remove_evtUniversal(__Application_evtUniversalEventHandler @handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int @tmp_ECookieNumber=this.m_aEventSinkHelpers.Count;
                    int @tmp_index=0;
                    if ((0 < @tmp_ECookieNumber)) {
                        do  {
                            __Application_SinkHelper @tmp_sinkHelper = ((__Application_SinkHelper)(this.m_aEventSinkHelpers[@tmp_index]));
                            if (((@tmp_sinkHelper.m_evtUniversalDelegate != null) 
                                        && (@tmp_sinkHelper.m_evtUniversalDelegate.Equals(@handler) == true))) {
                                this.m_aEventSinkHelpers.RemoveAt(@tmp_index);
                                this.m_ConnectionPoint.Unadvise(@tmp_sinkHelper.m_dwCookie);
                                if ((@tmp_ECookieNumber == 1)) {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            @tmp_index = (@tmp_index + 1);
                        }
                        while ((@tmp_index < @tmp_ECookieNumber));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Same subscribe steps, storing the handler as the log-event delegate.
        /// </summary>
        public void add_evtLog(__Application_evtLogEventHandler @handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                __Application_SinkHelper @tmp_sinkHelper = new __Application_SinkHelper();
                int @tmp_cookie=0;
                this.m_ConnectionPoint.Advise(@tmp_sinkHelper, out @tmp_cookie);
                @tmp_sinkHelper.m_dwCookie = @tmp_cookie;
                @tmp_sinkHelper.m_evtLogDelegate = @handler;
                this.m_aEventSinkHelpers.Add(@tmp_sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes the first helper whose log delegate equals the handler. An unmatched handler
        /// leaves the list and connection unchanged.
        /// </summary>
        public void remove_evtLog(__Application_evtLogEventHandler @handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int @tmp_ECookieNumber=this.m_aEventSinkHelpers.Count;
                    int @tmp_index=0;
                    if ((0 < @tmp_ECookieNumber)) {
                        do  {
                            __Application_SinkHelper @tmp_sinkHelper = ((__Application_SinkHelper)(this.m_aEventSinkHelpers[@tmp_index]));
                            if (((@tmp_sinkHelper.m_evtLogDelegate != null) 
                                        && (@tmp_sinkHelper.m_evtLogDelegate.Equals(@handler) == true))) {
                                this.m_aEventSinkHelpers.RemoveAt(@tmp_index);
                                this.m_ConnectionPoint.Unadvise(@tmp_sinkHelper.m_dwCookie);
                                if ((@tmp_ECookieNumber == 1)) {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            @tmp_index = (@tmp_index + 1);
                        }
                        while ((@tmp_index < @tmp_ECookieNumber));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Same subscribe steps, storing the handler as the exit-event delegate.
        /// </summary>
        public void add_evtExit(__Application_evtExitEventHandler @handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                __Application_SinkHelper @tmp_sinkHelper = new __Application_SinkHelper();
                int @tmp_cookie=0;
                this.m_ConnectionPoint.Advise(@tmp_sinkHelper, out @tmp_cookie);
                @tmp_sinkHelper.m_dwCookie = @tmp_cookie;
                @tmp_sinkHelper.m_evtExitDelegate = @handler;
                this.m_aEventSinkHelpers.Add(@tmp_sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes the first helper whose exit delegate equals the handler, releasing the shared
        /// connection point when it empties the list.
        /// </summary>
        public void remove_evtExit(__Application_evtExitEventHandler @handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int @tmp_ECookieNumber=this.m_aEventSinkHelpers.Count;
                    int @tmp_index=0;
                    if ((0 < @tmp_ECookieNumber)) {
                        do  {
                            __Application_SinkHelper @tmp_sinkHelper = ((__Application_SinkHelper)(this.m_aEventSinkHelpers[@tmp_index]));
                            if (((@tmp_sinkHelper.m_evtExitDelegate != null) 
                                        && (@tmp_sinkHelper.m_evtExitDelegate.Equals(@handler) == true))) {
                                this.m_aEventSinkHelpers.RemoveAt(@tmp_index);
                                this.m_ConnectionPoint.Unadvise(@tmp_sinkHelper.m_dwCookie);
                                if ((@tmp_ECookieNumber == 1)) {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            @tmp_index = (@tmp_index + 1);
                        }
                        while ((@tmp_index < @tmp_ECookieNumber));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Only casts and stores the container. No COM connection is made until the first add_
        /// call, and the cast throws if the object is not a connection point container.
        /// </summary>
        public __Application_EventProvider(object obj) : 
                base() {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(obj));
        }
        
        /// <summary>
        /// Runs the class's Finalize routine directly, then tells the garbage collector not to run
        /// finalization for this object, so that routine runs once.
        /// </summary>
        public void Dispose() {
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
