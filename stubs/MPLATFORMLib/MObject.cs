/*
 * Stand-in for what the MediaLooks MPlatform COM objects share: object state, the video and audio
 * formats per format type, and devices; a name and properties are taken, not kept. The engine is
 * not rebuilt: formats are the ones set on the object; the renderer offers one output device that
 * renders nothing, and the live source has no capture devices, so selecting one fails.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MPLATFORMLib
{
    public abstract class MObject
    {
        private readonly Dictionary<eMFormatType, M_VID_PROPS> _videoFormats = new Dictionary<eMFormatType, M_VID_PROPS>();
        private readonly Dictionary<eMFormatType, M_AUD_PROPS> _audioFormats = new Dictionary<eMFormatType, M_AUD_PROPS>();

        protected MObject()
        {
            State = eMState.eMS_Stopped;
        }

        protected eMState State { get; set; }

        public void ObjectNameSet(string _bsName)
        {
        }

        public void ObjectStateGet(ref eMState _peState)
        {
            _peState = State;
        }

        public virtual void ObjectClose()
        {
            State = eMState.eMS_Closed;
        }

        public void PropsSet(string _bsName, string _bsValue)
        {
        }

        public void FormatVideoSet(eMFormatType _eFormatType, ref M_VID_PROPS _pVidProps)
        {
            _videoFormats[_eFormatType] = _pVidProps;
        }

        public void FormatVideoGetCount(eMFormatType _eFormatType, out int _pnCount)
        {
            _pnCount = _videoFormats.ContainsKey(_eFormatType) ? 1 : 0;
        }

        public void FormatVideoGetByIndex(eMFormatType _eFormatType, int _nIndex, out M_VID_PROPS _pVidProps, out string _pbsName)
        {
            if (_nIndex != 0 || !_videoFormats.TryGetValue(_eFormatType, out _pVidProps))
                throw new ArgumentOutOfRangeException(nameof(_nIndex));
            _pbsName = _pVidProps.eVideoFormat.ToString();
        }

        public void FormatAudioSet(eMFormatType _eFormatType, ref M_AUD_PROPS _pAudProps)
        {
            _audioFormats[_eFormatType] = _pAudProps;
        }

        public void FormatAudioGetCount(eMFormatType _eFormatType, out int _pnCount)
        {
            _pnCount = _audioFormats.ContainsKey(_eFormatType) ? 1 : 0;
        }

        public void FormatAudioGetByIndex(eMFormatType _eFormatType, int _nIndex, out M_AUD_PROPS _pAudProps, out string _pbsName)
        {
            if (_nIndex != 0 || !_audioFormats.TryGetValue(_eFormatType, out _pAudProps))
                throw new ArgumentOutOfRangeException(nameof(_nIndex));
            _pbsName = string.Format("{0} Hz, {1} ch, {2}-bit", _pAudProps.nSamplesPerSec, _pAudProps.nChannels, _pAudProps.nBitsPerSample);
        }

        /// <summary>
        /// The names of the devices of a kind ("renderer", "video", "audio", ...).
        /// </summary>
        protected virtual string[] Devices(string type)
        {
            return new string[0];
        }

        public void DeviceGetCount(int _nIndex, string _bsType, out int _pnCount)
        {
            _pnCount = Devices(_bsType).Length;
        }

        public void DeviceGetByIndex(int _nIndex, string _bsType, int _nDevice, ref string _pbsName, ref string _pbsXMLParams)
        {
            _pbsName = Devices(_bsType)[_nDevice];
            _pbsXMLParams = _nDevice.ToString();
        }

        public void DeviceSet(string _bsType, string _bsName, string _bsParam)
        {
            if (Array.IndexOf(Devices(_bsType), _bsName) < 0)
                throw new COMException("No " + _bsType + " device named '" + _bsName + "'.");
        }
    }

    /// <summary>
    /// The output renderer, with one output card that shows nothing.
    /// </summary>
    public class MRendererClass : MObject
    {
        protected override string[] Devices(string type)
        {
            return type == "renderer" ? new[] { "DeckLink stand-in (renders nothing)" } : base.Devices(type);
        }
    }

    /// <summary>
    /// The live capture source: no capture devices here.
    /// </summary>
    public class MLiveClass : MObject
    {
    }
}
