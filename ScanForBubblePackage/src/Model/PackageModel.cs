/*
 * Holds one scanned package's identifier, three sizes, dimensional weight, state text, info text
 * and scan time. It derives from BindingBase, and most setters hand their backing field to the
 * inherited SetValue helper rather than assigning it directly.
 */
using MvvmExtension;
using System;

namespace ScanForBubblePackage.Model
{
    public class PackageModel : BindingBase
    {
        private string id;

        /// <summary>
        /// A plain auto-property that defaults to false and does not go through SetValue.
        /// </summary>
        public bool IsPackage { set; get; } = false;


        private string key;
        public string Key
        {
            get { return key; }
            set
            {
                // Key is written straight to its field instead of through SetValue, so it skips
                // whatever the base helper does on assignment.
                key = value;
            }
        }

        public string Id
        {
            get { return id; }
            set
            {
                // SetValue receives the backing field by reference, so the base class performs the
                // store.
                SetValue(ref id, value);
            }
        }

        private double sizeX;
        public double SizeX
        {
            get { return sizeX; }
            set
            {
                SetValue(ref sizeX, value);
            }
        }

        private double sizeY;
        public double SizeY
        {
            get { return sizeY; }
            set
            {
                SetValue(ref sizeY, value);
            }
        }

        private double sizeZ;
        public double SizeZ
        {
            get { return sizeZ; }
            set
            {
                SetValue(ref sizeZ, value);
            }
        }

        private string info;
        public string Info
        {
            get { return info; }
            set
            {
                SetValue(ref info, value);
            }
        }
        /// <summary>
        /// Nothing here computes this from SizeX, SizeY and SizeZ; the assigned value is kept as
        /// given.
        /// </summary>
        private double dimensionalWeight;
        public double DimensionalWeight
        {
            get { return dimensionalWeight; }
            set
            {
                SetValue(ref dimensionalWeight, value);
            }
        }
        private string state;
        public string State
        {
            get { return state; }
            set
            {
                SetValue(ref state, value);
            }
        }

        /// <summary>
        /// Until assigned this is DateTime.MinValue, the default of the value type.
        /// </summary>
        private DateTime scanTime;
        public DateTime ScanTime
        {
            get { return scanTime; }
            set
            {
                SetValue(ref scanTime, value);
            }
        }
    }
}
