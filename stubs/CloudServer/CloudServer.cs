// Stands in for the game's cloud server, which can't be had here: it answers
// POST https://cloudgames.example/cloudrequest.aspx as CloudRequest expects, with the players in players.json.
// Clients reach it as their proxy: it takes the CONNECT tunnel itself and answers inside TLS, with a
// certificate made at start and written to cloudserver.crt beside the program for clients to trust.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading;

public static class CloudServer
{
    const string Host = "cloudgames.example";

    static readonly Dictionary<string, JsonElement>[] players = JsonSerializer.Deserialize<Dictionary<string, JsonElement>[]>(
        File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "players.json")));

    static readonly string certificateFile = Path.Combine(AppContext.BaseDirectory, "cloudserver.crt");

    static readonly X509Certificate2 certificate = Certificate();

    public static void Main()
    {
        Start(5080);
        Console.WriteLine("Cloud server stand-in listening on port 5080, with its certificate in " + certificateFile);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>
    /// Answers the tunnels that clients open on the port, until the listener is stopped
    /// </summary>
    public static TcpListener Start(int port)
    {
        TcpListener listener = new TcpListener(IPAddress.Any, port);
        listener.Start();
        new Thread(() => {
            try {
                while (true) {
                    TcpClient client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Answer(client));
                }
            } catch (SocketException) {
            } catch (ObjectDisposedException) {
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    /// <summary>
    /// Makes a self-signed certificate for the game's server and writes it out for clients to trust
    /// </summary>
    static X509Certificate2 Certificate()
    {
        using RSA key = RSA.Create(2048);
        CertificateRequest request = new CertificateRequest("CN=" + Host, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
        names.AddDnsName(Host);
        request.CertificateExtensions.Add(names.Build());
        X509Certificate2 made = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        File.WriteAllText(certificateFile, made.ExportCertificatePem());
        return made;
    }

    static void Answer(TcpClient client)
    {
        using (client) {
            try {
                NetworkStream stream = client.GetStream();
                StreamReader proxied = new StreamReader(stream);
                string tunnel = proxied.ReadLine();
                ReadHeaders(proxied);
                if (!tunnel.StartsWith("CONNECT " + Host + ":443 ")) {
                    Write(stream, "404 Not Found", "");
                    return;
                }
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                using SslStream tls = new SslStream(stream);
                tls.AuthenticateAsServer(certificate);
                StreamReader reader = new StreamReader(tls);
                string line = reader.ReadLine();
                int length = int.Parse(ReadHeaders(reader).GetValueOrDefault("content-length", "0"));
                if (line != "POST /cloudrequest.aspx HTTP/1.1") {
                    Write(tls, "404 Not Found", "");
                    return;
                }
                char[] read = new char[length];
                string body = new string(read, 0, reader.ReadBlock(read, 0, length));
                List<KeyValuePair<string, string>> fields = body.Split('&', StringSplitOptions.RemoveEmptyEntries)
                    .Select(field => field.Split('='))
                    .Select(pair => new KeyValuePair<string, string>(WebUtility.UrlDecode(pair[0]), WebUtility.UrlDecode(pair[1])))
                    .ToList();
                string answer = Reply(fields);
                Console.WriteLine("POST " + body + " -> " + answer);
                Write(tls, "200 OK", answer);
            } catch (Exception e) {
                Console.WriteLine("Dropped a connection: " + e.Message);
            }
        }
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

    static Dictionary<string, string> ReadHeaders(StreamReader reader)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        for (string line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine()) {
            string[] header = line.Split(':', 2);
            headers[header[0].ToLowerInvariant()] = header[1].Trim();
        }
        return headers;
    }

    static void Write(Stream stream, string status, string answer)
    {
        byte[] body = Encoding.UTF8.GetBytes(answer);
        stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/json\r\nContent-Length: "
            + body.Length + "\r\nConnection: close\r\n\r\n"));
        stream.Write(body);
    }
}
