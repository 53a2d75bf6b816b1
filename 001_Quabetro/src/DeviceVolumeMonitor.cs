/*
 * Holds the Win32 constants and struct layouts used to read WM_DEVICECHANGE broadcasts, and turns
 * a volume's drive-letter bitmask into text. Both structs are sequential, and BroadcastHeader
 * matches the first three fields of Volume. A message can therefore be read as a header first and,
 * when Type is Volume, read again as a Volume to get Mask.
 */
#region

using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;

#endregion

namespace Quabetro
{
  internal class DeviceVolumeMonitor
  {
    public const int WM_DEVICECHANGE = 0x0219; // device change event     

    public enum DeviceEvent
    {
      Arrival = 0x8000, // system detected a new device      
      QueryRemove = 0x8001, // wants to remove, may fail      
      QueryRemoveFailed = 0x8002, // removal aborted      
      RemovePending = 0x8003, // about to remove, still avail.      
      RemoveComplete = 0x8004, // device is gone      
      Specific = 0x8005, // type specific event      
      Custom = 0x8006 // user-defined event     
    }

    public enum DeviceType
    {
      Oem = 0,
      DeviceNode = 1,
      Volume = 2,
      Port = 3,
      Net = 4
    }

    public enum VolumeFlags
    {
      Media = 0x01,
      Net = 0x02
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Volume
    {
      public int Size;

      public DeviceType Type;

      /// <summary>
      /// Kept so that Mask and Flags sit at their native offsets.
      /// </summary>
      int Reserved;

      public int Mask;

      public int Flags;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BroadcastHeader
    {
      public int Size;

      public DeviceType Type;

      int Reserved;
    }

    /// <summary>
    /// Bit i stands for drive letter 'A'+i. For example, mask 20 (binary 10100) sets bits 2 and 4,
    /// which gives "C:,E:,". The trailing comma is dropped and a backslash is appended, so the
    /// result is "C:,E:\", with only the last drive getting the backslash. A mask of zero or less
    /// gives just "\". Skipping negative masks also keeps out the sign-extending shift, which would
    /// never reach zero.
    /// </summary>
    public static string MaskToLogicalPaths(int aMask)
    {
      int mask = aMask;
      int i = 0;
      var strings = new StringBuilder(128);
      if (aMask > 0)
      {
        while (mask != 0)
        {
          if ((mask & 1) != 0)
          {
            strings.Append((char)('A' + i));
            strings.Append(":,");
          }

          mask = mask >> 1;
          i++;
        }
        strings.Remove(strings.Length - 1, 1);
      }
      strings.Append('\\');
      return strings.ToString();
    }
  }
}
