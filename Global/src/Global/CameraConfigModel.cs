/*
 * Holds camera settings with defaults: off, scan span limit 1, serializable, acquisition frame
 * rate 10.
 */
namespace Global
{
    public class CameraConfigModel
    {
        public bool On { get; set; }

        public int ScanSpanLimit { get; set; } = 1;

        public bool Serializable { get; set; } = true;

        public float AcquisitionFrameRate { get; set; } = 10f;
    }
}
