// Stand-in for Unity's SystemInfo: the device id is a player setting (Host.DeviceId).
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Host.DeviceId;
    }
}
