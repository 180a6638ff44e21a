/*
 * Checks three Evdanix collection types: ListEx keeps the first value of a repeated key,
 * MultiKeyDictionary adds inner dictionaries when read, and ProtectInt and ProtectFloat read back
 * what was stored.
 */
using System.Reflection;
using Evdanix;
using Xunit;

public class CollectionsTests : GameTest
{
	[Fact]
	public void ListEx_keeps_the_first_value_of_a_duplicate_key()
	{
		var list = new ListEx<int, string>();
		list.Add(1, "a");
		// This second Add with key 1 is expected to be dropped, so list and dic both keep "a".
		list.Add(1, "b");
		list.Add(2, "c");

		Assert.Equal(new[] { "a", "c" }, list.list);
		Assert.Equal("a", list.dic[1]);
	}

	[Fact]
	public void MultiKeyDictionary_indexer_adds_an_inner_dictionary_and_ContainsKey_does_not()
	{
		var dic = new MultiKeyDictionary<string, int, string>();

		Assert.False(dic.ContainsKey("a", 1));
		Assert.Empty(dic);

		dic["a"][1] = "x";
		Assert.True(dic.ContainsKey("a", 1));
		// Reading dic["b"] also adds an inner dictionary, an empty one, which is why Count is 2.
		Assert.Empty(dic["b"]);
		Assert.Equal(2, dic.Count);
	}

	[Fact]
	public void ProtectInt_and_ProtectFloat_read_back_and_read_0_when_one_copy_is_changed()
	{
		var i = new ProtectInt("gold") { value = 7 };
		var f = new ProtectFloat { value = -2.5f };
		Assert.Equal(7, i.value);
		Assert.Equal(-2.5f, f.value);

		// Only the private _value field is overwritten here, and that alone is expected to make
		// value read 0.
		typeof(ProtectInt).GetField("_value", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(i, 9999);
		typeof(ProtectFloat).GetField("_value", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, 3.0f);
		Assert.Equal(0, i.value);
		Assert.Equal(0f, f.value);
	}
}
