// Stands in for the game's report server: records the reports NetworkUtil posts and answers its remote settings.
// Usage: ReportServer [--port N] [--log FILE] [--settings FILE] [--NAME VALUE]...
//   --port 0 picks a free port. NAME is one of the answer values below; the settings file is a JSON
//   object of the same names (e.g. {"scene": "20", "time1": 30}); the command line wins over the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace ReportServer
{
    public static class Program
    {
        static readonly string[] ReportPaths = { "/report/count/cost", "/report/count/start", "/report/count/data", "/report/count/adv" };
        const string SettingsPath = "/analyze/online/param";

        // values of the answers: AdParam (busCode, busMsg, data.appId, data.codeId) and AdConfig (busCode, busMsg, param.*)
        static readonly Dictionary<string, string> Values = new Dictionary<string, string>
        {
            { "busCode", "0" }, { "busMsg", "ok" }, { "appId", "" }, { "codeId", "" },
            { "banner", "" }, { "check", "1" }, { "nativeAds", "" }, { "time1", "30" }, { "time2", "0" },
            { "video", "" }, { "scene", "" }
        };

        static readonly object recordLock = new object();
        static string logFile;
        static string okAnswer, adAnswer, settingsAnswer;

        public static async Task<int> Main(string[] args)
        {
            int port = 5080;
            string settingsFile = null;
            var given = new Dictionary<string, string>();
            for (int i = 0; i < args.Length; i += 2)
            {
                string name = args[i].StartsWith("--") ? args[i].Substring(2) : null;
                if (name == null || i + 1 >= args.Length || (name != "port" && name != "log" && name != "settings" && !Values.ContainsKey(name))
                    || (name == "port" && !int.TryParse(args[i + 1], out port)))
                {
                    Console.Error.WriteLine("usage: ReportServer [--port N] [--log FILE] [--settings FILE] [--" + string.Join(" V] [--", Values.Keys) + " V]");
                    return 2;
                }
                if (name == "log") logFile = args[i + 1];
                else if (name == "settings") settingsFile = args[i + 1];
                else if (name != "port") given[name] = args[i + 1];
            }
            if (settingsFile != null)
            {
                using (var document = JsonDocument.Parse(File.ReadAllText(settingsFile)))
                {
                    foreach (var property in document.RootElement.EnumerateObject())
                    {
                        if (Values.ContainsKey(property.Name))
                            Values[property.Name] = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.GetRawText();
                    }
                }
            }
            foreach (var pair in given) Values[pair.Key] = pair.Value;

            try
            {
                okAnswer = new JsonObject { ["busCode"] = Number("busCode"), ["busMsg"] = Values["busMsg"] }.ToJsonString();
                adAnswer = new JsonObject
                {
                    ["busCode"] = Number("busCode"), ["busMsg"] = Values["busMsg"],
                    ["data"] = new JsonObject { ["appId"] = Values["appId"], ["codeId"] = Values["codeId"] }
                }.ToJsonString();
                settingsAnswer = new JsonObject
                {
                    ["busCode"] = Number("busCode"), ["busMsg"] = Values["busMsg"],
                    ["param"] = new JsonObject
                    {
                        ["banner"] = Values["banner"], ["check"] = Number("check"), ["nativeAds"] = Values["nativeAds"],
                        ["time1"] = Number("time1"), ["time2"] = Number("time2"), ["video"] = Values["video"], ["scene"] = Values["scene"]
                    }
                }.ToJsonString();
            }
            catch (FormatException e)
            {
                Console.Error.WriteLine(e.Message);
                return 2;
            }

            var stop = new CancellationTokenSource();
            using var onInterrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop.Cancel(); });
            using var onTerminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Cancel(); });

            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("listening on http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
            try
            {
                while (true)
                {
                    TcpClient client = await listener.AcceptTcpClientAsync(stop.Token);
                    _ = Task.Run(() => Serve(client));
                }
            }
            catch (OperationCanceledException)
            {
            }
            listener.Stop();
            Console.WriteLine("stopped");
            return 0;
        }

        static int Number(string name)
        {
            if (!int.TryParse(Values[name], out int value)) throw new FormatException(name + " must be a whole number: " + Values[name]);
            return value;
        }

        // one request a connection: request line, headers, a Content-Length body; the answer closes it
        static void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = 10000;
                    NetworkStream stream = client.GetStream();
                    var input = new BufferedStream(stream);
                    string[] request = ReadLine(input).Split(' ');
                    int length = 0;
                    string line;
                    while ((line = ReadLine(input)) != "")
                    {
                        int colon = line.IndexOf(':');
                        if (colon < 0) continue;
                        string header = line.Substring(0, colon).Trim(), value = line.Substring(colon + 1).Trim();
                        if (header.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) length = int.Parse(value);
                        if (header.Equals("Expect", StringComparison.OrdinalIgnoreCase) && value.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                            stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                    }
                    byte[] body = new byte[length];
                    input.ReadExactly(body);

                    string method = request[0], path = request.Length > 1 ? request[1].Split('?')[0] : "";
                    if (method == "POST" && Array.IndexOf(ReportPaths, path) >= 0)
                    {
                        Record(path + " " + Encoding.UTF8.GetString(body).Replace("\r", " ").Replace("\n", " "));
                        Answer(stream, "200 OK", path == "/report/count/adv" ? adAnswer : okAnswer);
                    }
                    else if (method == "GET" && path == SettingsPath)
                        Answer(stream, "200 OK", settingsAnswer);
                    else
                        Answer(stream, "404 Not Found", "");
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is FormatException)
                {
                    // a broken or malformed request: drop the connection
                }
            }
        }

        static string ReadLine(Stream input)
        {
            var bytes = new List<byte>();
            int b;
            while ((b = input.ReadByte()) != '\n')
            {
                if (b < 0) throw new IOException("connection closed");
                if (b != '\r') bytes.Add((byte)b);
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        static void Answer(Stream stream, string status, string body)
        {
            byte[] data = Encoding.UTF8.GetBytes(body);
            stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: "
                + data.Length + "\r\nConnection: close\r\n\r\n"));
            stream.Write(data);
        }

        static void Record(string line)
        {
            lock (recordLock)
            {
                Console.WriteLine(line);
                if (logFile != null) File.AppendAllText(logFile, line + Environment.NewLine);
            }
        }
    }
}
