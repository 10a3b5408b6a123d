/*
 * Runs the application under test as one shared fixture and drives it like a user. App starts
 * start.sh with PORT set to a free loopback port and http_proxy set to an HttpListener that serves
 * whatever the tests put in Pages, then polls the login page until it answers. Browser scrapes the
 * inputs and textareas of each page it loads and posts them back, so tests change only the fields
 * they name. Soft reads stored articles straight from the SQLite file through the sqlite3 command
 * line.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace BKCollection.Tests;

// The application started by start.sh on a free port, and a small site on 127.0.0.1 for it to collect.
public sealed class App : IDisposable
{
    static readonly string Root = FindRoot(AppContext.BaseDirectory);
    public readonly string Url, SiteUrl;
    /// <summary>
    /// Keyed by absolute request path, e.g. "/abc/list.html"; a path that is not present gets a 404
    /// with an empty body.
    /// </summary>
    public readonly ConcurrentDictionary<string, string> Pages = new();
    readonly Process server;
    readonly HttpListener site = new();

    public App()
    {
        int port = FreePort();
        Url = $"http://127.0.0.1:{port}/";
        var start = new ProcessStartInfo("bash", Path.Combine(Root, "start.sh"));
        start.Environment["PORT"] = port.ToString();
        SiteUrl = $"http://127.0.0.1:{FreePort()}/";
        start.Environment["http_proxy"] = SiteUrl; // the site also answers for the host of topp.aspx's notice
        server = Process.Start(start)!;
        // The wildcard host lets the listener accept requests whatever host they name, and proxied
        // requests carry the target's host.
        site.Prefixes.Add(SiteUrl.Replace("127.0.0.1", "*"));
        site.Start();
        Task.Run(Serve);
        using var http = new HttpClient();
        // Polls once a second for up to 180 tries and fails early if start.sh exits; refused
        // connections come out of .Result as AggregateException and are retried, as are
        // non-success statuses.
        for (int i = 0; ; i++)
        {
            Assert.True(i < 180 && !server.HasExited, "start.sh did not serve the application");
            try { if (http.GetAsync(Url + "login211.aspx").Result.IsSuccessStatusCode) break; } catch (AggregateException) { }
            Thread.Sleep(1000);
        }
    }

    async Task Serve()
    {
        while (true)
        {
            var c = await site.GetContextAsync();
            c.Response.StatusCode = Pages.TryGetValue(c.Request.Url!.AbsolutePath, out var page) ? 200 : 404;
            await c.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(page ?? ""));
            c.Response.Close();
        }
    }

    // The articles stored in Soft for an item, read from the database file.
    public static List<Dictionary<string, string>> Soft(int gatherId)
    {
        // sqlite3 -json prints nothing when no row matches, hence the empty-list case below;
        // ordering by STitle lets tests index rows by article number.
        var query = new ProcessStartInfo("sqlite3", ["-json", Path.Combine(Root, "src/BKCollection/App_Data/BK.db"),
            $"select STitle,SContent,SFrom,SAuthor,SDateAndTime from Soft where GatherId={gatherId} order by STitle"]) { RedirectStandardOutput = true };
        string json = Process.Start(query)!.StandardOutput.ReadToEnd();
        return json.Trim() == "" ? [] : JsonSerializer.Deserialize<List<Dictionary<string, string>>>(json)!;
    }

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static string FindRoot(string dir) => File.Exists(Path.Combine(dir, "start.sh")) ? dir : FindRoot(Path.GetDirectoryName(dir.TrimEnd('/'))!);

    public void Dispose()
    {
        // Kills the whole process tree, since the application runs under the bash process started
        // here.
        server.Kill(true);
        site.Stop();
    }
}

/// <summary>
/// One App is created for all test classes marked [Collection("app")], and xUnit runs those classes
/// one after another.
/// </summary>
[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<App> { }

// A browser: keeps cookies, follows redirects and posts a page's form back with its hidden fields.
public sealed class Browser(App app)
{
    /// <summary>
    /// One cookie container keeps the sign-in cookie across requests; the long timeout allows for
    /// gather runs that fetch many pages.
    /// </summary>
    readonly HttpClient http = new(new HttpClientHandler { CookieContainer = new CookieContainer() }) { Timeout = TimeSpan.FromMinutes(3) };
    public string Url = "", Html = "";

    public string Get(string page) => Load(http.GetAsync(new Uri(new Uri(app.Url), page)).Result);

    public string Post(params (string Name, string Value)[] changes)
    {
        var fields = new Dictionary<string, string>();
        // Submit buttons are skipped so that only the button a caller names is posted, since
        // WebForms raises the click of the posted button; unchecked radios are left out, as in a
        // browser.
        foreach (Match m in Regex.Matches(Html, "<input [^>]*>"))
            if (Attr(m.Value, "type") != "submit" && (Attr(m.Value, "type") != "radio" || m.Value.Contains("checked")))
                fields[Attr(m.Value, "name")] = Attr(m.Value, "value");
        // as a browser does: the first newline in a textarea is dropped, and lines are posted as CRLF
        foreach (Match m in Regex.Matches(Html, "<textarea [^>]*name=\"([^\"]*)\"[^>]*>\r?\n?(.*?)</textarea>", RegexOptions.Singleline))
            fields[m.Groups[1].Value] = Regex.Replace(WebUtility.HtmlDecode(m.Groups[2].Value), "\r?\n", "\r\n");
        // Changes go last so they override scraped values; the action resolves against Url, the
        // final address after redirects, so a login page reached with ReturnUrl posts back to
        // itself.
        foreach (var (name, value) in changes) fields[name] = value;
        string action = Attr(Regex.Match(Html, "<form [^>]*>").Value, "action");
        return Load(http.PostAsync(new Uri(new Uri(Url), action), new FormUrlEncodedContent(fields)).Result);
    }

    public string SignIn(string password = "admin")
    {
        Get("login211.aspx");
        return Post(("Username", "admin"), ("Password", password), ("Submit", "登录"));
    }

    // Adds an item through GatherAdd11.aspx and returns its id from the list, newest first.
    public int AddItem(params (string, string)[] fields)
    {
        Get("GatherAdd11.aspx");
        // TB_Num "0" comes before the caller's fields, so a caller's own TB_Num is written later
        // and replaces it.
        Assert.StartsWith("添加成功!", Post([("TB_Num", "0"), .. fields, ("Bt_GatherAdd", "保存")]));
        return int.Parse(Regex.Match(Get("mainn.aspx"), @"gatherr\.aspx\?id=(\d+)").Groups[1].Value);
    }

    string Load(HttpResponseMessage response)
    {
        Url = response.RequestMessage!.RequestUri!.ToString();
        return Html = response.Content.ReadAsStringAsync().Result;
    }

    /// <summary>
    /// Needs a leading space and double quotes; a missing attribute gives "" because the group of a
    /// failed match is empty.
    /// </summary>
    static string Attr(string tag, string name) => WebUtility.HtmlDecode(Regex.Match(tag, $" {name}=\"([^\"]*)\"").Groups[1].Value);
}
