// Stand-in for the company's web server: the native app API (version, company, menu, mutes) and a
// few small pages of the auction site, served from a data file.
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Backend
{
    public record MuteRequest(string DeviceID, int Duration);

    public class BackendServer
    {
        private readonly WebApplication _app;

        private BackendServer(WebApplication app)
        {
            _app = app;
        }

        /// <summary>
        /// The mutes received, in order.
        /// </summary>
        public ConcurrentQueue<MuteRequest> Mutes { get; } = new ConcurrentQueue<MuteRequest>();

        /// <summary>
        /// What the server serves; a change is served from the next request on.
        /// </summary>
        public JsonNode Data { get; private set; }

        /// <summary>
        /// Serves the data file, or data already read.
        /// </summary>
        public static async Task<BackendServer> StartAsync(string url, string dataFile, JsonNode data = null)
        {
            data = data ?? JsonNode.Parse(File.ReadAllText(dataFile));
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = System.AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            var server = new BackendServer(app) { Data = data };

            app.MapGet("/api/v1/nativeapp/version", () => Results.Text(data["Version"]?.ToJsonString() ?? "null", "application/json"));
            app.MapGet("/api/v1/nativeapp/menu", () => Results.Text(data["Menu"].ToJsonString(), "application/json"));
            app.MapGet("/api/v1/company/{id:int}", (int id) =>
            {
                var company = data["Companies"].AsArray().FirstOrDefault(c => (int)c["Id"] == id);
                return company == null ? Results.NotFound() : Results.Text(company.ToJsonString(), "application/json");
            });
            app.MapPut("/api/v1/pushnotifications/mute/", (MuteRequest mute) =>
            {
                server.Mutes.Enqueue(mute);
                return Results.Text("{}", "application/json");
            });

            MapPage(app, "/", "Home", "<a href=\"/auctions/current\">Current auctions</a>");
            MapPage(app, "/auctions/current", "Current Auctions", "<a href=\"/\">Home</a>");
            MapPage(app, "/account/watchlist", "Watch List", "<a href=\"/\">Home</a>");
            MapPage(app, "/account/currentbids", "Current Bids", "<a href=\"/\">Home</a>");
            MapPage(app, "/account/edit", "Account", "<a href=\"/\">Home</a>");

            await app.StartAsync();
            return server;
        }

        public Task StopAsync()
        {
            return _app.StopAsync();
        }

        public Task WaitForShutdownAsync()
        {
            return _app.WaitForShutdownAsync();
        }

        private static void MapPage(WebApplication app, string path, string title, string body)
        {
            app.MapGet(path, () => Results.Content(
                $"<!DOCTYPE html><html><head><title>{title}</title></head><body><h1>{title}</h1>{body}</body></html>",
                "text/html"));
        }
    }
}
