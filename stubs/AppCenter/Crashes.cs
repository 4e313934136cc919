// Stand-in for Microsoft.AppCenter.Crashes (not served by NuGet): the crash-report service is not
// reached; each tracked error is written to standard error instead.
using System;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception)
        {
            Console.Error.WriteLine("[crash report] " + exception);
        }
    }
}
