/*
 * Runs the Player host in a new dotnet child process on each Run call and points it at a data
 * directory unique to the session, so saved prefs carry over between runs of one session but not
 * between sessions; Dispose deletes that directory.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Game.Tests
{
    /// <summary>Runs the Player host as a user would: a fresh process fed commands, its output read back.</summary>
    public sealed class PlayerSession : IDisposable
    {
        /// <summary>
        /// A new temp directory name for each session, created by the host when it saves.
        /// </summary>
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "math24-" + Guid.NewGuid().ToString("N"));

        public string Run(string commands, bool log = false, string workingDirectory = null)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll") + (log ? " --log" : ""))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = workingDirectory ?? AppContext.BaseDirectory,
            };
            info.Environment["PERSISTENT_DATA_PATH"] = DataPath;
            using (Process p = Process.Start(info))
            {
                // Semicolons separate commands and a final quit ends the host; closing stdin also
                // signals end of input.
                p.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
                p.StandardInput.Close();
                // Reading all output before waiting keeps a full output pipe from blocking the
                // child's exit.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        public void Dispose()
        {
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}
