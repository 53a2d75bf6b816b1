namespace MPLATFORMLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The frame coclass's interface, the type the frame members hand out; it adds nothing to its
    /// default interface IMFrame and shares its Guid.
    /// </summary>
    [ComImport, Guid("4F366000-473F-4AD5-A5C2-428FE0C8E03E")]
    public interface MFrame : IMFrame
    {
    }
}
