// Stand-in for the Dravelor web service, which is not to be had: a small HttpListener server on
// 127.0.0.1 that answers what DravelorControler asks of it. Sites, service types and meal types
// come from a JSON data file; services and service logs live in memory. Every request must carry
// "Authorization: Bearer <token>" with the token it was started with.
//   GET  /sites                the sites (id, extId)
//   GET  /service-types/{id}   the site's service types (id, extId, label, isActive)
//   GET  /meal-types/{id}      the site's meal types
//   GET  /services/{id}        the site's services
//   POST /service-logs         days of services: records each service's quantities for the day,
//                              creating the services whose type pair the site does not have yet
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace DravelorApi
{
    public sealed class DravelorApiServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string token;
        private readonly JsonArray sites;
        private readonly List<(JsonNode Site, JsonObject Service)> services = new();
        private int nextServiceId = 1;

        /// <summary>The service logs recorded, one per day and service: date, site, service,
        /// plannedQty and realQty.</summary>
        public List<JsonObject> ServiceLogs { get; } = new();

        public DravelorApiServer(string dataFile, string token, string url)
        {
            sites = JsonNode.Parse(File.ReadAllText(dataFile))["sites"].AsArray();
            this.token = token;
            listener.Prefixes.Add(url.TrimEnd('/') + "/");
            listener.Start();
            Task.Run(Serve);
        }

        public static void Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: DravelorApi <data.json> <token> <http://127.0.0.1:port>");
                Environment.Exit(2);
            }
            using var server = new DravelorApiServer(args[0], args[1], args[2]);
            Console.WriteLine($"Dravelor web service stand-in listening on {args[2]}");
            Task.Delay(-1).Wait();
        }

        public void Dispose() => listener.Close();

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                JsonObject answer;
                int status = 200;
                try
                {
                    if (context.Request.Headers["Authorization"] != "Bearer " + token)
                    {
                        (status, answer) = (401, Failure("Unauthorized", "invalid token"));
                    }
                    else
                    {
                        lock (services) answer = Answer(context.Request);
                        if (answer == null) (status, answer) = (404, Failure("Not found", context.Request.Url.AbsolutePath));
                    }
                }
                catch (Exception ex)
                {
                    (status, answer) = (400, Failure("Bad request", ex.Message));
                }
                byte[] body = Encoding.UTF8.GetBytes(answer.ToJsonString());
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body);
                context.Response.Close();
            }
        }

        private JsonObject Answer(HttpListenerRequest request)
        {
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
            if (request.HttpMethod == "POST" && path.Length == 1 && path[0] == "service-logs")
            {
                using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
                return PostServiceLogs(JsonNode.Parse(reader.ReadToEnd()).AsArray());
            }
            if (request.HttpMethod != "GET")
                return null;
            if (path.Length == 1 && path[0] == "sites")
                return Success(new JsonArray(sites.Select(s => (JsonNode)new JsonObject { ["id"] = s["id"].DeepClone(), ["extId"] = s["extId"].DeepClone() }).ToArray()));
            if (path.Length != 2)
                return null;
            JsonNode site = sites.FirstOrDefault(s => s["id"].ToString() == path[1]);
            if (site == null && new[] { "service-types", "meal-types", "services" }.Contains(path[0]))
                return Failure("Site not found", $"no site with id {path[1]}");
            return path[0] switch
            {
                "service-types" => Success(site["serviceTypes"].DeepClone()),
                "meal-types" => Success(site["mealTypes"].DeepClone()),
                "services" => Success(new JsonArray(services.Where(s => s.Site == site).Select(s => s.Service.DeepClone()).ToArray())),
                _ => null,
            };
        }

        private JsonObject PostServiceLogs(JsonArray days)
        {
            var errors = new List<string>();
            var logs = new List<(JsonNode Site, string Date, JsonObject Service, JsonNode Type, JsonNode Meal)>();
            foreach (JsonNode day in days)
            {
                string extId = day["site"]?["extId"]?.ToString();
                JsonNode site = sites.FirstOrDefault(s => s["extId"].ToString() == extId);
                if (site == null)
                {
                    errors.Add($"site {extId} unknown");
                    continue;
                }
                foreach (JsonObject service in day["services"]?.AsArray() ?? new JsonArray())
                {
                    JsonNode type = FindType(site["serviceTypes"].AsArray(), service["serviceType"], errors, "service type");
                    JsonNode meal = FindType(site["mealTypes"].AsArray(), service["mealType"], errors, "meal type");
                    if (type != null && meal != null)
                        logs.Add((site, day["date"].ToString(), service, type, meal));
                }
            }
            if (errors.Count > 0)
                return Failure("Service logs refused", errors.ToArray());

            int created = 0;
            foreach (var (site, date, sent, type, meal) in logs)
            {
                JsonObject service = services.FirstOrDefault(s => s.Site == site
                    && (int)s.Service["serviceType"]["id"] == (int)type["id"] && (int)s.Service["mealType"]["id"] == (int)meal["id"]).Service;
                if (service == null)
                {
                    service = new JsonObject
                    {
                        ["id"] = nextServiceId++,
                        ["extId"] = sent["extId"]?.DeepClone(),
                        ["label"] = sent["label"]?.DeepClone(),
                        ["dateStart"] = date,
                        ["category"] = (int?)sent["category"]?["id"] ?? 1,
                        ["serviceType"] = new JsonObject { ["id"] = type["id"].DeepClone(), ["label"] = type["label"].DeepClone() },
                        ["mealType"] = new JsonObject { ["id"] = meal["id"].DeepClone(), ["label"] = meal["label"].DeepClone() },
                        ["price"] = sent["price"]?.DeepClone() ?? 0,
                    };
                    services.Add((site, service));
                    created++;
                }
                ServiceLogs.RemoveAll(l => l["date"].ToString() == date && (int)l["service"] == (int)service["id"]);
                ServiceLogs.Add(new JsonObject
                {
                    ["date"] = date,
                    ["site"] = site["extId"].DeepClone(),
                    ["service"] = service["id"].DeepClone(),
                    ["plannedQty"] = sent["plannedQty"]?.DeepClone() ?? 0,
                    ["realQty"] = sent["realQty"]?.DeepClone() ?? 0,
                });
            }
            var answer = Success(null);
            answer["message"] = $"{logs.Count} service logs recorded, {created} services created";
            return answer;
        }

        /// <summary>A type given as {"id": n} or, for a service to create, {"extId": "..."}.</summary>
        private static JsonNode FindType(JsonArray types, JsonNode given, List<string> errors, string kind)
        {
            JsonNode found = given?["id"] != null
                ? types.FirstOrDefault(t => t["id"].ToString() == given["id"].ToString())
                : types.FirstOrDefault(t => given?["extId"] != null && t["extId"].ToString() == given["extId"].ToString());
            if (found == null)
                errors.Add($"{kind} {given?["id"] ?? given?["extId"]} unknown");
            return found;
        }

        private static JsonObject Success(JsonNode data) => new JsonObject { ["success"] = true, ["data"] = data };

        private static JsonObject Failure(string message, params string[] errors) => new JsonObject
        {
            ["success"] = false,
            ["message"] = message,
            ["errors"] = new JsonArray(errors.Select(e => (JsonNode)e).ToArray()),
        };
    }
}
