/*
 * Logs the floor value the page sends and passes it to VoiceLayerHelper.OnPlaySoundFloor with a
 * null second argument.
 */
using common;

namespace LannoZo
{
    public class VoiceLayerCore : WebCore
    {
        public void onPlaySoundFloor(string floor)
        {
            LogHelper.WriteLog("VoiceLayerHelper.OnPlaySoundFloor:" + floor);
            VoiceLayerHelper.OnPlaySoundFloor(floor, null);
        }
    }
}
