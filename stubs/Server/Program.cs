// Stand-in for the three web services that flash.exe calls, played as one HTTP proxy on a
// loopback port (http_proxy points at it): the client address service, the login API and the
// analytics collector. https is tunnelled with CONNECT and answered with TLS under a
// certificate for the requested host, signed by this server's own CA (ca.pem, kept in the
// output folder; `cert-sync --user ca.pem` makes Mono trust it).
// Usage: Server <output folder> <port>. Each analytics event is appended to events.jsonl there.
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Web;

// Each accepted connection runs on its own task and answers exactly one request before it closes.
// A CONNECT is acknowledged and wrapped in TLS under a per-host certificate, which is cached in
// certificates and signed by the CA from LoadOrMakeCa, and the single request read inside the
// tunnel is given an https target. Answer then picks the reply by host plus path alone, so ports
// and query strings never change which case matches. The events object only serializes appends to
// events.jsonl across concurrent connections, and socket or TLS failures are printed to stderr
// before the connection is dropped.
var folder = args[0];
var ca = LoadOrMakeCa(folder);
var certificates = new Dictionary<string, X509Certificate2>();
var events = new object();
var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[1]));
listener.Start();
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => Serve(client));
}

async Task Serve(TcpClient client)
{
    using (client)
    {
        try
        {
            Stream stream = client.GetStream();
            var caller = ((IPEndPoint)client.Client.RemoteEndPoint!).Address.ToString();
            var (method, target, body) = await ReadRequest(stream);
            if (method == "CONNECT")
            {
                var host = target.Split(':')[0];
                await Write(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
                var tls = new SslStream(stream);
                await tls.AuthenticateAsServerAsync(CertificateFor(host));
                stream = tls;
                (method, target, body) = await ReadRequest(stream);
                target = "https://" + host + target;
            }
            var (status, answer) = Answer(new Uri(target), body, caller);
            var bytes = Encoding.UTF8.GetBytes(answer);
            await Write(stream, $"HTTP/1.1 {status} {(status == 200 ? "OK" : "Error")}\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n");
            await stream.WriteAsync(bytes);
        }
        catch (Exception e) when (e is IOException || e is System.Security.Authentication.AuthenticationException)
        {
            Console.Error.WriteLine(e.Message);
        }
    }
}

(int, string) Answer(Uri url, string body, string caller)
{
    switch (url.Host + url.AbsolutePath)
    {
        case "service.gamehall.example/api/host":
            return (200, caller);
        case "login-api.example/dy/channel/login":
            var query = HttpUtility.ParseQueryString(url.Query);
            var ticket = query["channel_param"];
            if (string.IsNullOrEmpty(ticket))
            {
                return (200, new JsonObject { ["status"] = 401, ["message"] = "channel_param is empty" }.ToJsonString());
            }
            var words = new JsonArray("-game=" + query["game_code"], "-ticket=" + ticket);
            return (200, new JsonObject { ["status"] = 200, ["data"] = new JsonObject { ["app_paramas"] = words } }.ToJsonString());
        case "dssp.analytics.example/":
            try
            {
                var lines = new StringBuilder();
                foreach (var para in JsonNode.Parse(body)!["para"]!.AsArray())
                {
                    foreach (var data in para!["data"]!.AsArray())
                    {
                        lines.AppendLine(new JsonObject { ["mq"] = para["mq"]!.GetValue<string>(), ["data"] = data!.DeepClone() }.ToJsonString());
                    }
                }
                lock (events)
                {
                    File.AppendAllText(Path.Combine(folder, "events.jsonl"), lines.ToString());
                }
                return (200, "{\"status\":200,\"message\":\"ok\"}");
            }
            catch (Exception e) when (e is JsonException || e is NullReferenceException || e is InvalidOperationException)
            {
                return (400, "{\"status\":400,\"message\":\"unreadable body\"}");
            }
        default:
            return (404, "{\"status\":404,\"message\":\"unknown address\"}");
    }
}

async Task<(string, string, string)> ReadRequest(Stream stream)
{
    var head = new List<byte>();
    var one = new byte[1];
    while (!(head.Count >= 4 && head[^4] == '\r' && head[^3] == '\n' && head[^2] == '\r' && head[^1] == '\n'))
    {
        if (await stream.ReadAsync(one) == 0)
        {
            throw new IOException("connection closed before the request's end");
        }
        head.Add(one[0]);
    }
    var lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
    var first = lines[0].Split(' ');
    var headers = lines.Skip(1).Select(l => l.Split(':', 2)).ToDictionary(p => p[0].Trim().ToLowerInvariant(), p => p[1].Trim());
    if (headers.TryGetValue("expect", out var expect) && expect == "100-continue")
    {
        await Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
    }
    var body = new byte[headers.TryGetValue("content-length", out var length) ? int.Parse(length) : 0];
    await stream.ReadExactlyAsync(body);
    return (first[0], first[1], Encoding.UTF8.GetString(body));
}

async Task Write(Stream stream, string text)
{
    await stream.WriteAsync(Encoding.ASCII.GetBytes(text));
}

X509Certificate2 CertificateFor(string host)
{
    lock (certificates)
    {
        if (!certificates.TryGetValue(host, out var certificate))
        {
            using var key = RSA.Create(2048);
            var request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var names = new SubjectAlternativeNameBuilder();
            names.AddDnsName(host);
            request.CertificateExtensions.Add(names.Build());
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
            var serial = RandomNumberGenerator.GetBytes(16);
            using var signed = request.Create(ca, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1), serial);
            certificate = X509CertificateLoader.LoadPkcs12(signed.CopyWithPrivateKey(key).Export(X509ContentType.Pfx), null);
            certificates[host] = certificate;
        }
        return certificate;
    }
}

static X509Certificate2 LoadOrMakeCa(string folder)
{
    var pfx = Path.Combine(folder, "ca.pfx");
    if (!File.Exists(pfx))
    {
        // A new subject for every new CA: cert-sync skips a CA whose subject it already trusts.
        using var key = RSA.Create(2048);
        var request = new CertificateRequest($"CN=flash stub CA {DateTime.UtcNow:yyyyMMddHHmmss}", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
        request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
        using var made = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(10));
        File.WriteAllBytes(pfx, made.Export(X509ContentType.Pfx));
        File.WriteAllText(Path.Combine(folder, "ca.pem"), made.ExportCertificatePem());
    }
    return X509CertificateLoader.LoadPkcs12FromFile(pfx, null);
}
