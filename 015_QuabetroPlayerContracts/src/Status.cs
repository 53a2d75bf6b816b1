/*
 * Snapshot returned by the player's transport and status operations: current file, position,
 * duration, image and paused flags, and any exception text.
 */
using System;
using System.Runtime.Serialization;
namespace Quabetro.Player.Contracts
{
    [DataContract]
    public class Status
    {
        [DataMember]
        public TimeSpan Position { get; set; }

        [DataMember]
        public TimeSpan Duration { get; set; }

        [DataMember]
        public string File { get; set; }

        [DataMember]
        public bool IsImage { get; set; }

        [DataMember]
        public bool IsPaused { get; set; }

        [DataMember]
        public string Exception { get; set; }

        /// <summary>
        /// Shows only file and position; duration, the flags and exception text are left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("File = {0} Postion = {1}", File, Position);
        }
    }
}
