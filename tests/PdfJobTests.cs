/*
 * Runs the program end to end against the timestamp server that ProgramFixture starts, then
 * inspects the files it writes. Success cases check that the input bytes survive as a prefix, that
 * the last /DocTimeStamp dictionary records the mapped seal settings, and that the extracted token
 * verifies over the covered file. Failure cases check a fixed exit code and that no output file is
 * left. Each test gets a fresh folder holding a two-page input, and the shared registry is reset
 * before it runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace PDFTimestampTypeA.Tests
{
    /// <summary>
    /// The PDF jobs: timestamps with and without a seal, encrypted input, extension and extraction.
    /// </summary>
    [Collection("program")]
    public class PdfJobTests
    {
        private readonly ProgramFixture _f;
        private readonly string _dir;
        private readonly string _pdf;

        public PdfJobTests(ProgramFixture fixture)
        {
            _f = fixture;
            // xUnit builds a new instance for each test, so this resets the shared registry before
            // every test. SetRegistry rewrites the whole value set, which drops any other value.
            _f.SetRegistry(("ANRetry", 0));
            _dir = _f.NewDirectory();
            _pdf = Path.Combine(_dir, "in.pdf");
            // The second page is only 200 by 100 points, small enough that the position tests
            // below can place a seal off it.
            ProgramFixture.WritePdf(_pdf, (595, 842), (200, 100));
        }

        private string Out(string name = "out.pdf") => Path.Combine(_dir, name);

        /// <summary>
        /// Extra options go after -out. The -ltv test puts its flag in front of these arguments
        /// instead.
        /// </summary>
        private string[] Stamp(string input, string output, params string[] more) =>
            new[] { "-url", _f.Url, "-login", ProgramFixture.User, "-pass", ProgramFixture.Password, "-in", input, "-out", output }.Concat(more).ToArray();

        /// <summary>The numbers that the last document timestamp in path records.</summary>
        private static Dictionary<string, int> Recorded(string path)
        {
            // Latin-1 maps each byte to one character, so binary streams decode without loss and
            // string offsets equal byte offsets.
            string text = Encoding.Latin1.GetString(File.ReadAllBytes(path));
            // Takes the last timestamp dictionary, which is the one the newest run appended. A
            // file with none makes LastIndexOf return -1, and Substring then throws, which fails
            // the test.
            string dict = text.Substring(text.LastIndexOf("/Type /DocTimeStamp", StringComparison.Ordinal));
            dict = dict.Substring(0, dict.IndexOf("endobj", StringComparison.Ordinal));
            // Keeps only name-integer pairs followed by another key or by the dictionary end. For
            // example, "/Page 1 /Unit 2 >>" gives Page 1 and Unit 2, while entries with array,
            // string or name values are skipped.
            return Regex.Matches(dict, @"/(\w+) (-?\d+)(?= /| >>)").ToDictionary(m => m.Groups[1].Value, m => int.Parse(m.Groups[2].Value));
        }

        private static int CountTimestamps(string path) =>
            Regex.Matches(Encoding.Latin1.GetString(File.ReadAllBytes(path)), "/Type /DocTimeStamp").Count;

        /// <summary>Extracts the last token of stamped and checks that it covers covered.</summary>
        private void AssertLastTokenCovers(string stamped, string covered)
        {
            // A fresh name for each call keeps the tokens from several extractions in one test
            // apart.
            string token = Out(Guid.NewGuid().ToString("N") + ".tst");
            Assert.Equal(0, _f.Run("-extract", "-in", stamped, "-out", token));
            _f.AssertTokenVerifies(covered, token);
        }

        private string Encrypt(string user, string owner)
        {
            string encrypted = Out("encrypted.pdf");
            // 256-bit encryption with --modify=none gives the user and owner passwords different
            // rights, which the password tests tell apart by exit codes 6 and 7.
            ProgramFixture.Command("qpdf", "--encrypt", user, owner, "256", "--modify=none", "--", _pdf, encrypted);
            return encrypted;
        }

        [Fact]
        public void SealStamp_AppendsATimestampOverTheInput_WithTheSettingsAsCmdArgsMapsThem()
        {
            // Options are mapped, not copied: -page 2 is recorded as Page 1, -type 2 as
            // ImprintType 3, -time 3 as TimeFormat 4, -utc as TimeZone 10 and /LI as Linkable 1.
            Assert.Equal(0, _f.Run(Stamp(_pdf, Out(), "-type", "2", "-page", "2", "-x", "10", "-y", "20", "-unit", "2",
                "-startpoint", "2", "-penetrate", "3", "-date", "6", "-time", "3", "/LI", "-utc")));

            byte[] input = File.ReadAllBytes(_pdf);
            // The output must begin with the unchanged input bytes, so the timestamp is added
            // after them rather than by rewriting the file.
            Assert.Equal(input, File.ReadAllBytes(Out()).Take(input.Length));
            ProgramFixture.Command("qpdf", "--check", Out());
            AssertLastTokenCovers(Out(), _pdf);
            var recorded = Recorded(Out());
            // ByteRange is left out of the comparison because it depends on file offsets, not on
            // the settings.
            Assert.Equal(new Dictionary<string, int>
            {
                ["TimeZone"] = 10, ["ImprintType"] = 3, ["Transparency"] = 3, ["Page"] = 1, ["Unit"] = 2, ["Origin"] = 2,
                ["X"] = 10, ["Y"] = 20, ["DateFormat"] = 13, ["TimeFormat"] = 4, ["Linkable"] = 1,
            }, recorded.Where(p => p.Key != "ByteRange").ToDictionary(p => p.Key, p => p.Value));
        }

        [Fact]
        public void SealDefaults_AreTheJapaneseTimeZoneAndCmdArgsDefaults()
        {
            Assert.Equal(0, _f.Run(Stamp(_pdf, Out(), "-type", "1", "-date", "0", "-time", "0", "-page", "1")));

            var recorded = Recorded(Out());
            // Without -utc the time zone is 22. -type 1, -page 1, -date 0 and -time 0 give
            // ImprintType 2, Page 0, DateFormat 1 and TimeFormat 1, and Linkable is 0 without /LI.
            Assert.Equal((22, 2, 0, 1, 1, 0), (recorded["TimeZone"], recorded["ImprintType"], recorded["Page"], recorded["DateFormat"], recorded["TimeFormat"], recorded["Linkable"]));
        }

        [Theory]
        [InlineData("-docts")]
        [InlineData("-not_visible")]
        public void DocumentOrInvisibleTimestamp_HasNoSeal(string option)
        {
            Assert.Equal(0, _f.Run(Stamp(_pdf, Out(), option)));

            // Both options record ImprintType 1, one below the 2 that -type 1 gives.
            Assert.Equal(1, Recorded(Out())["ImprintType"]);
            AssertLastTokenCovers(Out(), _pdf);
        }

        [Fact]
        public void EncryptedInput_IsStampedWithTheRightPassword_AndWrongOnesFail()
        {
            string encrypted = Encrypt("usr", "own");

            Assert.Equal(0, _f.Run(Stamp(encrypted, Out(), "-secowner", "own")));
            // The token covers the encrypted input as given. The qpdf check with the owner
            // password then shows that the output is still encrypted with it.
            AssertLastTokenCovers(Out(), encrypted);
            ProgramFixture.Command("qpdf", "--password=own", "--check", Out());
            // A wrong user password returns 6 and leaves no output file behind.
            Assert.Equal(6, _f.Run(Stamp(encrypted, Out("wrong.pdf"), "-secuser", "bad")));
            Assert.False(File.Exists(Out("wrong.pdf")));
        }

        [Fact]
        public void PasswordRows_AreTriedInOrder_AndTheLastRowDecides()
        {
            string encrypted = Encrypt("usr", "own");
            string list = Out("pw.txt");

            File.WriteAllLines(list, new[] { "bad", "own", "usr" });
            // This run exits 0 even though the last row is the user password alone, which ends
            // with 7 when it is last after a bad row.
            Assert.Equal(0, _f.Run(Stamp(encrypted, Out("list.pdf"), "-pwlist", list)));
            // The user password alone may not change this document; a later wrong row decides.
            File.WriteAllLines(list, new[] { "bad", "usr" });
            Assert.Equal(7, _f.Run(Stamp(encrypted, Out("owner.pdf"), "-pwlist", list)));
            File.WriteAllLines(list, new[] { "usr", "bad" });
            // Swapping the rows changes the result to 6, the wrong-password code from the test
            // above, instead of 7.
            Assert.Equal(6, _f.Run(Stamp(encrypted, Out("user.pdf"), "-pwlist", list)));
        }

        [Fact]
        public void DefaultPasswordList_BesideTheExe_IsUsed()
        {
            string encrypted = Encrypt("usr", "own");
            // No -pwlist or password option is given, so the rows come from this file beside the
            // exe. The finally block deletes it so that later tests sharing the program folder
            // don't read it.
            string list = Path.Combine(_f.ProgramDirectory, "PDFTimeStampTypeA-PW.txt");
            File.WriteAllLines(list, new[] { "own" });
            try
            {
                Assert.Equal(0, _f.Run(Stamp(encrypted, Out())));
            }
            finally
            {
                File.Delete(list);
            }
        }

        [Fact]
        public void ExtensionTimestamp_AddsOneOverTheStampedPdf_AndNeedsATimestamp()
        {
            Assert.Equal(0, _f.Run(Stamp(_pdf, Out("stamped.pdf"), "-docts")));

            // -ltv goes in front of the usual stamping arguments. The output then holds the
            // earlier document timestamp plus a new one, whose token covers the whole stamped
            // file.
            Assert.Equal(0, _f.Run(new[] { "-ltv" }.Concat(Stamp(Out("stamped.pdf"), Out())).ToArray()));
            Assert.Equal(2, CountTimestamps(Out()));
            AssertLastTokenCovers(Out(), Out("stamped.pdf"));
            // An input with no timestamp cannot be extended: the run exits 9 and writes no output
            // file.
            Assert.Equal(9, _f.Run(new[] { "-ltv" }.Concat(Stamp(_pdf, Out("unstamped.pdf"))).ToArray()));
            Assert.False(File.Exists(Out("unstamped.pdf")));
        }

        [Fact]
        public void Extract_OfAPdfWithoutTimestamp_SucceedsAndWritesNothing()
        {
            // Extraction with nothing to extract still exits 0, so the missing file, not the exit
            // code, shows that there was no token.
            Assert.Equal(0, _f.Run("-extract", "-in", _pdf, "-out", Out("token.tst")));
            Assert.False(File.Exists(Out("token.tst")));
        }

        [Fact]
        public void ExistingOutput_IsKeptWithNotOverwrite_AndReplacedWithout()
        {
            File.WriteAllText(Out(), "existing");

            // -not_overwrite turns an existing output file into exit 8 and leaves its contents
            // untouched.
            Assert.Equal(8, _f.Run(Stamp(_pdf, Out(), "-not_overwrite")));
            Assert.Equal("existing", File.ReadAllText(Out()));
            Assert.Equal(0, _f.Run(Stamp(_pdf, Out())));
            // A single timestamp shows that the old content was replaced rather than stamped onto.
            Assert.Equal(1, CountTimestamps(Out()));
        }

        [Theory]
        [InlineData(4, "-page", "0")]
        [InlineData(5, "-page", "2", "-x", "201", "-unit", "2")]
        [InlineData(5, "-page", "9", "-y", "36", "-unit", "1")]
        public void SealPosition_MustLieOnAnExistingPage(int exitCode, params string[] seal)
        {
            Assert.Equal(exitCode, _f.Run(Stamp(_pdf, Out(), seal)));
            Assert.False(File.Exists(Out()));
        }
    }
}
