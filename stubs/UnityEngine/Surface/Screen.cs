// Stand-in for Unity (UnityEngine): Screen, a fixed 1080x1920 portrait screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static Rect safeArea => new Rect(0, 0, width, height);
    }
}
