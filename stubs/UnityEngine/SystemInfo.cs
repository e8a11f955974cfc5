// Stand-in for the engine's SystemInfo (UnityEngine): the device id is GAME_DEVICE_ID, else an id made once and kept
// in the data folder.
using System;
using System.IO;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
				if (!string.IsNullOrEmpty(id))
				{
					return id;
				}
				string file = Path.Combine(Application.persistentDataPath, "device_id");
				if (File.Exists(file))
				{
					id = File.ReadAllText(file).Trim();
				}
				if (string.IsNullOrEmpty(id))
				{
					id = Guid.NewGuid().ToString("N");
					File.WriteAllText(file, id);
				}
				return id;
			}
		}
	}
}
