using System.Media;

namespace common
{
    /// <summary>
    /// 提示音播放（单例）
    /// </summary>
    public class ToolsPlayVoice
    {
        private static readonly ToolsPlayVoice instance = new ToolsPlayVoice();
        private readonly SoundPlayer soundPlayer = new SoundPlayer();

        public static ToolsPlayVoice CreateSingleInstance()
        {
            return instance;
        }

        /// <summary>
        /// 异步播放提示音；文件不存在时抛出异常
        /// </summary>
        public void PlayAsycSound(string path)
        {
            // The lock stops another thread from changing SoundLocation between this thread's Load
            // and Play.
            lock (soundPlayer)
            {
                soundPlayer.SoundLocation = path;
                soundPlayer.Load();
                soundPlayer.Play();
            }
        }
    }
}
