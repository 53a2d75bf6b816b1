/*
 * Two sink classes receive callbacks through the IMGPlayoutEvents and IMGEvents interfaces and
 * pass each call to a matching public delegate field, with its arguments unchanged and in the same
 * order. A callback whose delegate field is null is dropped silently. The sink raises nothing
 * itself and throws nothing on that path. Delegates and the int cookie start null or zero in
 * internal constructors, so only code inside this assembly can create a sink.
 */
namespace MGPLAYOUTLib
{
    /// <summary>
    /// ClassInterfaceType.None keeps COM from getting an extra class interface, so callers see only
    /// the implemented event interface. FHidden marks the type as hidden in type-library browsers.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class IMGPlayoutEvents_SinkHelper : MGPLAYOUTLib.IMGPlayoutEvents
    {
        public MGPLAYOUTLib.IMGPlayoutEvents_OnEventEventHandler m_OnEventDelegate;
        
        public MGPLAYOUTLib.IMGPlayoutEvents_OnPlaylistTagEventHandler m_OnPlaylistTagDelegate;
        
        public MGPLAYOUTLib.IMGPlayoutEvents_OnCreateObjectEventHandler m_OnCreateObjectDelegate;
        
        public MGPLAYOUTLib.IMGPlayoutEvents_OnDestroyObjectEventHandler m_OnDestroyObjectDelegate;
        
        /// <summary>
        /// Holds a cookie that starts at 0. Nothing in this class reads or changes it after
        /// construction.
        /// </summary>
        public int m_dwCookie;
        
        public void OnEvent(int a, int b, int c, int d)
        {
            // Each callback is guarded by a null check, since invoking an unset delegate would
            // throw NullReferenceException.
            if ((this.m_OnEventDelegate != null))
            {
                this.m_OnEventDelegate(a, b, c, d);
                return;
            }
        }
        
        public void OnPlaylistTag(int a, double b, string c)
        {
            if ((this.m_OnPlaylistTagDelegate != null))
            {
                this.m_OnPlaylistTagDelegate(a, b, c);
                return;
            }
        }
        
        /// <summary>
        /// Passes the string and the object reference to the handler as received.
        /// </summary>
        public void OnCreateObject(string a, object b)
        {
            if ((this.m_OnCreateObjectDelegate != null))
            {
                this.m_OnCreateObjectDelegate(a, b);
                return;
            }
        }
        
        public void OnDestroyObject(string a, object b)
        {
            if ((this.m_OnDestroyObjectDelegate != null))
            {
                this.m_OnDestroyObjectDelegate(a, b);
                return;
            }
        }
        
        /// <summary>
        /// Every delegate starts null, so all four callbacks are ignored until a handler is
        /// assigned to its field.
        /// </summary>
        internal IMGPlayoutEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnEventDelegate = null;
            this.m_OnPlaylistTagDelegate = null;
            this.m_OnCreateObjectDelegate = null;
            this.m_OnDestroyObjectDelegate = null;
        }
    }
    
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class IMGEvents_SinkHelper : MGPLAYOUTLib.IMGEvents
    {
        public MGPLAYOUTLib.IMGEvents_OnEventEventHandler m_OnEventDelegate;
        
        public int m_dwCookie;
        
        public void OnEvent(int a, int b, int c, int d)
        {
            if ((this.m_OnEventDelegate != null))
            {
                this.m_OnEventDelegate(a, b, c, d);
                return;
            }
        }
        
        /// <summary>
        /// Starts the same way as the playout sink: the cookie is 0 and there is no handler, so
        /// OnEvent does nothing until m_OnEventDelegate is set.
        /// </summary>
        internal IMGEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnEventDelegate = null;
        }
    }
}
