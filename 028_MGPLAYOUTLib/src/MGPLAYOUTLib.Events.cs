/*
 * The event side of the playout library that the sink helpers and event providers beside this file
 * are built on: the two source interfaces (Guids as the providers look them up, members in the
 * order the sink helpers implement them), one delegate per event, the event interfaces the
 * providers implement, and the providers' other half: the events, each handing on to its add_/remove_
 * method, and the release of the connection point on Dispose or finalization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace MGPLAYOUTLib
{
    [ComImport, Guid("4F367990-473F-4AD5-A5C2-428FE0C8E03E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMGPlayoutEvents
    {
        void OnEvent(int a, int b, int c, int d);
        void OnPlaylistTag(int a, double b, string c);
        void OnCreateObject(string a, object b);
        void OnDestroyObject(string a, object b);
    }

    [ComImport, Guid("4F367970-473F-4AD5-A5C2-428FE0C8E03E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMGEvents
    {
        void OnEvent(int a, int b, int c, int d);
    }

    [ComVisible(false)]
    public delegate void IMGPlayoutEvents_OnEventEventHandler(int a, int b, int c, int d);
    [ComVisible(false)]
    public delegate void IMGPlayoutEvents_OnPlaylistTagEventHandler(int a, double b, string c);
    [ComVisible(false)]
    public delegate void IMGPlayoutEvents_OnCreateObjectEventHandler(string a, object b);
    [ComVisible(false)]
    public delegate void IMGPlayoutEvents_OnDestroyObjectEventHandler(string a, object b);
    [ComVisible(false)]
    public delegate void IMGEvents_OnEventEventHandler(int a, int b, int c, int d);

    [ComVisible(false), ComEventInterface(typeof(IMGPlayoutEvents), typeof(IMGPlayoutEvents_EventProvider))]
    public interface IMGPlayoutEvents_Event
    {
        event IMGPlayoutEvents_OnEventEventHandler OnEvent;
        event IMGPlayoutEvents_OnPlaylistTagEventHandler OnPlaylistTag;
        event IMGPlayoutEvents_OnCreateObjectEventHandler OnCreateObject;
        event IMGPlayoutEvents_OnDestroyObjectEventHandler OnDestroyObject;
    }

    [ComVisible(false), ComEventInterface(typeof(IMGEvents), typeof(IMGEvents_EventProvider))]
    public interface IMGEvents_Event
    {
        event IMGEvents_OnEventEventHandler OnEvent;
    }

    internal sealed partial class IMGPlayoutEvents_EventProvider
    {
        event IMGPlayoutEvents_OnEventEventHandler IMGPlayoutEvents_Event.OnEvent
        {
            add { add_OnEvent(value); }
            remove { remove_OnEvent(value); }
        }

        event IMGPlayoutEvents_OnPlaylistTagEventHandler IMGPlayoutEvents_Event.OnPlaylistTag
        {
            add { add_OnPlaylistTag(value); }
            remove { remove_OnPlaylistTag(value); }
        }

        event IMGPlayoutEvents_OnCreateObjectEventHandler IMGPlayoutEvents_Event.OnCreateObject
        {
            add { add_OnCreateObject(value); }
            remove { remove_OnCreateObject(value); }
        }

        event IMGPlayoutEvents_OnDestroyObjectEventHandler IMGPlayoutEvents_Event.OnDestroyObject
        {
            add { add_OnDestroyObject(value); }
            remove { remove_OnDestroyObject(value); }
        }

        ~IMGPlayoutEvents_EventProvider()
        {
            Release();
        }

        private void Release()
        {
            lock (this)
            {
                if (m_ConnectionPoint != null)
                    ConnectionPoint.Release(m_ConnectionPoint, m_aEventSinkHelpers.Cast<IMGPlayoutEvents_SinkHelper>().Select(x => x.m_dwCookie));
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }

    internal sealed partial class IMGEvents_EventProvider
    {
        event IMGEvents_OnEventEventHandler IMGEvents_Event.OnEvent
        {
            add { add_OnEvent(value); }
            remove { remove_OnEvent(value); }
        }

        ~IMGEvents_EventProvider()
        {
            Release();
        }

        private void Release()
        {
            lock (this)
            {
                if (m_ConnectionPoint != null)
                    ConnectionPoint.Release(m_ConnectionPoint, m_aEventSinkHelpers.Cast<IMGEvents_SinkHelper>().Select(x => x.m_dwCookie));
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }

    internal static class ConnectionPoint
    {
        /// <summary>
        /// Unadvises the sinks by their cookies and releases the connection point; errors are
        /// dropped, since this also runs on the finalizer thread.
        /// </summary>
        internal static void Release(IConnectionPoint connectionPoint, IEnumerable<int> cookies)
        {
            try
            {
                foreach (var cookie in cookies)
                    connectionPoint.Unadvise(cookie);
                Marshal.ReleaseComObject(connectionPoint);
            }
            catch (Exception)
            {
            }
        }
    }
}
