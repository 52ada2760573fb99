/*
 * Drives the game and its server as separate processes that a test types commands into and reads
 * output lines from. Run starts a process with redirected input and output and gathers its output
 * and error lines into one list as they arrive, under a lock. Expect moves a read cursor through
 * that list, so each line is matched at most once and waits are ordered. Do and Until are built on
 * Type and Expect, and Lobby uses them to take a new player through the nickname and guide
 * windows. The static helpers start the node server on a free loopback port and the game under
 * mono with SOCCER_SERVER pointing at that port.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

namespace Soccer.Tests
{
    // A process whose output lines the test reads and whose standard input it types into.
    public class Run : IDisposable
    {
        public static readonly string Repo = FindRepo();
        readonly Process process;
        readonly List<string> lines = new List<string>();
        /// <summary>
        /// The index of the first line Expect has not yet consumed; no line before it is ever
        /// matched again.
        /// </summary>
        int read;

        public Run(string file, string args, string folder, IDictionary<string, string> env)
        {
            var info = new ProcessStartInfo(file, args)
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // ProcessStartInfo starts with a copy of this process's environment, and each pair
            // given here adds to it or overrides a value.
            foreach (var pair in env)
                info.EnvironmentVariables[pair.Key] = pair.Value;
            process = Process.Start(info);
            // Output and error lines go into the same list in arrival order, so Expect sees both.
            // The handlers run on other threads, which is why Add takes the lock.
            process.OutputDataReceived += (s, e) => Add(e.Data);
            process.ErrorDataReceived += (s, e) => Add(e.Data);
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        void Add(string line)
        {
            // A null line marks the end of a stream and is dropped.
            if (line == null)
                return;
            lock (lines)
            {
                lines.Add(line);
                // Wakes any Expect blocked in Monitor.Wait so that it scans the new line.
                Monitor.PulseAll(lines);
            }
        }

        public void Type(string command)
        {
            process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
        }

        // Waits for the next output line (after those already read) that matches the pattern.
        public Match Expect(string pattern, int seconds = 30)
        {
            var regex = new Regex(pattern);
            var until = DateTime.Now.AddSeconds(seconds);
            lock (lines)
            {
                while (true)
                {
                    // Lines scanned without a match are consumed as well, so a later Expect never
                    // looks back at them.
                    for (; read < lines.Count; read++)
                    {
                        var m = regex.Match(lines[read]);
                        if (m.Success)
                        {
                            // Steps past the matching line so that the next Expect starts after
                            // it.
                            read++;
                            return m;
                        }
                    }
                    var left = until - DateTime.Now;
                    // The message carries the last 60 lines, or all of them when there are fewer:
                    // with 100 lines it shows indexes 40 to 99.
                    if (left <= TimeSpan.Zero)
                        throw new TimeoutException("no line matching /" + pattern + "/ in:\n" + string.Join("\n", lines.GetRange(Math.Max(0, lines.Count - 60), Math.Min(60, lines.Count))));
                    // Wait releases the lock, which lets Add append. It returns on a pulse or when
                    // the remaining time runs out, and the loop then scans again.
                    Monitor.Wait(lines, left);
                }
            }
        }

        // Types a command and waits for a line it prints.
        public Match Do(string command, string pattern, int seconds = 30)
        {
            Type(command);
            return Expect(pattern, seconds);
        }

        // Repeats a command (e.g. a `show`) until its output matches.
        public Match Until(string command, string pattern, int seconds = 30)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (true)
            {
                Type(command);
                try
                {
                    // Each try waits one second, so the command is retyped about once a second.
                    // The timeout is rethrown only once the overall deadline has passed, so the
                    // wait can run up to a second past it.
                    return Expect(pattern, 1);
                }
                catch (TimeoutException)
                {
                    if (DateTime.Now > until)
                        throw;
                }
            }
        }

        // A new player: signs up, takes the nickname, closes the first visit's guide and is in the lobby.
        public static Run Player(int port, string nickname, string folder = null, IDictionary<string, string> env = null)
        {
            var game = Game(port, folder, env);
            game.Lobby(nickname);
            return game;
        }

        // A game already started and signed up takes its nickname and closes the first visit's guide.
        public void Lobby(string nickname)
        {
            // Waits until the nickname window lists its Name_input field, then types the name into
            // it and sends the window its OK handler.
            Until("show WindowNickname(Clone)", "Name_input");
            Type("type Name_input " + nickname);
            Type("send WindowNickname(Clone) OnOk_nickname");
            Until("show WindowGuide(Clone)", "next_btn");
            Type("send WindowGuide(Clone) OnOK");
        }

        public bool Exited(int seconds)
        {
            return process.WaitForExit(seconds * 1000);
        }

        public void Dispose()
        {
            try
            {
                // HasExited and Kill throw InvalidOperationException once no running process is
                // attached. That exception is ignored because the process is already gone.
                if (!process.HasExited)
                    process.Kill();
            }
            catch (InvalidOperationException)
            {
            }
        }

        static string FindRepo()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs one folder per step. TrimEnd is needed because BaseDirectory ends in a slash,
            // and GetDirectoryName would otherwise only drop that slash and stay in the same
            // folder.
            while (!File.Exists(Path.Combine(dir, "Soccer.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port. The listener is stopped at once so
            // that the server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static string NewFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "soccer-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // The server stand-in (or another node server script) on a free loopback port.
        public static Run Server(out int port, string script = "stubs/server/server.js")
        {
            port = FreePort();
            var server = new Run("node", "\"" + Path.Combine(Repo, script) + "\"", Repo,
                new Dictionary<string, string> { { "PORT", port.ToString() } });
            // Blocks for up to 20 seconds until the server prints that it is listening on this
            // port.
            server.Expect(" on 127.0.0.1:" + port, 20);
            return server;
        }

        public static string Url(int port)
        {
            // An Engine.IO version 4 endpoint using the WebSocket transport, the address form
            // Socket.IO uses.
            return "ws://127.0.0.1:" + port + "/socket.io/?EIO=4&transport=websocket";
        }

        // The game, started in its own folder with its own PlayerPrefs file.
        public static Run Game(int port, string folder = null, IDictionary<string, string> env = null)
        {
            // SOCCER_SERVER goes in first, so a value for it in the caller's env replaces it.
            var vars = new Dictionary<string, string> { { "SOCCER_SERVER", "127.0.0.1:" + port } };
            if (env != null)
                foreach (var pair in env)
                    vars[pair.Key] = pair.Value;
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Soccer.exe");
            // Runs Soccer.exe from the test output folder under mono, in a new temporary folder
            // unless one is given, so that the default PlayerPrefs.txt starts empty there.
            return new Run("mono", "\"" + exe + "\"", folder ?? NewFolder(), vars);
        }
    }
}
