// The scenes that the game's scripts load, built in code as the Unity editor's scenes would hold them.
namespace Host
{
    public static class Scenes
    {
        public static int Count { get; private set; }

        public static void Register()
        {
            Count = 0;
        }
    }
}
