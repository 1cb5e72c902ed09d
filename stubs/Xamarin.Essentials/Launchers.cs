// Stand-in for Xamarin.Essentials PhoneDialer, Browser, Launcher, Map, Email, Share and Clipboard: each
// prints one line saying what the phone opens or shows (through DeviceStandIn.Output).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class PhoneDialer
    {
        /// <summary>
        /// Only prints the number, unlike Xamarin.Essentials, which opens the phone's dialer app
        /// with it.
        /// </summary>
        public static void Open(string number) => Phone.Show("dialer", number);
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            Phone.Show("browser", $"{uri} ({launchMode})");
            return Task.CompletedTask;
        }

        public static Task OpenAsync(Uri uri, BrowserLaunchOptions options) => OpenAsync(uri.AbsoluteUri, options.LaunchMode);
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public enum BrowserTitleMode
    {
        Default,
        Show,
        Hide
    }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; }

        public BrowserTitleMode TitleMode { get; set; }

        public Color PreferredControlColor { get; set; }

        public Color PreferredToolbarColor { get; set; }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            Phone.Show("launcher", uri);
            return Task.CompletedTask;
        }
    }

    public static class Map
    {
        public static Task OpenAsync(Location location, MapLaunchOptions options)
        {
            Phone.Show("maps", $"directions to {location} ({options.NavigationMode})");
            return Task.CompletedTask;
        }
    }

    public class MapLaunchOptions
    {
        public NavigationMode NavigationMode { get; set; }
    }

    public enum NavigationMode
    {
        None,
        Driving
    }

    public static class Email
    {
        /// <summary>
        /// Opens the mail app's compose screen; nothing is sent.
        /// </summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            Phone.Show("email compose", $"to {string.Join(", ", message.To ?? new List<string>())}; subject: {message.Subject}; body: {message.Body}");
            return Task.CompletedTask;
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; }
    }

    public static class Share
    {
        /// <summary>
        /// Only prints the file's path, unlike Xamarin.Essentials, which opens the system share
        /// sheet for the file.
        /// </summary>
        public static Task RequestAsync(ShareFileRequest request)
        {
            Phone.Show("share", request.File.FullPath);
            return Task.CompletedTask;
        }
    }

    public class ShareFileRequest
    {
        public ShareFile File { get; set; }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public static class Clipboard
    {
        /// <summary>
        /// The text is only printed and not kept anywhere, unlike Xamarin.Essentials, which places
        /// it on the device clipboard.
        /// </summary>
        public static Task SetTextAsync(string text)
        {
            Phone.Show("clipboard", text);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Writes what the phone opened or showed as one line.
    /// </summary>
    internal static class Phone
    {
        public static void Show(string what, string detail)
        {
            string line = (detail ?? string.Empty).Replace("\r\n", "\n").Trim().Replace("\n", " | ");
            DeviceStandIn.Output?.Invoke($"[phone] {what}: {line}");
        }
    }
}
