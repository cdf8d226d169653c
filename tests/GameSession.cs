/*
 * Runs the real player as a child dotnet process against a GameServer.Server in this process, for
 * end-to-end tests that type commands and read its printed lines. Stdout lines are gathered on the
 * process's reader thread into m_Lines under a lock. Send, Do, WaitFor and Show take LineCount
 * before they send, so they only match output that came after their own command. The constructor
 * starts the server before the player. Dispose asks the player to quit, kills it after 5 s, then
 * stops the server and deletes the copied folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One run of the program as a user runs it: the server stand-in in this process, the player as its own
    /// process in a copy of its folder (config.json given free loopback ports), commands on its stdin.
    /// </summary>
    public sealed class GameSession : IDisposable
    {
        private readonly GameServer.Server m_Server = new GameServer.Server();
        private readonly Process m_Player;
        /// <summary>
        /// Written by the output event on another thread and read by the test thread, so every
        /// access takes the lock on the list.
        /// </summary>
        private readonly List<string> m_Lines = new List<string>();
        private readonly string m_Dir;

        public GameSession(Func<string, string> editConfig = null)
        {
            string bin = AppContext.BaseDirectory;
            m_Dir = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Dir);
            // Copies only files whose names start with one of these assembly names and a dot, such
            // as Player.dll or GameMain.pdb.
            foreach (string file in Directory.GetFiles(bin).Where(f => Regex.IsMatch(Path.GetFileName(f),
                "^(Player|GameMain|HotFix|UnityEngine|Plugins|Google\\.Protobuf)\\.")))
            {
                File.Copy(file, Path.Combine(m_Dir, Path.GetFileName(file)));
            }
            // The player's base directory is m_Dir, so Resources.RootPath (BaseDirectory/Assets)
            // in the player points at this copy, and so does the edited config.json.
            CopyDir(Path.Combine(bin, "Assets"), Path.Combine(m_Dir, "Assets"));

            int tcpPort = FreePort(), udpPort = FreePort();
            string configPath = Path.Combine(m_Dir, "Assets", "config.json");
            // Replaces the number after "Server_Port": whatever whitespace comes between; if the
            // key is absent the text stays as it was.
            string config = Regex.Replace(File.ReadAllText(configPath), "\"Server_Port\":\\s*\\d+", "\"Server_Port\": " + tcpPort);
            config = Regex.Replace(config, "\"Room_Port\":\\s*\\d+", "\"Room_Port\": " + udpPort);
            // editConfig sees the text after the port rewrites, so a test can read or change the
            // new ports.
            File.WriteAllText(configPath, editConfig == null ? config : editConfig(config));
            // Started before the player, so the server is already listening when the player first
            // connects.
            m_Server.Start(tcpPort, udpPort, Path.Combine(bin, "Data"));

            m_Player = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(m_Dir, "Player.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
                WorkingDirectory = m_Dir,
            });
            m_Player.OutputDataReceived += (s, e) => { if (e.Data != null) lock (m_Lines) m_Lines.Add(e.Data); };
            m_Player.BeginOutputReadLine();
        }

        public GameServer.Server Server
        {
            get { return m_Server; }
        }

        public string Output
        {
            get { lock (m_Lines) return string.Join("\n", m_Lines); }
        }

        public void Send(string command)
        {
            m_Player.StandardInput.WriteLine(command);
            m_Player.StandardInput.Flush();
        }

        /// <summary>Waits until the output, after the given count of lines, holds the text.</summary>
        public bool WaitFor(string text, double seconds = 20, int fromLine = 0)
        {
            // Polls every 50 ms and returns false at the deadline rather than failing, so the
            // caller decides whether to assert.
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                lock (m_Lines)
                {
                    if (m_Lines.Skip(fromLine).Any(l => l.Contains(text))) return true;
                }
                Thread.Sleep(50);
            }
            return false;
        }

        public int LineCount
        {
            get { lock (m_Lines) return m_Lines.Count; }
        }

        /// <summary>Sends a command and waits for the output it leads to.</summary>
        public void Do(string command, string expect, double seconds = 20)
        {
            // Counting lines before Send keeps an older line with the same text from satisfying
            // the wait.
            int from = LineCount;
            Send(command);
            Assert.True(WaitFor(expect, seconds, from), "no '" + expect + "' after '" + command + "':\n" + Output);
        }

        /// <summary>The screen as the player's show prints it.</summary>
        public string Show()
        {
            int from = LineCount;
            Send("show");
            // A marker command: its echo, "> wait 0.05", ends the output of show.
            Send("wait 0.05");
            Assert.True(WaitFor("> wait 0.05", 20, from));
            lock (m_Lines)
            {
                List<string> lines = m_Lines.Skip(from).ToList();
                // If "> show" is not found, IndexOf gives -1 and start becomes 0, so every line
                // after from is kept up to the marker.
                int start = lines.IndexOf("> show") + 1;
                return string.Join("\n", lines.Skip(start).TakeWhile(l => l != "> wait 0.05"));
            }
        }

        /// <summary>Shows the screen until it holds the text.</summary>
        public string ShowWhen(string text, double seconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            string screen;
            // The loop body is empty because each Show already waits for its marker; after the
            // deadline Assert.Contains reports the last screen.
            while (!(screen = Show()).Contains(text) && DateTime.Now < end) { }
            Assert.Contains(text, screen);
            return screen;
        }

        /// <summary>A session whose server reads Player.json with the given (from, to) replacements.</summary>
        public static GameSession WithPlayer(params string[] edits)
        {
            return WithData("Player.json", edits);
        }

        /// <summary>A session whose server reads the data file with the given (from, to) replacements.</summary>
        public static GameSession WithData(string file, params string[] edits)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Data", file);
            string org = File.ReadAllText(path), data = org;
            // edits holds (from, to) pairs; each from must occur in the current text, and an odd
            // count makes edits[i + 1] throw.
            for (int i = 0; i < edits.Length; i += 2)
            {
                Assert.Contains(edits[i], data);
                data = data.Replace(edits[i], edits[i + 1]);
            }
            File.WriteAllText(path, data);
            // The original text is written back as soon as the constructor returns, so the edited
            // file is on disk only while the session starts.
            try { return new GameSession(); }
            finally { File.WriteAllText(path, org); }
        }

        /// <summary>Starts and logs in as the account; the lobby is up when it returns.</summary>
        public void Login(string account)
        {
            // Waits for the player's start line before typing, so the account is not sent before
            // the login window exists.
            Assert.True(WaitFor("HotFixMain Start"), Output);
            Send("type ipf_account " + account);
            Do("click bt_login", "LoadUIWindowGameHall_Window");
            Assert.True(WaitFor("DestroyUI Login_Window"), Output);
        }

        public void Dispose()
        {
            try
            {
                // Send throws if the player has already exited; the catch lets the server stop and
                // the folder be deleted all the same.
                Send("quit");
                // Kill(true) ends the whole process tree of the player.
                if (!m_Player.WaitForExit(5000)) m_Player.Kill(true);
            }
            catch (Exception)
            {
            }
            m_Server.Stop();
            try { Directory.Delete(m_Dir, true); } catch (Exception) { }
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick a free port; stopping the listener releases it for the
            // caller.
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            return port;
        }

        private static void CopyDir(string from, string to)
        {
            foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
            {
                // Builds each target path by swapping the from prefix for to; creating every
                // directory first gives each File.Copy a folder to write into.
                Directory.CreateDirectory(dir.Replace(from, to));
            }
            // Made on its own because GetDirectories returns nothing for a source with no
            // subfolders.
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                File.Copy(file, file.Replace(from, to));
            }
        }
    }
}
