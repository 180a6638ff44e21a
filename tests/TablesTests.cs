/*
 * Checks that TableManager parses the shipped XML tables into list-and-dictionary pairs. A package
 * table written under a test Resources root checks id order and position parsing. The UI culture
 * is pinned because string lookup follows the system language.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TablesTests : GameTest
{
	/// <summary>
	/// Restores the previous UI culture even if the action throws, so a failing test cannot leave
	/// later tests in another language.
	/// </summary>
	private static void WithCulture(string name, System.Action action)
	{
		CultureInfo before = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo(name);
		try { action(); }
		finally { CultureInfo.CurrentUICulture = before; }
	}

	[Fact]
	public void Init_loads_the_shipped_package_stage_and_string_tables()
	{
		// en-US selects the English column, which is why JumpStage below holds the English text.
		WithCulture("en-US", TableManager.Init);

		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, TableManager.packageTable.list.list.Select(p => p.id));
		Assert.Equal(0, TableManager.packageTable.list.dic[1].price);
		Assert.Equal("BGBasketball", TableManager.packageTable.list.dic[2].object1Name);
		Assert.Equal(new Vector3(400, 600, 0), TableManager.packageTable.list.dic[2].object1Position);

		var stages = TableManager.stageTable.list.list;
		Assert.Equal(Enumerable.Range(1, stages.Count), stages.Select(s => s.stageId));
		Assert.Equal(new[] { 70, 30, 0, 0, 0 }, stages[0].probability);
		// Each stage row holds five percentages whose sum may fall below 100 but never exceed it.
		Assert.All(stages, s => Assert.True(s.probability.Sum() <= 100));

		string jump = TableManager.stringTable.list.dic["JumpStage"].text;
		Assert.Equal("Jump to stage {0}?\n<b>50 gold or watch an ad</b>", jump);
	}

	[Fact]
	public void Package_order_puts_id_0_last_and_the_rest_ascending()
	{
		// Points Resources at the test folder, so Init reads this hand-written XML instead of the
		// shipped table.
		Resources.root = Path.Combine(folder, "Resources");
		Directory.CreateDirectory(Path.Combine(Resources.root, "Xml"));
		// The position is written as "x, y" with a space and a negative value; parsing must give z
		// = 0.
		string row = "<Package><ID>{0}</ID><Price>0</Price><Object1_Position>1.5, -2</Object1_Position></Package>";
		File.WriteAllText(Path.Combine(Resources.root, "Xml", "Package.xml"),
			"<PackageTable>" + string.Format(row, 3) + string.Format(row, 0) + string.Format(row, 1) + "</PackageTable>");

		Assert.True(TableManager.packageTable.Init());

		// Rows are written as 3, 0, 1 and load as 1, 3, 0: id 0 sorts after every other id.
		Assert.Equal(new[] { 1, 3, 0 }, TableManager.packageTable.list.list.Select(p => p.id));
		Assert.Equal(new Vector3(1.5f, -2, 0), TableManager.packageTable.list.dic[0].object1Position);
	}
}
