// Stands in for the game's cloud server, which can't be had here: it answers
// POST /cloudrequest.aspx as CloudRequest expects, with the players in players.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

public static class CloudServer
{
    static readonly Dictionary<string, JsonElement>[] players = JsonSerializer.Deserialize<Dictionary<string, JsonElement>[]>(
        File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "players.json")));

    public static void Main()
    {
        Start(5080);
        Console.WriteLine("Cloud server stand-in listening on port 5080");
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>
    /// Answers requests on the port, for any host name, until the listener is stopped
    /// </summary>
    public static HttpListener Start(int port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://*:" + port + "/");
        listener.Start();
        new Thread(() => {
            while (listener.IsListening) {
                try {
                    Answer(listener.GetContext());
                } catch (HttpListenerException) {
                }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static void Answer(HttpListenerContext context)
    {
        HttpListenerResponse response = context.Response;
        if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != "/cloudrequest.aspx") {
            response.StatusCode = 404;
            response.Close();
            return;
        }
        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
        List<KeyValuePair<string, string>> fields = body.Split('&', StringSplitOptions.RemoveEmptyEntries)
            .Select(field => field.Split('='))
            .Select(pair => new KeyValuePair<string, string>(WebUtility.UrlDecode(pair[0]), WebUtility.UrlDecode(pair[1])))
            .ToList();
        string answer = Reply(fields);
        Console.WriteLine("POST " + body + " -> " + answer);
        response.ContentType = "application/json";
        response.Close(Encoding.UTF8.GetBytes(answer), false);
    }

    static string Reply(List<KeyValuePair<string, string>> fields)
    {
        string[] values = fields.Where(field => field.Key != "RequestHash").Select(field => field.Value).ToArray();
        if (Field(fields, "RequestHash") != Hex(Hex(string.Concat(values) + values.Length))) {
            return Error("Bad request hash");
        }
        if (Field(fields, "Command") != "GetPlayer") {
            return Error("Unknown command");
        }
        Dictionary<string, JsonElement> player = players.FirstOrDefault(record => record["PlayerId"].ToString() == Field(fields, "PlayerId"));
        return player == null ? Error("No such player") : JsonSerializer.Serialize(new[] { player });
    }

    static string Field(List<KeyValuePair<string, string>> fields, string key)
    {
        return fields.FirstOrDefault(field => field.Key == key).Value;
    }

    static string Hex(string text)
    {
        return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }

    static string Error(string message)
    {
        return JsonSerializer.Serialize(new[] { new Dictionary<string, string> { ["ERROR"] = message } });
    }
}
