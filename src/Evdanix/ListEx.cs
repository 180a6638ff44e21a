/*
 * Keeps values both in a key lookup and in an insertion-ordered list, and Add, Remove and Clear
 * update both together. Adding an existing key is ignored, and removing an absent key does
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Evdanix
{
	public class ListEx<TKey, TValue> where TValue : class
	{
		public Dictionary<TKey, TValue>	dic = new Dictionary<TKey, TValue>();
		public List<TValue>				list = new List<TValue>();

		public void Add(TKey key_ , TValue value_)
		{
			if (dic.ContainsKey(key_))
			{
				return;
			}

			dic.Add(key_, value_);
			list.Add(dic[key_]);
		}

		public void Remove(TKey key_)
		{
			if (!dic.ContainsKey(key_))
			{
				return;
			}

			list.Remove(dic[key_]);
			dic.Remove(key_);
		}

		public void Clear()
		{
			dic.Clear();
			list.Clear();
		}
    }
}
