// Starts the company's server stand-in: backend [url] [data file]; by default http://localhost:80
// with the data file beside it.
using System;
using System.IO;
using Backend;

var url = args.Length > 0 ? args[0] : "http://localhost:80";
var dataFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data.json");
var server = await BackendServer.StartAsync(url, dataFile);
Console.WriteLine("Serving {0} on {1}", dataFile, url);
await server.WaitForShutdownAsync();
