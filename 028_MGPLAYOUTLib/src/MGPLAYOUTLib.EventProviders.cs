/*
 * Connects managed handlers to a playout component's COM connection points, so that its callbacks
 * reach .NET delegates. The first subscription looks up the connection point and creates a list.
 * Every later add call advises one new sink helper, keeps its cookie and stores it in that list. A
 * remove call finds the first sink holding an equal delegate and unadvises it. Removing the last
 * sink releases the connection point and clears the list, so the next add starts from scratch. One
 * provider covers the four playout event kinds through one shared list, and a second provider
 * covers the general event interface the same way.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;

namespace MGPLAYOUTLib
{
    internal sealed partial class IMGPlayoutEvents_EventProvider : IMGPlayoutEvents_Event, IDisposable
    {
        /// <summary>
        /// Set once by the constructor and never cleared, so Init can run again after the
        /// connection point has been released.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Holds one sink per add call for all four event kinds, and each sink has only one
        /// delegate set. It is null before the first add and again after the last remove.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// A null value means no connection is held, and each add method uses that as the signal to
        /// call Init.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Asks the container for the connection point of the event interface and starts an empty
        /// sink list. Callers invoke it only under the lock and only while the connection point is
        /// null.
        /// </summary>
        private void Init()
        {
            IConnectionPoint pCP = null;
            Guid IID_IMGPlayoutEvents = new Guid(new byte[] { 0x90, 0x79, 0x36, 0x4f, 0x3f, 0x47, 0xd5, 0x4a, 0xa5, 0xc2, 0x42, 0x8f, 0xe0, 0xc8, 0xe0, 0x3e });
            m_ConnectionPointContainer.FindConnectionPoint(ref IID_IMGPlayoutEvents, out pCP);
            m_ConnectionPoint = pCP;
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Each call advises a separate sink, so adding handler A twice yields two sinks with two
        /// cookies, and the component calls A twice per event.
        /// </summary>
        public void add_OnEvent(IMGPlayoutEvents_OnEventEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                IMGPlayoutEvents_SinkHelper pSinkHelper = new IMGPlayoutEvents_SinkHelper();
                int dwCookie = 0;
                // Advise runs before the sink is stored, so if Advise throws, the list and the
                // other sinks stay unchanged.
                m_ConnectionPoint.Advise(pSinkHelper, out dwCookie);
                pSinkHelper.m_dwCookie = dwCookie;
                pSinkHelper.m_OnEventDelegate = handler;
                m_aEventSinkHelpers.Add(pSinkHelper);
            }
        }
        /// <summary>
        /// A handler that is not found, or a call made before any add, changes nothing.
        /// </summary>
        public void remove_OnEvent(IMGPlayoutEvents_OnEventEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                    return;

                // The count is taken before RemoveAt, so a count of 1 means the list held only
                // this sink. The loop breaks right after removing, so the stale count never
                // indexes past the end.
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    IMGPlayoutEvents_SinkHelper pSinkHelper = (IMGPlayoutEvents_SinkHelper)m_aEventSinkHelpers[index];
                    // The match uses delegate equality and removes only the first hit, so a
                    // handler added twice needs two removals before the connection can close.
                    if (pSinkHelper.m_OnEventDelegate != null &&
                        pSinkHelper.m_OnEventDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);

                        // This was the last subscriber of any event kind. Releasing the connection
                        // point and nulling both fields makes the next add call Init again.
                        if (count == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as add_OnEvent, but the sink carries the playlist-tag delegate.
        /// </summary>
        public void add_OnPlaylistTag(IMGPlayoutEvents_OnPlaylistTagEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                IMGPlayoutEvents_SinkHelper pSinkHelper = new IMGPlayoutEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(pSinkHelper, out dwCookie);
                pSinkHelper.m_dwCookie = dwCookie;
                pSinkHelper.m_OnPlaylistTagDelegate = handler;
                m_aEventSinkHelpers.Add(pSinkHelper);
            }
        }
        /// <summary>
        /// Compares only the playlist-tag delegate, so sinks for other event kinds in the shared
        /// list never match here.
        /// </summary>
        public void remove_OnPlaylistTag(IMGPlayoutEvents_OnPlaylistTagEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                    return;

                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    IMGPlayoutEvents_SinkHelper pSinkHelper = (IMGPlayoutEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if (pSinkHelper.m_OnPlaylistTagDelegate != null &&
                        pSinkHelper.m_OnPlaylistTagDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);

                        // With sinks for other event kinds still present the count exceeds 1, and
                        // the connection stays open.
                        if (count == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as add_OnEvent, for the object-creation delegate.
        /// </summary>
        public void add_OnCreateObject(IMGPlayoutEvents_OnCreateObjectEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                IMGPlayoutEvents_SinkHelper pSinkHelper = new IMGPlayoutEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(pSinkHelper, out dwCookie);
                pSinkHelper.m_dwCookie = dwCookie;
                pSinkHelper.m_OnCreateObjectDelegate = handler;
                m_aEventSinkHelpers.Add(pSinkHelper);
            }
        }
        /// <summary>
        /// Matches only the object-creation delegate in the shared list.
        /// </summary>
        public void remove_OnCreateObject(IMGPlayoutEvents_OnCreateObjectEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                    return;

                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    IMGPlayoutEvents_SinkHelper pSinkHelper = (IMGPlayoutEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if (pSinkHelper.m_OnCreateObjectDelegate != null &&
                        pSinkHelper.m_OnCreateObjectDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);

                        if (count == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as add_OnEvent, for the object-destruction delegate.
        /// </summary>
        public void add_OnDestroyObject(IMGPlayoutEvents_OnDestroyObjectEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                IMGPlayoutEvents_SinkHelper pSinkHelper = new IMGPlayoutEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(pSinkHelper, out dwCookie);
                pSinkHelper.m_dwCookie = dwCookie;
                pSinkHelper.m_OnDestroyObjectDelegate = handler;
                m_aEventSinkHelpers.Add(pSinkHelper);
            }
        }
        /// <summary>
        /// Matches only the object-destruction delegate in the shared list.
        /// </summary>
        public void remove_OnDestroyObject(IMGPlayoutEvents_OnDestroyObjectEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                    return;

                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    IMGPlayoutEvents_SinkHelper pSinkHelper = (IMGPlayoutEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if (pSinkHelper.m_OnDestroyObjectDelegate != null &&
                        pSinkHelper.m_OnDestroyObjectDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);

                        if (count == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only the container and defers any connection until the first add. The cast throws
        /// InvalidCastException if obj does not expose IConnectionPointContainer.
        /// </summary>
        public IMGPlayoutEvents_EventProvider(Object obj)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)obj;
        }
        /// <summary>
        /// Runs the release the finalizer would run, then stops the garbage collector from running
        /// it a second time.
        /// </summary>
        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }

    }

    internal sealed partial class IMGEvents_EventProvider : IMGEvents_Event, IDisposable
    {
        /// <summary>
        /// Serves the same role as in the playout provider and persists across reconnects.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Holds only sinks for OnEvent in this provider. It is null before the first add and after
        /// the last remove.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Works like the playout provider's Init, but passes the general event interface's
        /// identifier.
        /// </summary>
        private void Init()
        {
            IConnectionPoint pCP = null;
            Guid IID_IMGEvents = new Guid(new byte[] { 0x70, 0x79, 0x36, 0x4f, 0x3f, 0x47, 0xd5, 0x4a, 0xa5, 0xc2, 0x42, 0x8f, 0xe0, 0xc8, 0xe0, 0x3e });
            m_ConnectionPointContainer.FindConnectionPoint(ref IID_IMGEvents, out pCP);
            m_ConnectionPoint = pCP;
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// One sink per call, and its cookie is kept for the matching Unadvise.
        /// </summary>
        public void add_OnEvent(IMGEvents_OnEventEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                IMGEvents_SinkHelper pSinkHelper = new IMGEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(pSinkHelper, out dwCookie);
                pSinkHelper.m_dwCookie = dwCookie;
                pSinkHelper.m_OnEventDelegate = handler;
                m_aEventSinkHelpers.Add(pSinkHelper);
            }
        }
        /// <summary>
        /// Removes only the first sink whose delegate equals the handler. Duplicate subscriptions
        /// need one call each.
        /// </summary>
        public void remove_OnEvent(IMGEvents_OnEventEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                    return;

                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    IMGEvents_SinkHelper pSinkHelper = (IMGEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if (pSinkHelper.m_OnEventDelegate != null &&
                        pSinkHelper.m_OnEventDelegate.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);

                        // When the last sink is removed, the connection point is released and both
                        // fields reset so Init runs again on the next add.
                        if (count == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the container only. The connection point is looked up lazily by Init.
        /// </summary>
        public IMGEvents_EventProvider(Object obj)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)obj;
        }
        /// <summary>
        /// Releases as the finalizer would and then suppresses finalization, so that teardown logic
        /// runs once.
        /// </summary>
        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }

    }
}
