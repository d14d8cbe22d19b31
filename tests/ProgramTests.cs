using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Xunit;

namespace BrineRel.Tests
{
    /// <summary>Runs the form web service stand-in on the client endpoint's address while the tests run.</summary>
    public sealed class FormWebServiceStandIn : IDisposable
    {
        private readonly Process service = Process.Start(new ProcessStartInfo("dotnet")
        {
            ArgumentList = { Path.Combine(AppContext.BaseDirectory, "FormWebService.dll"), "alice", "s3cret" },
            RedirectStandardOutput = true,
        })!;

        public FormWebServiceStandIn() => service.StandardOutput.ReadLine();

        public void Dispose() => service.Kill();
    }

    public class ProgramTests : IClassFixture<FormWebServiceStandIn>
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own temporary folder
        /// and fresh input files.
        /// </summary>
        private readonly string folder = Directory.CreateTempSubdirectory().FullName;
        private readonly string control;
        private readonly string data;
        private readonly string response;

        public ProgramTests()
        {
            control = Write("control.xml", "<control>\n  <action>save</action>\n</control>\n");
            data = Write("data.xml", "<data><name>Anna</name><city/></data>");
            response = Path.Combine(folder, "response.xml");
        }

        [Fact]
        public void WrongArgumentCountPrintsUsageWithPasswordMasked()
        {
            (int exitCode, string output) = Run("alice", "s3cret", control);

            Assert.Equal(1, exitCode);
            Assert.Contains("ZALRAVIOESConsoleDemo username password controlxml.file dataxml.file response.file", output);
            Assert.Contains("********", output);
            Assert.DoesNotContain("s3cret", output);
        }

        [Fact]
        public void MissingInputFileExitsWith2()
        {
            Assert.Equal(2, Run("alice", "s3cret", control, Path.Combine(folder, "none.xml"), response).exitCode);
        }

        [Fact]
        public void SendsTheFormAndReplacesTheResponseFile()
        {
            // The old content is longer than the new answer, so any leftover bytes would show that
            // the file was overwritten in place instead of replaced.
            File.WriteAllText(response, "an earlier answer that is longer than the new one will be, to see it replaced whole");

            Assert.Equal(0, Run("alice", "s3cret", control, data, response).exitCode);
            string answer = "<processFormResult command=\"control\" form=\"data\" elements=\"3\" />";
            // The file must hold the UTF-16 little-endian byte order mark followed by the answer.
            Assert.Equal(Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes(answer)), File.ReadAllBytes(response));
        }

        /// <summary>
        /// The cases give a password the service rejects with 401, a response path in a folder that
        /// does not exist, and a control file that exists but cannot be read as a normal file.
        /// </summary>
        [Theory]
        [InlineData("wrong", "control.xml", "response.xml", 4)]
        [InlineData("s3cret", "control.xml", "no folder/response.xml", 5)]
        [InlineData("s3cret", "/proc/self/mem", "response.xml", 3)]
        public void FailuresExitWithTheirCode(string password, string controlFile, string responseFile, int expected)
        {
            // Path.Combine returns a rooted second argument unchanged, so /proc/self/mem is used
            // as given and does not end up inside the test folder.
            Assert.Equal(expected, Run("alice", password, Path.Combine(folder, controlFile), data, Path.Combine(folder, responseFile)).exitCode);
        }

        private string Write(string name, string content)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, content);
            return path;
        }

        private static readonly string program = typeof(ProgramTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
            .Single(attribute => attribute.Key == "ProgramPath").Value!;

        private static (int exitCode, string output) Run(params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono") { RedirectStandardOutput = true };
            start.ArgumentList.Add(program);
            // Each argument is added on its own, so "no folder/response.xml" stays one argument
            // even though it contains a space.
            args.ToList().ForEach(start.ArgumentList.Add);
            using Process process = Process.Start(start)!;
            // Standard output is read to the end before waiting. Waiting first could deadlock once
            // the pipe buffer fills.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return (process.ExitCode, output);
        }
    }
}
