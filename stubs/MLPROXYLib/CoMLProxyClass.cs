/*
 * Stand-in for the MediaLooks licence proxy (COM class CoMLProxy of MLPROXYLib), which unlocks the
 * vendor's libraries inside a process. There is no licence here and no key is made: the proxy hands
 * out a fresh challenge and refuses every licence text and every answer, so the licence checks stay
 * in force.
 */
using System;
using System.Runtime.InteropServices;

namespace MLPROXYLib
{
    public class CoMLProxyClass
    {
        /// <summary>
        /// The HRESULT of a refusal: E_ACCESSDENIED.
        /// </summary>
        private const int Refused = unchecked((int)0x80070005);

        private readonly Random _random = new Random();

        public void PutString(string licenceInfo)
        {
            throw new COMException("The licence proxy refuses this licence.", Refused);
        }

        /// <summary>
        /// A new challenge on every call, never zero.
        /// </summary>
        public void GetData(out int x, out int y)
        {
            x = _random.Next(1, int.MaxValue);
            y = _random.Next(1, int.MaxValue);
        }

        public void SetData(int x, int y, int answer, int check)
        {
            throw new COMException("The licence proxy refuses this answer.", Refused);
        }
    }
}
