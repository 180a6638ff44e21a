/*
 * Holds the shared package, stage and string tables as static fields, and Init loads each of them
 * in turn.
 */
using Evdanix;

public static class TableManager
{
	public static PackageTable packageTable = new PackageTable();
	public static StageTable stageTable = new StageTable();
	public static StringTable stringTable = new StringTable();

	public static void Init()
	{
		packageTable.Init();
		stageTable.Init();
		stringTable.Init();
	}
}
