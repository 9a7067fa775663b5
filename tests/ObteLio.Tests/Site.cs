/*
 * Wraps one running site for the tests. The constructor picks a fresh run folder in the temp
 * directory and a free loopback port, Start and Dispose run site.sh with start and stop, and Get,
 * Post and GetText send requests to that port. The HttpClient never follows redirects, so tests
 * see 301 and 302 responses themselves. Run passes the run, documentation and SDK folders, plus
 * each extra setting, to the script as environment variables. The assembly attribute turns off
 * parallel tests, so tests sharing these sites never overlap.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObteLio.Tests
{
    /// <summary>
    /// A site started the README's way (site.sh start) in a folder of its own.
    /// </summary>
    public sealed class Site : IDisposable
    {
        /// <summary>
        /// Found once, when the class is first used, by walking up from the test binaries' folder.
        /// </summary>
        public static readonly string Root = FindRoot();
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        public Site(params string[] settings)
        {
            this.RunDir = Path.Combine(Path.GetTempPath(), "obtelio-" + Guid.NewGuid().ToString("N"));
            this.Docs = Path.Combine(this.RunDir, "docs");
            this.Sdk = Path.Combine(this.RunDir, "sdk");
            this.Settings = settings;
            // Port 0 lets the system pick a free port. The listener is stopped right away so the
            // site can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            this.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
        }

        public string RunDir { get; }
        public string Docs { get; }
        public string Sdk { get; }
        public string App => Path.Combine(this.RunDir, "app");
        public int Port { get; }
        public string[] Settings { get; }
        public bool Started { get; private set; }

        public void Start()
        {
            var (code, output) = Run("start");
            // The script's combined output is the failure message, so a failed start shows why.
            Assert.True(code == 0, output);
            this.Started = true;
        }

        public HttpResponseMessage Get(string path, string host = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, $"http://127.0.0.1:{this.Port}{path}");
            // Overriding Host lets tests reach the host-based redirect rules while still
            // connecting to 127.0.0.1.
            if (host != null)
                request.Headers.Host = host;
            return this.client.SendAsync(request).Result;
        }

        public HttpResponseMessage Post(string path, Dictionary<string, string> form) => this.client.PostAsync($"http://127.0.0.1:{this.Port}{path}", new FormUrlEncodedContent(form)).Result;

        public string GetText(string path) => this.Get(path).Content.ReadAsStringAsync().Result;

        public void Write(string path, string text)
        {
            // Creates missing parent folders so tests can write into new folder trees in one call.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        public void Dispose()
        {
            Run("stop");
            // An IOException while deleting is ignored so disposal does not fail; the folder may
            // then be left behind.
            try { Directory.Delete(this.RunDir, true); } catch (IOException) { }
        }

        private (int, string) Run(string command)
        {
            // The port is passed as the script's second argument after the command.
            var start = new ProcessStartInfo("bash", $"site.sh {command} {this.Port}")
            {
                WorkingDirectory = Root,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.EnvironmentVariables["OBTELIO_RUN_DIR"] = this.RunDir;
            start.EnvironmentVariables["ObteLio_DocumentationPath"] = this.Docs;
            start.EnvironmentVariables["ObteLio_SdkDocsPath"] = this.Sdk;
            foreach (var setting in this.Settings)
                start.EnvironmentVariables["ObteLio_" + setting.Split('=')[0]] = setting.Split('=')[1];

            using (var process = Process.Start(start))
            {
                // Standard error is read in the background while standard output is read to the
                // end, so neither pipe can fill and stall the script.
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // The exit code is paired with standard output followed by standard error.
                return (process.ExitCode, output + error.Result);
            }
        }

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // If no parent folder holds site.sh, the walk goes past the root, dir becomes null,
            // and the loop throws.
            while (!File.Exists(Path.Combine(dir.FullName, "site.sh")))
                dir = dir.Parent;
            return dir.FullName;
        }
    }
}
