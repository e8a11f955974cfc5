// Stand-in for the game's web server: GET /settings/ (the settings document), GET /getkey and GET /usekey (free-car
// codes between devices, kept in memory) and a blank PNG for any .png path, on 127.0.0.1 at the given port.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

public static class Program
{
	private const int DefaultPort = 8765;
	private const string CodeAlphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

	private static readonly object stateLock = new object();
	// device -> its code, code -> its device, code -> the device that used it.
	private static readonly Dictionary<string, string> codeOfDevice = new Dictionary<string, string>();
	private static readonly Dictionary<string, string> deviceOfCode = new Dictionary<string, string>();
	private static readonly Dictionary<string, string> codeUsedBy = new Dictionary<string, string>();

	private static byte[] blankPng;
	private static string settingsPath;

	public static int Main(string[] args)
	{
		int port = DefaultPort;
		string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		if (!string.IsNullOrEmpty(portText) && (!int.TryParse(portText, out port) || port < 1 || port > 65535))
		{
			Console.Error.WriteLine("usage: GameServer [port]   (or GAME_SERVER_PORT; default " + DefaultPort + ")");
			return 2;
		}
		settingsPath = Path.Combine(AppContext.BaseDirectory, "settings.json");
		blankPng = makeBlankPng();

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		try
		{
			listener.Start();
		}
		catch (HttpListenerException e)
		{
			Console.Error.WriteLine("[server] cannot listen on 127.0.0.1:" + port + ": " + e.Message);
			return 1;
		}
		Console.WriteLine("[server] listening on http://127.0.0.1:" + port + "/");
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			Task.Run(() => handle(context));
		}
	}

	private static void handle(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		HttpListenerResponse response = context.Response;
		string path = request.Url.AbsolutePath;
		try
		{
			if (request.HttpMethod != "GET")
			{
				send(response, 405, "text/plain", Encoding.UTF8.GetBytes("GET only"));
			}
			else if (path == "/settings/" || path == "/settings")
			{
				send(response, 200, "application/json", File.ReadAllBytes(settingsPath));
			}
			else if (path == "/getkey" || path == "/getkey/")
			{
				sendJson(response, getKey(request.QueryString["device_id"]));
			}
			else if (path == "/usekey" || path == "/usekey/")
			{
				sendJson(response, useKey(request.QueryString["device_id"], request.QueryString["code"]));
			}
			else if (path.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
			{
				send(response, 200, "image/png", blankPng);
			}
			else
			{
				send(response, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
			}
			Console.Error.WriteLine("[server] " + request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + response.StatusCode);
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("[server] " + path + ": " + e.Message);
			try
			{
				send(response, 500, "text/plain", Encoding.UTF8.GetBytes("server error"));
			}
			catch (Exception)
			{
			}
		}
	}

	// {"status":"success","data":CODE}: the device's six-character code, the same one every time.
	private static Dictionary<string, string> getKey(string deviceId)
	{
		Dictionary<string, string> answer = new Dictionary<string, string>();
		if (string.IsNullOrEmpty(deviceId))
		{
			answer["status"] = "error";
			answer["data"] = "device_id missing";
			return answer;
		}
		lock (stateLock)
		{
			string code;
			if (!codeOfDevice.TryGetValue(deviceId, out code))
			{
				do
				{
					code = newCode();
				}
				while (deviceOfCode.ContainsKey(code));
				codeOfDevice[deviceId] = code;
				deviceOfCode[code] = deviceId;
			}
			answer["status"] = "success";
			answer["data"] = code;
		}
		return answer;
	}

	// {"status":...}: invalid (no such code), self (the device's own code), already (this device used it before),
	// used (another device used it), ok (another device's code, now used by this one).
	private static Dictionary<string, string> useKey(string deviceId, string code)
	{
		Dictionary<string, string> answer = new Dictionary<string, string>();
		code = code == null ? null : code.Trim().ToUpperInvariant();
		lock (stateLock)
		{
			string owner;
			string user;
			if (string.IsNullOrEmpty(deviceId) || string.IsNullOrEmpty(code) || !deviceOfCode.TryGetValue(code, out owner))
			{
				answer["status"] = "invalid";
			}
			else if (owner == deviceId)
			{
				answer["status"] = "self";
			}
			else if (codeUsedBy.TryGetValue(code, out user))
			{
				answer["status"] = user == deviceId ? "already" : "used";
			}
			else
			{
				codeUsedBy[code] = deviceId;
				answer["status"] = "ok";
			}
		}
		return answer;
	}

	private static string newCode()
	{
		char[] code = new char[6];
		for (int i = 0; i < code.Length; i++)
		{
			code[i] = CodeAlphabet[RandomNumberGenerator.GetInt32(CodeAlphabet.Length)];
		}
		return new string(code);
	}

	private static void sendJson(HttpListenerResponse response, Dictionary<string, string> answer)
	{
		StringBuilder json = new StringBuilder("{");
		foreach (KeyValuePair<string, string> pair in answer)
		{
			if (json.Length > 1)
			{
				json.Append(',');
			}
			json.Append(jsonString(pair.Key)).Append(':').Append(jsonString(pair.Value));
		}
		json.Append('}');
		send(response, 200, "application/json", Encoding.UTF8.GetBytes(json.ToString()));
	}

	private static string jsonString(string text)
	{
		StringBuilder quoted = new StringBuilder("\"");
		foreach (char c in text)
		{
			if (c == '"' || c == '\\')
			{
				quoted.Append('\\').Append(c);
			}
			else if (c < ' ')
			{
				quoted.Append("\\u").Append(((int)c).ToString("x4"));
			}
			else
			{
				quoted.Append(c);
			}
		}
		return quoted.Append('"').ToString();
	}

	private static void send(HttpListenerResponse response, int status, string contentType, byte[] body)
	{
		response.StatusCode = status;
		response.ContentType = contentType;
		response.ContentLength64 = body.Length;
		response.OutputStream.Write(body, 0, body.Length);
		response.OutputStream.Close();
	}

	// A valid 1x1 transparent PNG: signature, IHDR, zlib-compressed IDAT, IEND.
	private static byte[] makeBlankPng()
	{
		MemoryStream png = new MemoryStream();
		png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
		byte[] header = new byte[13];
		writeBigEndian(header, 0, 1);
		writeBigEndian(header, 4, 1);
		header[8] = 8;   // bit depth
		header[9] = 6;   // RGBA
		writeChunk(png, "IHDR", header);
		MemoryStream pixels = new MemoryStream();
		using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
		{
			zlib.Write(new byte[] { 0, 0, 0, 0, 0 }, 0, 5);   // filter byte, then one transparent pixel
		}
		writeChunk(png, "IDAT", pixels.ToArray());
		writeChunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	private static void writeChunk(Stream png, string type, byte[] data)
	{
		byte[] length = new byte[4];
		writeBigEndian(length, 0, (uint)data.Length);
		png.Write(length, 0, 4);
		byte[] typeAndData = new byte[4 + data.Length];
		Encoding.ASCII.GetBytes(type).CopyTo(typeAndData, 0);
		data.CopyTo(typeAndData, 4);
		png.Write(typeAndData, 0, typeAndData.Length);
		byte[] crc = new byte[4];
		writeBigEndian(crc, 0, crc32(typeAndData));
		png.Write(crc, 0, 4);
	}

	private static uint crc32(byte[] bytes)
	{
		uint crc = 0xFFFFFFFF;
		foreach (byte b in bytes)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++)
			{
				crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
		}
		return crc ^ 0xFFFFFFFF;
	}

	private static void writeBigEndian(byte[] buffer, int offset, uint value)
	{
		buffer[offset] = (byte)(value >> 24);
		buffer[offset + 1] = (byte)(value >> 16);
		buffer[offset + 2] = (byte)(value >> 8);
		buffer[offset + 3] = (byte)value;
	}
}
