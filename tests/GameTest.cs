// The base of every test: a fresh data folder, fresh plugin and engine state, the game's static fields as they were
// at start, the game server stand-in on a loopback port, and the host's scenes started at the main menu.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	private static Dictionary<FieldInfo, object> statics;
	private static string server;
	private readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		EngineHost.Reset();
		PluginStandIns.Reset();
		RestoreStatics();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
		Environment.SetEnvironmentVariable("GAME_DEVICE_ID", "device-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_SERVER", Server());
		Launch();
	}

	// The app started again on the same phone: the engine and the game's static fields anew, the saved prefs and the
	// plugins' state kept; returns the screen.
	protected static string Relaunch()
	{
		EngineHost.Reset();
		RestoreStatics();
		return Launch();
	}

	private static string Launch()
	{
		Scenes.register();
		EngineHost.Start();
		EngineHost.Run(3f, Player.step);
		return Player.screen();
	}

	// Runs the player's lines and returns the screen.
	protected static string Do(params string[] lines)
	{
		foreach (string line in lines)
		{
			Player.perform(line);
		}
		return Player.screen();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Directory.Delete(dataPath, true);
	}

	private static void RestoreStatics()
	{
		if (statics == null)
		{
			statics = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(GameController).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
			{
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!f.IsLiteral && !f.IsInitOnly)
					{
						statics[f] = f.GetValue(null);
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> field in statics)
		{
			field.Key.SetValue(null, field.Value);
		}
	}

	// The server stand-in, started once on a free loopback port in this process.
	private static string Server()
	{
		if (server == null)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			MethodInfo main = Assembly.Load("GameServer").GetType("Program").GetMethod("Main");
			new Thread(() => main.Invoke(null, new object[] { new[] { port.ToString() } })) { IsBackground = true }.Start();
			server = "127.0.0.1:" + port;
			for (int i = 0; i < 100; i++)
			{
				try
				{
					new TcpClient("127.0.0.1", port).Dispose();
					break;
				}
				catch (SocketException)
				{
					Thread.Sleep(50);
				}
			}
		}
		return server;
	}
}
