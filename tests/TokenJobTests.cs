/*
 * Runs the timestamp program as a separate process through the shared fixture, building -an
 * command lines that hash a data file and write a timestamp token. Each test then checks the exit
 * status, the token (verified by the fixture and read back with openssl), the Shift JIS message
 * file or the log. The constructor gives every test a fresh directory, a unique data file and a
 * registry with retries turned off. The "program" collection keeps these tests from running in
 * parallel with each other, which matters because they all change registry settings through the
 * one fixture.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace PDFTimestampTypeA.Tests
{
    /// <summary>
    /// The command line, the data-file token jobs (-an) and failure reporting.
    /// </summary>
    [Collection("program")]
    public class TokenJobTests
    {
        /// <summary>
        /// Library error codes; with -asdtserr the program is expected to exit with their negation.
        /// </summary>
        private const int ErrServerAuth = 1214;
        private const int CommTimeExceeded = 10;
        private const int CommConnectionRefused = 12;

        private readonly ProgramFixture _f;
        private readonly string _dir;
        private readonly string _data;

        static TokenJobTests()
        {
            // On .NET Core, code pages such as Shift JIS are unavailable until this provider is
            // registered, so ShiftJis would throw without it; the static constructor runs before
            // the first test instance.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public TokenJobTests(ProgramFixture fixture)
        {
            _f = fixture;
            // With retries off, a failing run returns at once instead of waiting between attempts;
            // tests that need other registry values set this again.
            _f.SetRegistry(("ANRetry", 0));
            _dir = _f.NewDirectory();
            _data = Path.Combine(_dir, "data.txt");
            // The Guid makes each test's data distinct, so a token is only accepted if it covers
            // this exact file.
            File.WriteAllText(_data, "data to stamp " + Guid.NewGuid());
        }

        private string[] Token(string login, string password, string tst, params string[] more) =>
            TokenFrom(_f.Url, login, password, tst, more);

        private string[] TokenFrom(string url, string login, string password, string tst, params string[] more)
        {
            // Extra options go after -tst, so a test can add flags without repeating the required
            // ones.
            var args = new List<string> { "-an", "-url", url, "-login", login, "-pass", password, "-f", _data, "-tst", tst };
            args.AddRange(more);
            return args.ToArray();
        }

        private static string ShiftJis(string path) => File.ReadAllText(path, Encoding.GetEncoding("shift_jis"));

        [Fact]
        public void UnknownOption_ExitsMinusOne_AndWritesNoErrorFile()
        {
            string errfile = Path.Combine(_dir, "err.txt");

            // A -1 exit status appears as 255, since a process status keeps only its low 8 bits;
            // no error file is expected because the failure comes before any job runs.
            Assert.Equal(255, _f.Run("-an", "-bogus", "-errfile", errfile));
            Assert.False(File.Exists(errfile));
        }

        [Fact]
        public void DataFileToken_IsAnRfc3161TokenOverSha256OfTheData()
        {
            string tst = Path.Combine(_dir, "out.tst");

            Assert.Equal(0, _f.Run(Token(ProgramFixture.User, ProgramFixture.Password, tst)));
            _f.AssertTokenVerifies(_data, tst);
            // openssl prints the token's message imprint algorithm, which shows SHA-256 is used
            // when no hash option is given.
            Assert.Contains("Hash Algorithm: sha256", ProgramFixture.Command("openssl", "ts", "-reply", "-in", tst, "-token_in", "-text"));

            // A token that can't be written is a failure, not a success with no file.
            string unwritable = Path.Combine(_dir, "missing", "out.tst");
            // The "missing" directory is never created, so writing the token must fail.
            Assert.Equal(ProgramFixture.Exit(20100), _f.Run(Token(ProgramFixture.User, ProgramFixture.Password, unwritable)));
            Assert.False(File.Exists(unwritable));
        }

        [Fact]
        public void Sha512_GivesASha512Imprint()
        {
            string tst = Path.Combine(_dir, "out.tst");

            Assert.Equal(0, _f.Run(Token(ProgramFixture.User, ProgramFixture.Password, tst, "-sha512")));
            _f.AssertTokenVerifies(_data, tst);
            Assert.Contains("Hash Algorithm: sha512", ProgramFixture.Command("openssl", "ts", "-reply", "-in", tst, "-token_in", "-text"));
        }

        [Fact]
        public void ConnectionTest_WritesTheTokenWithoutAPacingContext()
        {
            // An invalid pacing setting makes the context fail, so only a run that makes none passes.
            var env = new Dictionary<string, string> { ["SYNCTS_INTERVAL_MS"] = "invalid" };
            string tst = Path.Combine(_dir, "test.tst");

            // Only the -test run is expected to pass with the invalid setting; the second run
            // shows that a normal job does read it and fails.
            Assert.Equal(0, _f.Run(env, Token(ProgramFixture.User, ProgramFixture.Password, tst, "-test")));
            _f.AssertTokenVerifies(_data, tst);
            Assert.Equal(ProgramFixture.Exit(20300), _f.Run(env, Token(ProgramFixture.User, ProgramFixture.Password, Path.Combine(_dir, "other.tst"))));
        }

        [Fact]
        public void LibraryCodes_AreNegated_AndACommunicationErrorComesFirst()
        {
            string tst = Path.Combine(_dir, "out.tst");
            string refused = $"http://127.0.0.1:{ProgramFixture.FreePort()}/";

            // Without -asdtserr a failed request gives the generic status 9; with it, the library
            // code comes back negated, and a refused connection gives the communication code even
            // though the credentials are valid.
            Assert.Equal(0, _f.Run(Token(ProgramFixture.User, ProgramFixture.Password, tst, "-asdtserr")));
            Assert.Equal(ProgramFixture.Exit(-ErrServerAuth), _f.Run(Token(ProgramFixture.User, "wrong", tst, "-asdtserr")));
            Assert.Equal(9, _f.Run(Token(ProgramFixture.User, "wrong", tst)));
            Assert.Equal(ProgramFixture.Exit(-CommConnectionRefused),
                _f.Run(TokenFrom(refused, ProgramFixture.User, ProgramFixture.Password, tst, "-asdtserr")));
        }

        [Fact]
        public void RetryableFailure_WithANRetryZero_GivesUpAtOnce()
        {
            string refused = $"http://127.0.0.1:{ProgramFixture.FreePort()}/";
            var watch = Stopwatch.StartNew();

            // The port is expected to have no listener, so the connection is refused and the job
            // should give up without retrying.
            Assert.Equal(9, _f.Run(TokenFrom(refused, ProgramFixture.User, ProgramFixture.Password, Path.Combine(_dir, "out.tst"))));
            // Each retry would first wait ten seconds.
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(8), watch.Elapsed.ToString());
        }

        [Fact]
        public void ANTimeout_EndsARequestTheServerLeavesUnanswered()
        {
            // The listener accepts connections at the socket level but never reads or replies, so
            // only the one-second ANTimeout can end the request; port 0 lets the OS choose a free
            // port.
            _f.SetRegistry(("ANRetry", 0), ("ANTimeout", 1));
            var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                string url = $"http://127.0.0.1:{((System.Net.IPEndPoint)silent.LocalEndpoint).Port}/";
                var watch = Stopwatch.StartNew();

                Assert.Equal(ProgramFixture.Exit(-CommTimeExceeded),
                    _f.Run(TokenFrom(url, ProgramFixture.User, ProgramFixture.Password, Path.Combine(_dir, "out.tst"), "-asdtserr")));
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(8), watch.Elapsed.ToString());
            }
            finally
            {
                silent.Stop();
            }
        }

        [Fact]
        public void Failure_WritesTheShiftJisMessageFile_AndTheLog()
        {
            // ANDebug is turned on so that the log receives the Info line checked below.
            _f.SetRegistry(("ANRetry", 0), ("ANDebug", 1));
            string errfile = Path.Combine(_dir, "err.txt");
            string logdir = Path.Combine(_dir, "log");

            Assert.Equal(9, _f.Run(Token(ProgramFixture.User, "wrong", Path.Combine(_dir, "out.tst"), "-errfile", errfile, "-logdir", logdir)));
            Assert.Equal("ユーザー認証に失敗しました。", ShiftJis(errfile));
            // Assert.Single requires exactly one log file in the fresh log directory.
            string log = File.ReadAllText(Assert.Single(Directory.GetFiles(logdir, "PDFTimestampTypeA_*.log")));
            Assert.Contains("[Error], TST取得,1214,ユーザー認証に失敗しました。", log);
            // The log records the ANRetry value, 0 here.
            Assert.Contains("[Info], retry max : 0", log);
        }

        [Fact]
        public void BasicAuthFile_GivesTheUserId_AndRejectsBadFormats()
        {
            // Program's fixed file under CommonApplicationData, which is /usr/share under Mono.
            string file = "/usr/share/NorleRix/PscanServ/TimestampBasicAuth.txt";
            // The login mixes forward slashes and backslashes, and the program is expected to
            // resolve it to the file above.
            string login = @"/usr/share/NorleRix\PscanServ\TimestampBasicAuth.txt";
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            try
            {
                string tst = Path.Combine(_dir, "out.tst");
                // A comment line, a blank line and spaces around "=" are all accepted in a good
                // file.
                File.WriteAllText(file, "# Basic\n\nid = " + ProgramFixture.User + "\n");
                Assert.Equal(0, _f.Run(Token(login, ProgramFixture.Password, tst)));
                _f.AssertTokenVerifies(_data, tst);

                // A line without "=" and a key other than "id" must both be rejected with 255.
                File.WriteAllText(file, "id\n");
                Assert.Equal(255, _f.Run(Token(login, ProgramFixture.Password, tst)));
                File.WriteAllText(file, "user = " + ProgramFixture.User + "\n");
                Assert.Equal(255, _f.Run(Token(login, ProgramFixture.Password, tst)));
            }
            finally
            {
                // Removes the whole created tree so later runs start without the file.
                Directory.Delete("/usr/share/NorleRix", true);
            }
        }

        [Fact]
        public void LicenceFileLogin_IsRefused_WithItsMessage()
        {
            string licence = Path.Combine(_dir, "client.lic");
            File.WriteAllText(licence, "licence");
            string errfile = Path.Combine(_dir, "err.txt");

            // The login is built as a UNC-style path, e.g. "/tmp/d/client.lic" becomes
            // "\\tmp\d\client.lic"; a licence-file login must be refused with status 20700.
            Assert.Equal(ProgramFixture.Exit(20700), _f.Run(Token(@"\\" + licence.TrimStart('/').Replace('/', '\\'), "X", Path.Combine(_dir, "out.tst"), "-errfile", errfile)));
            Assert.Equal("ライセンスファイル認証に失敗しました。", ShiftJis(errfile));
        }

        [Fact]
        public void Proxy_CarriesTheRequest()
        {
            int port = ProgramFixture.FreePort();
            string log = Path.Combine(_dir, "tinyproxy.log");
            string config = Path.Combine(_dir, "tinyproxy.conf");
            // The proxy accepts only local clients that send the puser/ppass credentials, and it
            // logs each connection so the request can be checked afterwards.
            File.WriteAllText(config, $"Port {port}\nListen 127.0.0.1\nAllow 127.0.0.1\nTimeout 30\nBasicAuth puser ppass\nLogFile \"{log}\"\nLogLevel Connect\n");
            using (var proxy = Process.Start(new ProcessStartInfo("tinyproxy", $"-d -c {config}") { UseShellExecute = false, RedirectStandardError = true }))
            {
                try
                {
                    var watch = Stopwatch.StartNew();
                    // The log file appearing is used as a sign that the proxy is ready; after 10
                    // seconds the test goes on anyway and fails if the proxy is not up.
                    while (!File.Exists(log) && watch.Elapsed < TimeSpan.FromSeconds(10))
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                    string tst = Path.Combine(_dir, "out.tst");

                    Assert.Equal(0, _f.Run(Token(ProgramFixture.User, ProgramFixture.Password, tst, "-proxy_addr", $"127.0.0.1:{port}", "-proxy_user", "puser", "-proxy_pass", "ppass")));
                    _f.AssertTokenVerifies(_data, tst);
                    // A proxied request names the absolute URL, so this line appears in the proxy
                    // log only if the request went through the proxy.
                    Assert.Contains("POST " + _f.Url, File.ReadAllText(log));
                }
                finally
                {
                    // -d keeps tinyproxy running in the foreground, so it has to be killed
                    // explicitly.
                    proxy.Kill();
                }
            }
        }
    }
}
