// Stand-in for Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredInt: the value is
// kept XOR-ed with a random key chosen for each value, with the implicit conversions the game
// uses.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		private static readonly Random _random = new Random();

		private int _key;
		private int _hidden;

		private ObscuredInt(int value)
		{
			_key = _random.Next(int.MinValue, int.MaxValue);
			_hidden = value ^ _key;
		}

		private int value { get { return _hidden ^ _key; } }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.value; }

		public bool Equals(ObscuredInt other) { return value == other.value; }
		public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
	}
}
