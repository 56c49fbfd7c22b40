/*
 * Holds one volume measurement as settable properties: dimensions, two volume figures, edge
 * distances, shelter times and enter and leave times. It holds no logic, only values callers
 * assign.
 */
using System;

namespace PritaRel
{
    public class VolumeMeasureData
    {
        #region Proprity
        public float Length{get;set;}
        public float Width { get; set; }
        public float Height { get; set; }
        public float Volume { get; set; }
        public float Volume1 { get; set; }

        public float DisToLeftEdge { get; set; }
        public float DisToRightEdge { get; set; }

        public double PackShelterTime { get; set; }
        public double PackShelterTime1 { get; set; }

        public DateTime PackEnterTime { get; set; }
        public DateTime PackLeaveTime { get; set; }

        /// <summary>
        /// Nullable, so an unset value (null) stays distinct from false.
        /// </summary>
        public bool? IsStrangeObj { get; set; }

        #endregion
    }
}
