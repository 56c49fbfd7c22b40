/*
 * Declares enums for volume camera state and camera type, numbered from 0.
 */
using Alg3d;

namespace PritaRel
{
    public enum VOLUME_CAMERA_STATE
    {
        CAMERA_WORK,
        CAMERA_ERROR,
        CAMERA_NOCALIBRATION,
        CAMERA_NOFIND,
    }

    public enum CameraType
    {
        One,
        Two,
        None,
    }
}
