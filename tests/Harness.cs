/*
 * Starts the test stubs as Mono child processes and talks to them over redirected standard
 * streams. MonoProcess builds each stub's path from the repository root and the test build's
 * configuration, passes environment name, value pairs and owns the process until Dispose kills it.
 * TestServer picks a free loopback port, starts the server stub on a data folder and blocks until
 * the server reports that it is listening. Phone starts the device stub pointed at that server and
 * trades one typed command for one screen, reading each screen up to an end marker line.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace EvveNix.Tests
{
    /// <summary>
    /// Runs a built program of the repository under Mono with its output read line by line.
    /// </summary>
    public abstract class MonoProcess : IDisposable
    {
        protected readonly Process process;

        protected MonoProcess(string project, string exe, string arguments, params string[] environment)
        {
            // With the tests built to bin/Release/net48, Configuration is Release, so the stub
            // runs from stubs/<project>/bin/Release/net48/<exe> under the repository root, with
            // the arguments after one space.
            var info = new ProcessStartInfo("mono", Path.Combine(RepoRoot, "stubs", project, "bin", Configuration, "net48", exe) + " " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            // Asks Mono to map file paths leniently for every child it starts.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Entries are read as name, value pairs, and the i + 1 bound skips an odd trailing
            // name. A later pair with the same name overwrites an earlier one, which lets callers
            // replace defaults.
            for (int i = 0; i + 1 < environment.Length; i += 2) info.EnvironmentVariables[environment[i]] = environment[i + 1];
            process = Process.Start(info);
            // Standard error is read in the background and thrown away, so the child's output
            // there cannot fill the pipe and stall it.
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
        }

        public static string RepoRoot
        {
            get
            {
                // Walks up from the test binaries until a folder holds the solution file, and the
                // stub paths hang off that folder.
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "EvveNix.slnx"))) dir = dir.Parent;
                return dir.FullName;
            }
        }

        static string Configuration
        {
            // The base directory is the framework folder, so its parent's name is the
            // configuration: Debug for bin/Debug/net48.
            get { return new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name; }
        }

        public static string NewFolder()
        {
            // The N format gives 32 hex digits without hyphens, so each call creates a new, empty
            // folder.
            string dir = Path.Combine(Path.GetTempPath(), "evvenix-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public void Dispose()
        {
            // Kills a child that is still running and waits up to five seconds for it. Any
            // exception is swallowed, so disposal cannot fail a test.
            try { if (!process.HasExited) process.Kill(); process.WaitForExit(5000); } catch (Exception) { }
        }
    }

    /// <summary>
    /// The replacement server on a free loopback port with a fresh database.
    /// </summary>
    public sealed class TestServer : MonoProcess
    {
        public readonly int Port;
        public readonly string DataDir;

        TestServer(int port, string dataDir) : base("Server", "Server.exe", "--port " + port + " --data " + dataDir)
        {
            Port = port;
            DataDir = dataDir;
            string line;
            // Skips startup lines until one contains Listening. A stream that closes first means
            // the server ended without starting.
            while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains("Listening")) { }
            if (line == null) throw new InvalidOperationException("the server did not start");
        }

        public static TestServer Start(string dataDir = null)
        {
            // Port 0 lets the system choose a free port, and the listener is stopped so the server
            // can bind that number.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return new TestServer(port, dataDir ?? NewFolder());
        }

        public string Url { get { return "http://127.0.0.1:" + Port; } }

        public string Get(string path)
        {
            // Returns the whole response body as a string. WebClient throws on an error status.
            using (var client = new WebClient()) return client.DownloadString(Url + path);
        }
    }

    /// <summary>
    /// The device with the app, driven by typed commands; each command returns the screen.
    /// </summary>
    public sealed class Phone : MonoProcess
    {
        public string Screen { get; private set; }

        /// <summary>
        /// The service URL and both social URLs point at the test server. The caller's pairs come
        /// after them and so can replace them.
        /// </summary>
        Phone(string dataDir, string url, string[] environment) : base("Device", "Device.exe", "--data " + dataDir,
            new[] { "EVVENIX_WSURL", url + "/Service.asmx", "EVVENIX_TWITTER_URL", url, "EVVENIX_FACEBOOK_URL", url }.Concat(environment).ToArray())
        {
            // Reads the first screen so that Screen is set before any command runs.
            Read();
        }

        /// <summary>
        /// Starts the app against the server (or against a closed port when there is none), with
        /// further environment variables as name, value pairs.
        /// </summary>
        public static Phone Start(TestServer server, string dataDir, params string[] environment)
        {
            return new Phone(dataDir, server != null ? server.Url : "http://127.0.0.1:9", environment);
        }

        public string Run(string command)
        {
            process.StandardInput.WriteLine(command);
            // Flushing hands the command to the device at once. Read then blocks until that
            // command's screen ends.
            process.StandardInput.Flush();
            return Read();
        }

        /// <summary>
        /// Lets the device run, a second at a time, until the screen shows the text.
        /// </summary>
        public string WaitFor(string text, int seconds = 60)
        {
            // Screen is checked before each wait, so no time passes if the text already shows.
            // After the limit the last screen is returned without an error, which leaves the check
            // to the caller's assertion.
            for (int i = 0; i < seconds && !Screen.Contains(text); i++) Run("wait 1");
            return Screen;
        }

        string Read()
        {
            var screen = new StringBuilder();
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && line != "-- end --") screen.AppendLine(line);
            // Lines are joined with the platform newline and the end marker is left out. If the
            // stream closes, whatever was read becomes the screen.
            Screen = screen.ToString();
            return Screen;
        }
    }
}
