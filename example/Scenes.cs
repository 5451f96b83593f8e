// The host's scene list: what the build settings of each program hold.
namespace Example
{
    public static class Scenes
    {
        public static void Register(string program, string menu)
        {
            if (program == "lite") LiteScene.Register();
            else MainScene.Register(menu);
        }
    }
}
