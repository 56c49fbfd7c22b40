/*
 * Declares one SMS send call that returns an array of status objects.
 */
namespace SyraZo
{
    public interface ITencentCloud
    {
        TencentCloudSendSmsStatus[] SendSms(TencentCloudSecret secret, TencentCloudSendSms data);
    }
}
