// Stand-in for websocket-sharp's Ext extension methods (WebSocketSharp): only the string check the code calls, working.
namespace WebSocketSharp
{
    public static class Ext
    {
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
