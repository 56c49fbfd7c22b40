using System;
using System.Collections.Concurrent;
using System.IO;
using System.Windows.Forms;

namespace common
{
    /// <summary>
    /// Told once a layer's sound has been given: the sorter driver sends the parcel to that layer.
    /// </summary>
    public delegate void PlaySoundFloorEnd(string floor, Label label);

    /// <summary>
    /// Announces the sorting layer (floor) of a parcel with that layer's sound, then hands the
    /// floor to the sorter driver that set PlaySoundFloorEnd.
    /// </summary>
    public static class VoiceLayerHelper
    {
        private static readonly ConcurrentDictionary<string, string> soundPaths = new ConcurrentDictionary<string, string>();

        public static PlaySoundFloorEnd PlaySoundFloorEnd;

        /// <summary>
        /// The sound file of a layer.
        /// </summary>
        public static void SetConfig(string floor, string soundPath)
        {
            soundPaths[floor] = soundPath;
        }

        public static void PlaySoundFloor(string floor, Label label = null)
        {
            LogHelper.WriteLog("分层提示音：" + floor);
            if (floor != null && soundPaths.TryGetValue(floor, out var path) && File.Exists(path))
            {
                try
                {
                    new System.Media.SoundPlayer(path).Play();
                }
                catch (Exception ex)
                {
                    LogHelper.Error("播放分层提示音失败：" + path, ex);
                }
            }
            PlaySoundFloorEnd?.Invoke(floor, label);
        }

        /// <summary>
        /// A layer the page or the gateway asks for.
        /// </summary>
        public static void OnPlaySoundFloor(string floor, Label label)
        {
            PlaySoundFloor(floor, label);
        }
    }
}
