using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ApiServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;

namespace DORVIBEX.Web.Mobile.TORVEREL.Tests
{
    /// <summary>
    /// The README's start commands, run by a test: the server stand-in on a free loopback port, and the phone
    /// (stubs/AndroidHost) started in a process of its own with one install's data folder, fed a script of touches.
    /// </summary>
    public sealed class StandIns : IDisposable
    {
        private readonly WebApplication _server;

        public StandIns(params string[] serverOptions)
        {
            _server = ServerHost.Build(new[] { "--urls", "http://127.0.0.1:0" }.Concat(serverOptions).ToArray());
            _server.StartAsync().GetAwaiter().GetResult();
            ServerUrl = _server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            DataFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        public string ServerUrl { get; }

        /// <summary>The install: the same folder on each start is the same phone and app.</summary>
        public string DataFolder { get; }

        /// <summary>
        /// Starts the app, types the commands one per line and returns every screen the host printed.
        /// </summary>
        public string Start(params string[] commands) => Start(new string[0], commands);

        /// <summary>The same, with host options first (e.g. --location LAT,LON,ADDRESS).</summary>
        public string Start(string[] hostOptions, params string[] commands)
        {
            var host = Path.Combine(FindRepository(), "stubs", "AndroidHost", "bin", BuildConfiguration(), "net10.0", "AndroidHost.dll");
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var argument in new[] { host, "--data", DataFolder,
                "--setting", $"ApiBaseUrl={ServerUrl}/",
                "--setting", $"IdentityServerUrl={ServerUrl}/identity",
                "--setting", $"FeaturesUrl={ServerUrl}/features/feature-flags",
                "--setting", $"LanguageAssistanceDocumentUrl={ServerUrl}/~/media/Files/PDF/NVStandard15Taglines.ashx" }.Concat(hostOptions))
            {
                start.ArgumentList.Add(argument);
            }
            using (var process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
                process.StandardInput.Close();
                var screens = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(180000))
                {
                    process.Kill(true);
                }
                return screens.Result + error.Result;
            }
        }

        public void Dispose()
        {
            _server.StopAsync().GetAwaiter().GetResult();
            Directory.Delete(DataFolder, true);
        }

        internal static string FindRepository()
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(folder.FullName, "DORVIBEX.Web.Mobile.TORVEREL.sln")))
            {
                folder = folder.Parent;
            }
            return folder.FullName;
        }

        /// <summary>Debug or Release, as this test assembly was built (bin/CONFIGURATION/net10.0).</summary>
        private static string BuildConfiguration() => new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;
    }
}
