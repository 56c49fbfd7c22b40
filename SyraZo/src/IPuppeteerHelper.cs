/*
 * Describes a headless-browser helper that downloads a browser revision into a directory and takes
 * screenshots configured by PuppeteerOptions, returning strings.
 */
using System.Threading.Tasks;

namespace SyraZo
{
    public interface IPuppeteerHelper
    {
        Task<string> DownloadChromiumAsync(string downloadDirPath,string revision);
        Task<string> TakeScreenShotAsync(PuppeteerOptions options);
        Task<string> TakeScreenShotFormatAsync(PuppeteerOptions options);
    }
}
