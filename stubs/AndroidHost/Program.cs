// Stands in for the phone's screen and touch: starts the app on the Android stand-in, prints each idle
// screen as text and turns typed commands (one per line on stdin) into touches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Android.App;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidHost
{
    /// <summary>
    /// The launcher: device options, the preloaded settings, the dialogs and the fingerprint prompt the
    /// user answers, and the loop: run the UI loop until idle, print the screen, read a command.
    /// </summary>
    public static class Program
    {
        /// <summary>MessagingCenter keeps subscribers weakly; this one lives as long as the host.</summary>
        static readonly object _subscriber = new object();

        /// <summary>Open dialogs (AlertArguments, ActionSheetArguments, PromptArguments); the first one is shown.</summary>
        public static readonly List<object> Dialogs = new List<object>();

        /// <summary>The fingerprint prompt waiting for a finger, if any.</summary>
        public static (string Text, TaskCompletionSource<bool> Answer)? Finger;

        public static int Main(string[] args)
        {
            var data = Path.Combine(Directory.GetCurrentDirectory(), "phone-data");
            var settings = new Dictionary<string, string>();
            for (int i = 0; i < args.Length; i++)
            {
                string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException(args[i] + " needs a value");
                switch (args[i])
                {
                    case "--data": data = Path.GetFullPath(Next()); break;
                    case "--setting":
                        var kv = Next().Split('=', 2);
                        settings[kv[0]] = kv.Length > 1 ? kv[1] : "";
                        break;
                    case "--location": SetLocation(Next()); break;
                    case "--place": AddPlace(Next()); break;
                    case "--deny-permissions": DeviceStandIn.DenyPermissions = true; break;
                    case "--no-fingerprint": DeviceStandIn.FingerprintEnrolled = false; break;
                    default:
                        Console.Error.WriteLine("usage: AndroidHost [--data DIR] [--setting KEY=VALUE]... [--location LAT,LON[,ADDRESS]] [--place LAT,LON,ADDRESS]... [--deny-permissions] [--no-fingerprint]");
                        return 2;
                }
            }

            Directory.CreateDirectory(data);
            Phone.DataDirectory = data;
            DeviceStandIn.AppDataDirectory = data;
            DeviceStandIn.AppPackageDirectory = AppContext.BaseDirectory;
            DeviceStandIn.FingerprintPrompt = text =>
            {
                var answer = new TaskCompletionSource<bool>();
                Finger = (text, answer);
                return answer.Task;
            };
            MergeProperties(Path.Combine(data, "properties.json"), settings);

            MessagingCenter.Subscribe<Page, AlertArguments>(_subscriber, Page.AlertSignalName, (p, a) => Dialogs.Add(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(_subscriber, Page.ActionSheetSignalName, (p, a) => Dialogs.Add(a));
            MessagingCenter.Subscribe<Page, PromptArguments>(_subscriber, Page.PromptSignalName, (p, a) => Dialogs.Add(a));

            var screen = new Screen();
            Phone.Start();
            while (true)
            {
                Phone.RunUntilIdle();
                if (Phone.HasEnded)
                {
                    Console.WriteLine("=== The app has ended ===");
                    return 0;
                }
                if (!screen.Print())
                {
                    continue;
                }
                var line = Console.ReadLine();
                if (line == null || line.Trim() == "quit")
                {
                    return 0;
                }
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }
                try
                {
                    screen.Run(line.Trim());
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                }
            }
        }

        /// <summary>--location LAT,LON[,ADDRESS]: the device's position and, with an address, the geocoder's first place.</summary>
        static void SetLocation(string value)
        {
            var parts = value.Split(',', 3);
            var location = new Location(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
            DeviceStandIn.Location = location;
            if (parts.Length > 2)
            {
                DeviceStandIn.Places.Insert(0, (parts[2].Trim(), location));
            }
        }

        /// <summary>--place LAT,LON,ADDRESS: one more place the geocoder knows (a searched area), not where the device is.</summary>
        static void AddPlace(string value)
        {
            var parts = value.Split(',', 3);
            DeviceStandIn.Places.Add((parts[2].Trim(), new Location(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture))));
        }

        /// <summary>Merges the --setting values (as strings) into the Application.Properties file.</summary>
        static void MergeProperties(string file, Dictionary<string, string> settings)
        {
            var all = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();
            foreach (var kv in settings)
            {
                all[kv.Key] = kv.Value;
            }
            File.WriteAllText(file, all.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
