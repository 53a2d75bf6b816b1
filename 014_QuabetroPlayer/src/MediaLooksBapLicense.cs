/*
 * Lazily shared singleton that runs the proxy challenge-response under a static lock. Unlike the
 * other license classes, it sends no license string and creates a new proxy on each call. It has
 * no try/catch, so a failure, such as y being 0 in the modulo, propagates to the caller.
 */
using System;
using MLPROXYLib;

namespace Quabetro.Player
{
    internal class MediaLooksBapLicense
    {
        public static MediaLooksBapLicense Instance = new MediaLooksBapLicense();
        private MLPROXYLib.CoMLProxyClass m_objMLProxy = new MLPROXYLib.CoMLProxyClass();
        private static readonly object _lock = new object();

        private MediaLooksBapLicense()
        {
        }

        public void IntializeProtection()
        {
            lock (_lock)
            {
                // Replaces the proxy created by the field initializer, so each call exchanges
                // values with a new proxy object.
                m_objMLProxy = new MLPROXYLib.CoMLProxyClass();

                Int32 x = 0;
                Int32 y = 0;
                m_objMLProxy.GetData(out x, out y);

                Int64 n1 = (x * (Int64)60878011) % (Int64)46843843;
                Int64 n2 = (y * (Int64)46012403) % (Int64)51361549;
                UInt32 summ = SummBits((UInt32)(n1 + n2));

                Int64 n3 = ((Int64)(x - 29) * (Int64)(x - 23)) % y;
                Int32 rand = new Random().Next(32767);
                Int32 newy = ((Int32)n3 + rand * (summ > 0 ? 1 : -1));

                m_objMLProxy.SetData(x, y, (Int32)n3, newy);
            }
        }

        private UInt32 SummBits(uint _nValue)
        {

            UInt32 res = (UInt32)0;
            while (_nValue > 0)
            {
                res += _nValue & 1;
                _nValue >>= 1;
            }
            return res % 2;
        }
    }
}
//EOF
