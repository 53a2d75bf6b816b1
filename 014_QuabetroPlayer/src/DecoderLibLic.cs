/*
 * Does the same challenge-response as the other license classes, for the string held in
 * strLicInfo. The static proxy is created and given the string once, on the first
 * IntializeProtection call. Every call then reads x and y, computes n3 and a randomized newy, and
 * passes them back through SetData. Any exception is swallowed.
 */
using System;
using MLPROXYLib;

namespace Quabetro.Player
{
    internal class DecoderLibLic
    {
        private static MLPROXYLib.CoMLProxyClass m_objMLProxy;
        private static string strLicInfo = "<DECODER_LIB_LICENSE_INFO>";

        public static void IntializeProtection()
        {
            if (m_objMLProxy == null)
            {
                m_objMLProxy = new CoMLProxyClass();
                m_objMLProxy.PutString(strLicInfo);
            }

            UpdatePersonalProtection();
        }

        private static void UpdatePersonalProtection()
        {
            try
            {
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
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the parity of the set bits. For example, 6 is binary 110, which has two set
        /// bits, so it returns 0 and the random offset in newy becomes negative.
        /// </summary>
        private static UInt32 SummBits(uint _nValue)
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
