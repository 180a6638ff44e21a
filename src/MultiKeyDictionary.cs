/*
 * Two-level dictionary whose indexer adds an empty inner dictionary for an unseen outer key, so
 * callers can write inner entries directly.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
	public new Dictionary<T2, T3> this[T1 key]
	{
		get
		{
			if (!this.ContainsKey(key))
				this.Add(key, new Dictionary<T2, T3>());

			Dictionary<T2, T3> dic;
			this.TryGetValue(key, out dic);
			return dic;
		}
	}

	public bool ContainsKey(T1 key1, T2 key2)
	{
		Dictionary<T2, T3> dic;
		this.TryGetValue(key1, out dic);
		// A missing outer key means no pair exists; nothing is created here.
		if (dic == null)
			return false;

		return dic.ContainsKey(key2);
	}
}
