namespace JalnoTor
{
    /// <summary>
    /// Interlace type of an ASF profile (ASF_PROPS.eInterlaceType). No code names a member, so none
    /// is declared; the field carries the library's value as it is.
    /// </summary>
    public enum eASFInterlace
    {
    }
}
