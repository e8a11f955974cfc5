// Stand-in for the anti-cheat plugin's protected int (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt): an int kept
// in memory XOR-ed with a per-value key, converting to and from int.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt
	{
		private int hiddenValue;
		private int cryptoKey;

		private ObscuredInt(int value)
		{
			cryptoKey = Environment.TickCount | 1;
			hiddenValue = value ^ cryptoKey;
		}

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt(value);
		}

		public static implicit operator int(ObscuredInt value)
		{
			return value.hiddenValue ^ value.cryptoKey;
		}
	}
}
