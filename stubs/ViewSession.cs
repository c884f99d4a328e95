// Stand-in for the maker's view session library, which can't be had: each call only writes a
// line, so a run shows when the plugin opens and shuts the session.
using Serilog;

namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
            Log.Information("View session initialized.");
        }

        public static void Shutdown()
        {
            Log.Information("View session shut down.");
        }
    }
}
