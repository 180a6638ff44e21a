/*
 * Keeps an int alongside a copy stored as a random base plus its bitwise complement, and returns 0
 * if decoding no longer matches. With base 2000 and value 7, ~7 is -8, so 1992 is stored; reading
 * computes 1992-2000 = -8 and ~-8 = 7.
 */
using UnityEngine;

namespace Evdanix
{
	public class ProtectInt
	{
		private int _value;
		private int _baseValue;
		private int _tempValue;
		public string logName { get; private set; }

		public ProtectInt()
		{
			_baseValue = Random.Range(1000, 10000);
			this.value = 0;
		}

		public ProtectInt(string log_name)
		{
			_baseValue = Random.Range(1000, 10000);
			this.value = 0;
			this.logName = log_name;
		}

		public int value
		{
			set { SetValue(value); }
			get { return GetValue(); }
		}

		private void SetValue(int value_)
		{
			_value = value_;
			_tempValue = _baseValue + ~value_;
		}

		private int GetValue()
		{
			int temp = _tempValue - _baseValue;
			temp = ~temp;

			if (_value != temp)
			{
				return 0;
			}

			return _value;
		}
	}
}
