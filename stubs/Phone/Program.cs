// The phone stand-in's start: installs the platform, registers the head's services, loads
// new App(), and then reads commands from standard input, printing the screen after each.
//
//   dotnet run --project stubs/Phone
//
// Settings: MELLAVIO_DATA_DIR (the phone's data folder), MELLAVIO_IDIOM (phone or tablet),
// MELLAVIO_APP_VERSION and MELLAVIO_APP_BUILD (the installed build), MELLAVIO_PROD_URL and
// MELLAVIO_DEV_URL (the tool server).
using System;

namespace Mellavio.Phone
{
    public static class Program
    {
        public static void Main()
        {
            var platform = PhonePlatform.Install();
            platform.StartApp();
            var screen = new Screen(platform);
            Console.Write(screen.Print());

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                try
                {
                    if (!screen.Do(line))
                        break;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("! " + (ex.InnerException ?? ex).Message);
                }
                Console.Write(screen.Print());
            }
        }
    }
}
