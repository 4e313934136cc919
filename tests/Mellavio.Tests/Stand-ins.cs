/*
 * Starts the tool server and the phone program as separate dotnet processes. ToolServerProcess
 * picks a free loopback port, starts the server on it with a seed file and waits for its listening
 * line. Its ProdUrl and DevUrl reach each PhoneRun as environment variables. PhoneRun writes all
 * commands to the phone's standard input, reads everything it printed and splits that output into
 * one screen per command.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;

namespace Mellavio.Tests
{
    /// <summary>The tool server stand-in, started for a test on a free loopback port.</summary>
    public sealed class ToolServerProcess : IDisposable
    {
        private readonly Process process;

        /// <summary>
        /// A given changeSeed edits a parsed copy of seed.json, which is saved in a new temporary
        /// directory, so the seed next to the tests stays unchanged for other tests.
        /// </summary>
        public ToolServerProcess(Action<JObject> changeSeed = null)
        {
            string seed = Path.Combine(AppContext.BaseDirectory, "seed.json");
            if (changeSeed != null)
            {
                var data = JObject.Parse(File.ReadAllText(seed));
                changeSeed(data);
                seed = Path.Combine(Directory.CreateTempSubdirectory("mellavio-seed").FullName, "seed.json");
                File.WriteAllText(seed, data.ToString());
            }

            // Port 0 lets the system pick a free port, and stopping the listener at once leaves
            // that port for the server to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var start = new ProcessStartInfo("dotnet", $"exec \"{Path.Combine(AppContext.BaseDirectory, "Mellavio.ToolServer.dll")}\" --port {port} --seed \"{seed}\"")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            process = Process.Start(start);
            // Waits for the server's first output line. End of output, or a line without
            // "listening", means the server did not start.
            string first = process.StandardOutput.ReadLine();
            if (first == null || !first.Contains("listening"))
                throw new InvalidOperationException("The tool server stand-in did not start: " + first);
            // Keep draining its request log.
            process.StandardOutput.BaseStream.CopyToAsync(Stream.Null);

            ProdUrl = $"http://127.0.0.1:{port}/MagicXPI/MgWebRequester.dll?";
            DevUrl = $"http://127.0.0.1:{port}/dev/MagicXPI/MgWebRequester.dll?";
        }

        public string ProdUrl { get; }

        public string DevUrl { get; }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }

    /// <summary>
    /// The phone stand-in run as the program is: commands piped to its standard input. Screens[0]
    /// is the start, Screens[i] what was shown after the i-th command.
    /// </summary>
    public sealed class PhoneRun
    {
        public PhoneRun(ToolServerProcess server, string dataDir, params string[] commands)
            : this(server, dataDir, new Dictionary<string, string>(), commands)
        {
        }

        public PhoneRun(ToolServerProcess server, string dataDir, Dictionary<string, string> settings, params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", $"exec \"{Path.Combine(AppContext.BaseDirectory, "Mellavio.Phone.dll")}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            // With a null server, both URLs point at a fixed loopback address, where the tests
            // expect requests to be refused.
            start.Environment["MELLAVIO_PROD_URL"] = server?.ProdUrl ?? "http://127.0.0.1:9/";
            start.Environment["MELLAVIO_DEV_URL"] = server?.DevUrl ?? "http://127.0.0.1:9/";
            start.Environment["MELLAVIO_DATA_DIR"] = dataDir;
            start.Environment["MELLAVIO_APP_BUILD"] = "12";
            foreach (var setting in settings)
                start.Environment[setting.Key] = setting.Value;

            using var process = Process.Start(start);
            // Standard error is read in the background from the start, so it is collected while
            // standard output is read below.
            var errors = process.StandardError.ReadToEndAsync();
            foreach (var command in commands.Append("quit"))
                process.StandardInput.WriteLine(command);
            process.StandardInput.Close();
            Output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Errors = errors.Result;

            var screens = new List<string>();
            var current = new List<string>();
            foreach (var line in Output.Split('\n'))
            {
                // Each "> " line starts a new screen and stays as that screen's first line, so a
                // screen holds the echoed command and what followed it.
                if (line.StartsWith("> "))
                {
                    screens.Add(string.Join("\n", current));
                    current.Clear();
                }
                current.Add(line);
            }
            screens.Add(string.Join("\n", current));
            Screens = screens;
        }

        public string Output { get; }

        public string Errors { get; }

        public IReadOnlyList<string> Screens { get; }

        /// <summary>
        /// The final chunk follows the appended quit, so the chunk before it is the screen after
        /// the last given command. With no commands, that is Screens[0].
        /// </summary>
        public string Last => Screens[Screens.Count - 2];

        /// <summary>
        /// Reusing one directory in a later run keeps its stored account, tools and transaction
        /// queue.
        /// </summary>
        public static string NewDataDir() => Directory.CreateTempSubdirectory("mellavio-phone").FullName;
    }
}
