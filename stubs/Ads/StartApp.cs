// Stand-in for the StartApp SDK: no ad network behind it. An ad is ready only when a test's own call
// sets StartAppWrapperiOS.ready; showing it uses it up.
namespace StartApp
{
    public static class StartAppWrapper
    {
        public static void init() { }
        public static void showAd() { StartAppWrapperiOS.ready = false; }
    }
}

public static class StartAppWrapperiOS
{
    public static bool ready;
    public static bool isAdReady() { return ready; }
}
