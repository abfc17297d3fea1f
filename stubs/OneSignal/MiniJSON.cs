// Stand-in for OneSignal's bundled MiniJSON: Serialize hands on to System.Text.Json.
using System.Text.Json;

namespace OneSignalPush.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj);
        }
    }
}
