// Test harness: runs the app through stubs/Host as a user would (commands on stdin), and talks to
// the local back office (stubs/Server) directly to read what the app left there.
using System.Diagnostics;
using System.Net.Http.Json;
using System.Text.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarmeNo.Tests;

/// <summary>The app data folder of one phone: a fresh HOME; runs with the same Home are restarts.</summary>
public sealed class Home : IDisposable
{
    public string Path { get; } = Directory.CreateTempSubdirectory("garmeno-test-").FullName;

    /// <summary>The app's saved settings (Settings.json), empty when it saved none.</summary>
    public string Settings => File.Exists(SettingsFile) ? File.ReadAllText(SettingsFile) : "";

    string SettingsFile => System.IO.Path.Combine(Path, ".local/share/Settings.json");

    /// <summary>
    /// Begins behind the subscription check, as the test's own call: stores the server's outlets
    /// in the app's database as the rows a passed sign-in's GetOutlet stores.
    /// </summary>
    public Home WithOutlets()
    {
        using var db = new SQLite.SQLiteConnection(System.IO.Path.Combine(Path, ".local/share/StoreSQLite.db3"));
        db.Execute("CREATE TABLE IF NOT EXISTS OutletDto (Value integer primary key not null, DisplayText varchar, IsSelected integer not null)");
        foreach (var outlet in Server.Post("/api/services/app/outlet/GetOutletsForCombobox").GetProperty("items").EnumerateArray())
            db.Execute("INSERT OR REPLACE INTO OutletDto (Value, DisplayText, IsSelected) VALUES (?, ?, ?)",
                outlet.GetProperty("value").GetInt32(), outlet.GetProperty("displayText").GetString(), outlet.GetProperty("isSelected").GetBoolean());
        return this;
    }

    /// <summary>Starts the app once, types the commands, returns what it printed.</summary>
    public string Run(params string[] commands) => Host.Run(Path, commands).Out;

    public void Dispose()
    {
        try { Directory.Delete(Path, true); } catch (IOException) { }
    }
}

public static class Host
{
    public static readonly string ServerUrl = Environment.GetEnvironmentVariable("GARMENO_SERVER") is { Length: > 0 } s ? s : "http://127.0.0.1:5081";

    static readonly string Root = FindRoot();

    static string FindRoot()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (File.Exists(Path.Combine(dir.FullName, "GarmeNo.slnx")))
                return dir.FullName;
        throw new InvalidOperationException("no GarmeNo.slnx above " + AppContext.BaseDirectory);
    }

    public static (string Out, int Code) Run(string home, string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(Root, "stubs/Host/bin/Debug/net10.0/Host.dll")}\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = home,
        };
        start.Environment["HOME"] = home;
        start.Environment["GARMENO_SERVER"] = ServerUrl;
        using var process = Process.Start(start);
        var stdout = process.StandardOutput.ReadToEndAsync();
        var stderr = process.StandardError.ReadToEndAsync();
        foreach (var command in commands)
            process.StandardInput.WriteLine(command);
        process.StandardInput.Close();
        if (!process.WaitForExit(TimeSpan.FromMinutes(2)))
        {
            process.Kill(true);
            Assert.Fail("the host did not finish within 2 minutes:\n" + stdout.Result);
        }
        var output = stdout.Result;
        var crash = output.Split('\n').FirstOrDefault(l => l.StartsWith("CRASH:"));
        Assert.True(crash == null && process.ExitCode == 0, $"host exit {process.ExitCode}, {crash}\n{output}\n{stderr.Result}");
        return (output, process.ExitCode);
    }

    /// <summary>What the <paramref name="nth"/> command starting with <paramref name="command"/> printed (up to the next command).</summary>
    public static string After(this string output, string command, int nth = 1)
    {
        var at = -1;
        for (var i = 0; i < nth; i++)
            at = output.IndexOf("\n> " + command, at + 1, StringComparison.Ordinal);
        Assert.True(at >= 0, $"no command \"{command}\" ({nth}) in:\n{output}");
        var next = output.IndexOf("\n> ", at + 3, StringComparison.Ordinal);
        return next < 0 ? output[at..] : output[at..(next + 1)];
    }

    public static string[] SignIn(string user = "admin@localtestshop.example", string password = "123qwe") =>
    [
        "tap Sign in", "type Store Name = StoreLocalTestShop", "tap Next",
        "type Email or Username = " + user, "type Password = " + password, "tap Login",
    ];

    /// <summary>Signs in (the run ends on the expiry alert, token saved), so the next run starts signed in.</summary>
    public static Home SignedIn(string user = "admin@localtestshop.example", string password = "123qwe")
    {
        var home = new Home();
        Assert.Contains("ALERT: Error | Sorry, looks like your subscription is expired.", home.Run(SignIn(user, password)));
        return home;
    }

    public static string Unique(string prefix) => prefix + DateTime.UtcNow.ToString("HHmmssfff") + Random.Shared.Next(1000);
}

/// <summary>The back office read directly, signed in as the admin.</summary>
public static class Server
{
    static readonly HttpClient http = new(new HttpClientHandler { UseProxy = false }) { BaseAddress = new Uri(Host.ServerUrl) };
    static string token;

    public static JsonElement Post(string path, object body = null)
    {
        token ??= Send("/api/Account", new { TenancyName = "StoreLocalTestShop", UsernameOrEmailAddress = "admin@localtestshop.example", Password = "123qwe" }).GetString();
        return Send(path, body ?? new { });
    }

    static JsonElement Send(string path, object body)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, path) { Content = JsonContent.Create(body) };
        if (token != null)
            request.Headers.TryAddWithoutValidation("Authorization", "bearer " + token);
        var response = http.Send(request);
        var json = JsonDocument.Parse(response.Content.ReadAsStringAsync().Result).RootElement;
        Assert.True(json.GetProperty("success").GetBoolean(), $"{path}: {json}");
        return json.GetProperty("result");
    }

    /// <summary>
    /// A partial stock take at Main Street with <paramref name="counted"/> counted lines and then
    /// <paramref name="uncounted"/> uncounted ones, made through the product and stock-take
    /// endpoints; gives its reference and the barcodes of its products, in name order.
    /// </summary>
    public static (string Ref, string[] Barcodes) LargeTake(int counted, int uncounted)
    {
        var name = Host.Unique("Bulk ");
        var barcodes = Enumerable.Range(0, counted + uncounted).Select(i => $"{name}-{i:D3}").ToArray();
        var ids = barcodes.Select(code => Post("/api/services/app/purchaseOrder/CreatePOProduct",
            new { productName = code, barCode = code, outletId = 2, onHandstock = 1 }).GetProperty("id").GetInt32()).ToArray();
        var take = Post("/api/services/app/stockTake/CreateStockTake", new { outletId = 1, refName = name, isFullCount = false, productIds = ids });
        var lines = Post($"/api/services/app/stockTake/GetStockTakeDetails?stockTakeId={take.GetProperty("id")}", new { }).GetProperty("items");
        foreach (var line in lines.EnumerateArray().Take(counted))
            Post("/api/services/app/stockTake/UpdateStockTakeDetail", new { id = line.GetProperty("id").GetInt32(), actualCounted = "1", recorded = 0 });
        return (name, barcodes);
    }

    public static double ReceivedQty(int orderId, int lineId) =>
        Post("/api/services/app/purchaseOrder/GetDetail", new { id = orderId }).GetProperty("purchaseOrderLineItems")
            .EnumerateArray().Single(l => l.GetProperty("id").GetInt32() == lineId).GetProperty("receivedQty").GetDouble();
}
