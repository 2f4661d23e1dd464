// Stand-in for the game's server, not the real one: see ServerApp.cs.
// Usage: dotnet run --project stubs/Server -- PORT [DATA_DIR]
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;

string port = args.Length > 0 ? args[0] : "5055";
string dataDir = args.Length > 1 ? args[1] : null;
WebApplication app = ServerApp.Start("http://127.0.0.1:" + port, dataDir);
Console.WriteLine("Game server stand-in listening on " + string.Join(", ", app.Urls));
app.WaitForShutdown();
