/*
 * Bridges a COM object's connection-point events to .NET delegates for seven call and connection
 * events. The constructor keeps the object's IConnectionPointContainer, and the first add_ call
 * runs Init, which finds one connection point and creates the sink list. Each add_ method advises
 * a fresh __EventObject_SinkHelper that carries that one delegate and its cookie. Each remove_
 * method finds the first sink whose matching delegate equals the handler, unadvises it by cookie
 * and, if it was the last sink, releases the connection point. All add and remove work runs under
 * a lock on the instance, and m_ConnectionPoint and m_aEventSinkHelpers are set and cleared
 * together.
 */
#pragma warning disable 1591

namespace TRexConnEventObject
{
    /// <summary>
    /// Event wrapper class
    /// </summary>
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FRestricted)]
    internal sealed partial class __EventObject_EventProvider : __EventObject_Event, global::System.IDisposable
    {

        /// <summary>
        /// Only stores the container, so no connection point is looked up until a handler is added.
        /// The cast throws InvalidCastException if pContainer does not support
        /// IConnectionPointContainer, so the provider cannot be built over an object without
        /// connection points.
        /// </summary>
        public __EventObject_EventProvider(object pContainer)
        {
            m_ConnectionPointContainer = (global::System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(pContainer);
        }



        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidInt64Arguments", Justification = "Needed for backwards compatibility")]
        public void add_evtIncomingCall(__EventObject_evtIncomingCallEventHandler eventHandler)
        {
            // The lock serializes every add_ and remove_ call on this instance. Init therefore
            // runs at most once until the last sink is removed, and two threads never change the
            // sink list at once.
            lock (this)
            {
                // The connection point is found lazily on the first subscription, and found again
                // after a remove_ call has released it.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // A new sink is made on every call, so adding the same handler twice gives two
                // sinks with two cookies, and each needs its own remove_ call.
                global::TRexConnEventObject.__EventObject_SinkHelper sinkHelper = new global::TRexConnEventObject.__EventObject_SinkHelper();
                // Advise registers the sink with the COM source and writes the connection cookie
                // straight into the sink's field. remove_ later passes that cookie to Unadvise. If
                // Advise throws, the sink is never stored in the list.
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                // Only the incoming-call delegate is set on this sink and its other delegate
                // fields stay null, which is why the remove_ methods test for null before calling
                // Equals.
                sinkHelper.m_evtIncomingCallDelegate = eventHandler;
                // Keeping the sink in the list keeps it reachable and lets remove_ find its cookie
                // later.
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidInt64Arguments", Justification = "Needed for backwards compatibility")]
        public void remove_evtIncomingCall(__EventObject_evtIncomingCallEventHandler eventHandler)
        {
            lock (this)
            {
                // A null list means no handler is attached, because nothing was added or the last
                // one was removed, so there is nothing to unadvise.
                if (m_aEventSinkHelpers == null)
                    return;
                // len is read once before the loop. This works only because the loop breaks right
                // after RemoveAt, so shifted indexes are never visited. len also tells whether
                // this sink was the last: with two handlers attached len is 2 and the connection
                // point stays, while removing the remaining one sees len 1 and releases it.
                int len = m_aEventSinkHelpers.Count;
                for (int i = 0; i < len; i++)
                {
                    global::TRexConnEventObject.__EventObject_SinkHelper sinkHelper = (global::TRexConnEventObject.__EventObject_SinkHelper)m_aEventSinkHelpers[i];
                    // Delegate Equals compares target and method, so a new delegate built from the
                    // same method and object still matches. Only the first match is removed, and a
                    // handler that was never added leaves everything unchanged.
                    if ((sinkHelper.m_evtIncomingCallDelegate != null) && sinkHelper.m_evtIncomingCallDelegate.Equals(eventHandler))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        // The sink has already left the list, and Unadvise with its own cookie
                        // tells the source to stop calling it.
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // When the removed sink was the only one, the COM reference to the
                        // connection point is released and both fields are cleared. This restores
                        // the state from before the first add_, so the next add_ calls Init again.
                        if (len == 1)
                        {
                            global::System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        // Breaking here keeps the stale len from being used against the shortened
                        // list.
                        break;
                    }
                }
            }
        }



        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidInt64Arguments", Justification = "Needed for backwards compatibility")]
        public void add_evtOutgoingCall(__EventObject_evtOutgoingCallEventHandler eventHandler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // Same pattern as the incoming-call pair: one new sink per handler, advised first
                // so its cookie is filled before it is stored.
                global::TRexConnEventObject.__EventObject_SinkHelper sinkHelper = new global::TRexConnEventObject.__EventObject_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                // Only the outgoing-call delegate is set, so this sink is matched only by
                // remove_evtOutgoingCall.
                sinkHelper.m_evtOutgoingCallDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidInt64Arguments", Justification = "Needed for backwards compatibility")]
        public void remove_evtOutgoingCall(__EventObject_evtOutgoingCallEventHandler eventHandler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                    return;
                int len = m_aEventSinkHelpers.Count;
                for (int i = 0; i < len; i++)
                {
                    global::TRexConnEventObject.__EventObject_SinkHelper sinkHelper = (global::TRexConnEventObject.__EventObject_SinkHelper)m_aEventSinkHelpers[i];
                    // Sinks made for other events have a null outgoing-call delegate here and are
                    // skipped by the null test.
                    if ((sinkHelper.m_evtOutgoingCallDelegate != null) && sinkHelper.m_evtOutgoingCallDelegate.Equals(eventHandler))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // The count covers sinks of every event, not only this one, so the shared
                        // connection point stays open while any handler of any event is attached.
                        if (len == 1)
                        {
                            global::System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }



        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidInt64Arguments", Justification = "Needed for backwards compatibility")]
        public void add_evtCallDisconnected(__EventObject_evtCallDisconnectedEventHandler eventHandler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // Each disconnected-call handler gets its own sink and cookie, exactly as in the
                // other add_ methods.
                global::TRexConnEventObject.__EventObject_SinkHelper sinkHelper = new global::TRexConnEventObject.__EventObject_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                // The delegate is stored after Advise returns.
                sinkHelper.m_evtCallDisconnectedDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidInt64Arguments", Justification = "Needed for backwards compatibility")]
        public void remove_evtCallDisconnected(__EventObject_evtCallDisconnectedEventHandler eventHandler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                    return;
                int len = m_aEventSinkHelpers.Count;
                for (int i = 0; i < len; i++)
                {
                    global::TRexConnEventObject.__EventObject_SinkHelper sinkHelper = (global::TRexConnEventObject.__EventObject_SinkHelper)m_aEventSinkHelpers[i];
                    // Matches only sinks created by add_evtCallDisconnected, since their other
                    // delegate fields are null.
                    if ((sinkHelper.m_evtCallDisconnectedDelegate != null) && sinkHelper.m_evtCallDisconnectedDelegate.Equals(eventHandler))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // Releasing happens only when this was the last sink across all events. A
                        // later add_ of any event then triggers Init again.
                        if (len == 1)
                        {
                            global::System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }



        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidInt64Arguments", Justification = "Needed for backwards compatibility")]
        public void add_evtCallAnswered(__EventObject_evtCallAnsweredEventHandler eventHandler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // Same lazy-init and advise steps as the other add_ methods, under the same lock.
                global::TRexConnEventObject.__EventObject_SinkHelper sinkHelper = new global::TRexConnEventObject.__EventObject_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                // Only the call-answered delegate is filled on this sink.
                sinkHelper.m_evtCallAnsweredDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidInt64Arguments", Justification = "Needed for backwards compatibility")]
        public void remove_evtCallAnswered(__EventObject_evtCallAnsweredEventHandler eventHandler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                    return;
                int len = m_aEventSinkHelpers.Count;
                for (int i = 0; i < len; i++)
                {
                    global::TRexConnEventObject.__EventObject_SinkHelper sinkHelper = (global::TRexConnEventObject.__EventObject_SinkHelper)m_aEventSinkHelpers[i];
                    // A handler added twice leaves a second matching sink after this removal, and
                    // it needs another remove_ call.
                    if ((sinkHelper.m_evtCallAnsweredDelegate != null) && sinkHelper.m_evtCallAnsweredDelegate.Equals(eventHandler))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if (len == 1)
                        {
                            // The connection point is released only when the list held a single
                            // sink before removal.
                            global::System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }



        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidInt64Arguments", Justification = "Needed for backwards compatibility")]
        public void add_evtDisconnected(__EventObject_evtDisconnectedEventHandler eventHandler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // A fresh sink per handler means duplicates are counted separately in the sink
                // list.
                global::TRexConnEventObject.__EventObject_SinkHelper sinkHelper = new global::TRexConnEventObject.__EventObject_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                // Only the disconnected delegate is set, so only remove_evtDisconnected can match
                // this sink.
                sinkHelper.m_evtDisconnectedDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidInt64Arguments", Justification = "Needed for backwards compatibility")]
        public void remove_evtDisconnected(__EventObject_evtDisconnectedEventHandler eventHandler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                    return;
                int len = m_aEventSinkHelpers.Count;
                for (int i = 0; i < len; i++)
                {
                    global::TRexConnEventObject.__EventObject_SinkHelper sinkHelper = (global::TRexConnEventObject.__EventObject_SinkHelper)m_aEventSinkHelpers[i];
                    // Non-matching handlers leave the list and the connection point untouched.
                    if ((sinkHelper.m_evtDisconnectedDelegate != null) && sinkHelper.m_evtDisconnectedDelegate.Equals(eventHandler))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if (len == 1)
                        {
                            // Both fields are cleared together, so add_ can test m_ConnectionPoint
                            // and remove_ can test the list, and the two checks agree.
                            global::System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidInt64Arguments", Justification = "Needed for backwards compatibility")]
        public void add_evtConnected(__EventObject_evtConnectedEventHandler eventHandler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // Same per-handler sink and cookie as the other add_ methods.
                global::TRexConnEventObject.__EventObject_SinkHelper sinkHelper = new global::TRexConnEventObject.__EventObject_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                // Only the connected delegate is set on this sink.
                sinkHelper.m_evtConnectedDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidInt64Arguments", Justification = "Needed for backwards compatibility")]
        public void remove_evtConnected(__EventObject_evtConnectedEventHandler eventHandler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                    return;
                int len = m_aEventSinkHelpers.Count;
                for (int i = 0; i < len; i++)
                {
                    global::TRexConnEventObject.__EventObject_SinkHelper sinkHelper = (global::TRexConnEventObject.__EventObject_SinkHelper)m_aEventSinkHelpers[i];
                    // Null delegates from sinks of other events are skipped before Equals is
                    // called.
                    if ((sinkHelper.m_evtConnectedDelegate != null) && sinkHelper.m_evtConnectedDelegate.Equals(eventHandler))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if (len == 1)
                        {
                            // Released only when the removed sink was the last of all attached
                            // sinks.
                            global::System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidInt64Arguments", Justification = "Needed for backwards compatibility")]
        public void add_evtUniversal(__EventObject_evtUniversalEventHandler eventHandler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // The universal-event handler gets its own sink and is advised on the same shared
                // connection point as the other six events.
                global::TRexConnEventObject.__EventObject_SinkHelper sinkHelper = new global::TRexConnEventObject.__EventObject_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                // Only the universal delegate is set, so this sink is matched only by
                // remove_evtUniversal.
                sinkHelper.m_evtUniversalDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidInt64Arguments", Justification = "Needed for backwards compatibility")]
        public void remove_evtUniversal(__EventObject_evtUniversalEventHandler eventHandler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                    return;
                int len = m_aEventSinkHelpers.Count;
                for (int i = 0; i < len; i++)
                {
                    global::TRexConnEventObject.__EventObject_SinkHelper sinkHelper = (global::TRexConnEventObject.__EventObject_SinkHelper)m_aEventSinkHelpers[i];
                    // Removes the first sink whose universal delegate equals the handler and
                    // leaves any later duplicate in place.
                    if ((sinkHelper.m_evtUniversalDelegate != null) && sinkHelper.m_evtUniversalDelegate.Equals(eventHandler))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if (len == 1)
                        {
                            // This is the last remove_ path that can release the shared connection
                            // point, and it clears both fields just as the other six do.
                            global::System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Asks the container for the connection point of the event interface named by the GUID and
        /// starts an empty sink list. It is called only from the add_ methods, under the lock and
        /// while m_ConnectionPoint is null, so it never replaces a live connection point. If the
        /// container lacks that interface, FindConnectionPoint throws and the add_ call fails
        /// before any sink is advised.
        /// </summary>
        private void Init()
        {
            global::System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP;
            // The interface ID is built from a fixed 16-byte array in the layout the Guid(byte[])
            // constructor reads.
            global::System.Guid tmp = new global::System.Guid(new byte[] { 0x4e, 0x8d, 0xf6, 0xe1, 0x54, 0x7b, 0xe5, 0x4f, 0x90, 0x89, 0x13, 0x85, 0x37, 0x81, 0xe0, 0xe1 });
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out pCP);
            m_ConnectionPoint = (global::System.Runtime.InteropServices.ComTypes.IConnectionPoint)(pCP);
            m_aEventSinkHelpers = new global::System.Collections.ArrayList();
        }



        /// <summary>
        /// Kept for the provider's whole life, so Init can query it again each time a connection
        /// point is needed.
        /// </summary>
        private global::System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one sink per attached handler across all seven events, and is null whenever
        /// m_ConnectionPoint is null.
        /// </summary>
        private global::System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// The single connection point shared by every event. It is released through
        /// Marshal.ReleaseComObject when the last sink is removed.
        /// </summary>
        private global::System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        public void Dispose()
        {
            // Finalize is invoked through reflection, and the call dispatches virtually, so an
            // override on this instance runs rather than the empty object.Finalize.
            typeof(object).GetMethod("Finalize", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            // Stops the garbage collector from running the finalizer a second time after Dispose
            // has already run it.
            System.GC.SuppressFinalize(this);
        }
    }
}
#pragma warning restore 1591
