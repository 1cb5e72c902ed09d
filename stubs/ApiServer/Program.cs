// Stand-in for the health plan's servers (member API, OpenID Connect sign-in, feature flags): the host program.
using System.Net;
using System.Text.Json.Nodes;
using ApiServer;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

try
{
    ServerHost.Build(args).Run();
    return 0;
}
catch (InvalidOperationException ex) when (ex.Message.StartsWith(ServerHost.Refused, StringComparison.Ordinal))
{
    Console.Error.WriteLine(ex.Message);
    return 2;
}

namespace ApiServer
{
    /// <summary>
    /// Builds the server: loopback addresses only (default http://127.0.0.1:5080), the seed file next to the
    /// program (or --seed PATH), feature flags from --epmp / --mobile-chat or Features:Epmp / Features:MobileChat.
    /// Requests are handled one at a time, so the in-memory store needs no other locking.
    /// </summary>
    public static class ServerHost
    {
        public const string Refused = "Refusing to listen on";

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var urls = builder.Configuration["urls"];
            if (string.IsNullOrWhiteSpace(urls))
            {
                urls = "http://127.0.0.1:5080";
                builder.WebHost.UseUrls(urls);
            }
            var configured = urls.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Concat(builder.Configuration.GetSection("Kestrel:Endpoints").GetChildren().Select(e => e["Url"]));
            foreach (var url in configured.Where(u => !IsLoopback(u)))
            {
                throw new InvalidOperationException($"{Refused} {url}: only loopback addresses (127.0.0.1, [::1], localhost) are allowed.");
            }

            var config = builder.Configuration;
            var epmp = bool.TryParse(config["Features:Epmp"] ?? config["epmp"], out var e) && e;
            var mobileChat = config["Features:MobileChat"] ?? config["mobile-chat"] ?? config["mobileChat"] ?? "Enabled";
            var store = new Store(config["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
            var signIn = new SignIn(store);

            var app = builder.Build();
            var gate = new SemaphoreSlim(1, 1);
            app.Use(async (context, next) =>
            {
                await gate.WaitAsync();
                try
                {
                    await next();
                }
                finally
                {
                    gate.Release();
                }
                Console.WriteLine($"{context.Request.Method} {context.Request.Path}{context.Request.QueryString} -> {context.Response.StatusCode}");
            });

            var flags = new JsonObject { ["epmp"] = epmp, ["mobileChat"] = mobileChat };
            app.MapGet("/features/feature-flags", () => Api.J(flags));
            app.MapGet("/features/feature-flags/{key}", (string key) =>
                flags.FirstOrDefault(kv => string.Equals(kv.Key, key, StringComparison.OrdinalIgnoreCase)) is { Key: not null } kv ? Api.J(kv.Value?.DeepClone()) : Results.NotFound());
            signIn.Map(app);
            new Api(store, signIn).Map(app);

            app.Lifetime.ApplicationStarted.Register(() =>
            {
                var bound = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()?.Addresses ?? Array.Empty<string>();
                foreach (var address in bound.Where(a => !IsLoopback(a)))
                {
                    Console.Error.WriteLine($"{Refused} {address}: stopping.");
                    app.Lifetime.StopApplication();
                }
                Console.WriteLine($"Stand-in server on {string.Join(", ", bound)}; feature flags {flags.ToJsonString()}.");
            });
            return app;
        }

        /// <summary>True for a URL whose host is localhost or a loopback IP address (never *, + or 0.0.0.0).</summary>
        public static bool IsLoopback(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return false;
            }
            var host = BindingAddress.Parse(url).Host.Trim('[', ']');
            return string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase) || (IPAddress.TryParse(host, out var ip) && IPAddress.IsLoopback(ip));
        }
    }
}
