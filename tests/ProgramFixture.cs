/*
 * Holds the state that every test in the "program" collection shares: one work folder containing
 * the Mono registry folder, the timestamp server's state, the pacing state file and each test's
 * own folder. The constructor resolves the program and stub folders, writes a first registry, then
 * starts the Python timestamp server and waits for the CA file path it prints. Run and Command
 * start child processes, drain their output and assert or mask the exit code. SetRegistry affects
 * only runs started after it, and Dispose kills the server before deleting the whole work folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PDFTimestampTypeA.Tests
{
    /// <summary>
    /// Starts the timestamp server stand-in on a free loopback port and runs the built exe under
    /// mono with MONO_IOMAP=all, a registry folder of its own and request pacing turned off.
    /// </summary>
    public sealed class ProgramFixture : IDisposable
    {
        public const string User = "alice";
        public const string Password = "secret";

        public string ProgramDirectory { get; }
        public string StubsDirectory { get; }
        public string WorkDirectory { get; }
        public string RegistryDirectory { get; }
        public string CaFile { get; }
        public string Url { get; }

        private readonly Process _server;

        public ProgramFixture()
        {
            // Folder paths come from AssemblyMetadata attributes of the test assembly. A missing
            // key throws KeyNotFoundException and stops the fixture.
            var metadata = typeof(ProgramFixture).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .ToDictionary(a => a.Key, a => a.Value);
            ProgramDirectory = Path.GetFullPath(metadata["ProgramDirectory"]);
            StubsDirectory = Path.GetFullPath(metadata["StubsDirectory"]);
            WorkDirectory = Directory.CreateTempSubdirectory("pdfts-tests-").FullName;
            RegistryDirectory = Path.Combine(WorkDirectory, "registry");
            // Writes a registry before the first test, so Run never starts the program without
            // values.xml in place.
            SetRegistry(("ANRetry", 0));

            int port = FreePort();
            Url = $"http://127.0.0.1:{port}/";
            // The server gets the port, the expected Basic credentials and a state folder inside
            // the work folder.
            _server = Process.Start(new ProcessStartInfo("python3")
            {
                ArgumentList = { Path.Combine(StubsDirectory, "tsa_server.py"), port.ToString(), User, Password, Path.Combine(WorkDirectory, "tsa") },
                RedirectStandardOutput = true,
                UseShellExecute = false,
            });
            // The server prints the CA file path as its first stdout line, and reading it blocks
            // the constructor until that line is written.
            CaFile = _server.StandardOutput.ReadLine();
        }

        public static int FreePort()
        {
            // Binding to port 0 lets the OS pick a free port, and stopping the listener at once
            // frees that port for the server to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Replaces the program's registry values (REG_DWORD) with the ones given.</summary>
        public void SetRegistry(params (string Name, int Value)[] values)
        {
            // Mono keeps each key as a folder with lower-case names and its values in values.xml.
            string key = Path.Combine(RegistryDirectory, "LocalMachine", "software", "wow6432node", "norlerix", "lib", "timestamp");
            Directory.CreateDirectory(key);
            var xml = new StringBuilder("<values>\n");
            foreach (var (name, value) in values)
            {
                xml.Append($"<value name=\"{name}\" type=\"int\">{value}</value>\n");
            }
            // The whole file is rewritten, so a value left out of the call is removed, not kept.
            // ("ANRetry", 0) yields one value element named ANRetry holding 0.
            File.WriteAllText(Path.Combine(key, "values.xml"), xml.Append("</values>\n").ToString());
        }

        /// <summary>
        /// A GUID name gives each test its own folder inside the work folder, so it is deleted
        /// along with it.
        /// </summary>
        public string NewDirectory() => Directory.CreateDirectory(Path.Combine(WorkDirectory, Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>Runs the program; returns its exit code modulo 256, as Linux reports it.</summary>
        public int Run(IDictionary<string, string> environment, params string[] args)
        {
            var start = new ProcessStartInfo("mono") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(ProgramDirectory, "PDFTimestampTypeA.exe"));
            foreach (var arg in args)
            {
                start.ArgumentList.Add(arg);
            }
            start.Environment["MONO_IOMAP"] = "all";
            // Mono reads the program's registry from MONO_REGISTRY_PATH. The pacing state file
            // lives in the work folder, so it goes away with it.
            start.Environment["MONO_REGISTRY_PATH"] = RegistryDirectory;
            start.Environment["SYNCTS_INTERVAL_MS"] = "0";
            start.Environment["SYNCTS_STATE_FILE"] = Path.Combine(WorkDirectory, "syncts.last");
            // A null environment means no extra variables. The caller's entries are applied last,
            // so they override the defaults above.
            foreach (var pair in environment ?? new Dictionary<string, string>())
            {
                start.Environment[pair.Key] = pair.Value;
            }
            using (var process = Process.Start(start))
            {
                // Both pipes are drained without being awaited, so a child that writes a lot
                // cannot fill a pipe and block during WaitForExit. The text itself is discarded.
                process.StandardOutput.ReadToEndAsync();
                process.StandardError.ReadToEndAsync();
                process.WaitForExit();
                // Masking keeps only the low byte, as Linux does: a result of 20000 arrives as 32,
                // and -1 as 255.
                return process.ExitCode & 0xFF;
            }
        }

        public int Run(params string[] args) => Run(null, args);

        /// <summary>Expected exit code for a program result, modulo 256.</summary>
        public static int Exit(int code) => code & 0xFF;

        /// <summary>Runs a command and returns its standard output and error; fails on a non-zero exit.</summary>
        public static string Command(string file, params string[] args)
        {
            var start = new ProcessStartInfo(file) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var arg in args)
            {
                start.ArgumentList.Add(arg);
            }
            using (var process = Process.Start(start))
            {
                // Standard error is read asynchronously while standard output is read to the end,
                // so neither pipe can fill up and stall the child.
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // The assertion message names the command and carries its error text.
                Assert.True(process.ExitCode == 0, $"{file} {string.Join(" ", args)}: {error.Result}");
                // Both streams are returned together, so a caller can search the text whichever
                // stream it was written to.
                return output + error.Result;
            }
        }

        /// <summary>Checks with openssl that token is an RFC 3161 token over data from the stand-in's TSA.</summary>
        public void AssertTokenVerifies(string data, string token)
        {
            // -token_in tells openssl that the input is a bare token rather than a full timestamp
            // response.
            Assert.Contains("Verification: OK", Command("openssl", "ts", "-verify", "-data", data, "-in", token, "-token_in", "-CAfile", CaFile));
        }

        /// <summary>Writes a small unencrypted PDF with pages of the sizes given (points).</summary>
        public static void WritePdf(string path, params (int Width, int Height)[] pages)
        {
            // Object 1 is the catalog and object 2 the page tree, so pages start at number 3. Two
            // pages give Kids [3 0 R 4 0 R] and /Size 5.
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                $"<< /Type /Pages /Kids [{string.Join(" ", pages.Select((_, i) => $"{i + 3} 0 R"))}] /Count {pages.Length} >>",
            };
            objects.AddRange(pages.Select(p => $"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {p.Width} {p.Height}] >>"));
            var pdf = new StringBuilder("%PDF-1.4\n");
            // ASCII output keeps one byte per character, so each StringBuilder length is the byte
            // offset that the xref table needs.
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = pdf.Length;
            // Entry 0 is the head of the free list. Each in-use entry is exactly 20 bytes: a
            // 10-digit offset, generation 00000 and n.
            pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            offsets.ForEach(o => pdf.Append($"{o:D10} 00000 n \n"));
            // startxref points at the xref keyword, whose position was recorded before the table
            // was appended.
            pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            File.WriteAllText(path, pdf.ToString(), Encoding.ASCII);
        }

        public void Dispose()
        {
            try
            {
                // Kill throws InvalidOperationException when the server has already exited.
                // Swallowing it lets the work folder still be deleted.
                _server.Kill();
            }
            catch (InvalidOperationException)
            {
            }
            // Deletes the registry, the server state and every test folder in one recursive call.
            Directory.Delete(WorkDirectory, true);
        }
    }

    /// <summary>
    /// Binds the "program" collection name used by the test classes to a single ProgramFixture,
    /// created before the collection's first test and disposed after its last.
    /// </summary>
    [CollectionDefinition("program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
