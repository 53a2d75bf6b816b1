/*
 * Carries one video output format as a WCF data contract, passed to IPlayerService.SetResolution.
 * It holds frame size, aspect values, frame rate, field order and a display name.
 */
using System.Runtime.Serialization;
namespace Quabetro.Player.Contracts
{
    [DataContract]
    public class CResInfo
    {

        public CResInfo()
        {
        }

        /// <summary>
        /// Copies each argument into its property. With the parameterless constructor instead, the
        /// numbers stay zero, m_eInterlace stays eMGI_Default (value 0) and m_strName stays null.
        /// </summary>
        public CResInfo(int _nWidth, int _nHeight, short _nAspectX, short _nAspectY
            , double _dblFrameRate, MediaLooksPlayout _eInterlace, string _strName)
        {
            m_nWidth = _nWidth;
            m_nHeight = _nHeight;
            m_nAspectX = _nAspectX;
            m_nAspectY = _nAspectY;
            m_dblFrameRate = _dblFrameRate;
            m_eInterlace = _eInterlace;
            m_strName = _strName;
        }

        #region Custom Properties

        [DataMember]
        public int m_nWidth { get; set; }

        [DataMember]
        public int m_nHeight { get; set; }

        [DataMember]
        public short m_nAspectX { get; set; }

        [DataMember]
        public short m_nAspectY { get; set; }

        [DataMember]
        public MediaLooksPlayout m_eInterlace { get; set; }

        [DataMember]
        public double m_dblFrameRate { get; set; }

        #endregion Custom Properties


        /// <summary>
        /// This property has no DataMember, so the data contract serializer leaves it out. On the
        /// receiving side it stays null, and ToString then returns null.
        /// </summary>
        public string m_strName { get; set; }

        

        public override string ToString() { return m_strName; }

    };
}
