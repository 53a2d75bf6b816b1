/*
 * Describes what Play should run: a file name, a duration, a PlayerState, free-form metadata text
 * and an auxiliary-input flag.
 */
using System;
using System.Runtime.Serialization;

namespace Quabetro.Player.Contracts
{
    [DataContract]
    public class PlayMetaData
    {
        [DataMember]
        public string Filename { get; set; }

        [DataMember]
        public TimeSpan Duration { get; set; }

        [DataMember]
        public PlayerState PlayerState { get; set; }

        [DataMember]
        public string Metadata { get; set; }

        [DataMember]
        public bool IsAuxiliaryInput { get; set; }

    }
}
