// Stand-in for the maker's view library, Awesome.Iiko: its views are WPF windows, which don't run here.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
