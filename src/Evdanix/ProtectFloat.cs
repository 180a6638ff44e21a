/*
 * Holds a float plus an encoded second copy, and returns 0 instead of the value whenever the two
 * no longer agree. The integer part is stored as a random base plus its bitwise complement, and
 * the fraction is stored separately. For base 5000 and 3.25, ~3 is -4, so 4996 is kept; GetValue
 * computes 4996-5000 = -4, then ~-4 = 3, plus 0.25.
 */
using UnityEngine;

namespace Evdanix
{
	public class ProtectFloat
	{
		private float _value;
		private int _baseValue;
		private int _intValue;
		private float _floatValue;
		public string logName { get; private set; }

		public ProtectFloat()
		{
			_baseValue = Random.Range(1000, 10000);
			this.value = 0.0f;
		}

		public ProtectFloat(string log_name)
		{
			_baseValue = Random.Range(1000, 10000);
			this.value = 0.0f;
			this.logName = log_name;
		}

		public float value
		{
			set { SetValue(value); }
			get { return GetValue(); }
		}

		private void SetValue(float value_)
		{
			_value = value_;
			_intValue = (int)value_;
			_floatValue = value_ - _intValue;
			_intValue = _baseValue + ~_intValue;
		}

		private float GetValue()
		{
			int temp1 = _intValue - _baseValue;
			float temp2 = ~temp1 + _floatValue;

			if (_value != temp2)
			{
				return 0.0f;
			}

			return _value;
		}
	}
}
