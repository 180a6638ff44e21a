/*
 * Loads the package table from the Xml/Package text resource into a keyed list of PackageData
 * records, then sorts that list by id. Init reads the XML as a stream. An ID element starts a new
 * record and adds it under its id. Each later known element fills one field of that current
 * record, until the next ID starts another. If the resource is missing, Init returns false before
 * the old list is cleared.
 */
using System.IO;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Evdanix;

public class PackageTable
{
	public class PackageData
	{
		public int id { get; internal set; }
		public int price { get; internal set; }
		public int leaderId { get; internal set; }
		public int zombieId { get; internal set; }
		public int cardId { get; internal set; }
		public int fieldType { get; internal set; }
		public string field1Name { get; internal set; }
		public string field2Name { get; internal set; }
		public string field3Name { get; internal set; }
		public string object1Name { get; internal set; }
		public Vector3 object1Position { get; internal set; }
		public string object2Name { get; internal set; }
		public Vector3 object2Position { get; internal set; }
		public string object3Name { get; internal set; }
		public Vector3 object3Position { get; internal set; }
	}

	public ListEx<int, PackageData> list = new ListEx<int, PackageData>();

	public bool Init()
	{
		string xml = string.Empty;
		TextAsset xmlData = (TextAsset)Resources.Load("Xml/Package");
		if (xmlData == null) return false;
		xml = xmlData.text;
		list.Clear();
		
		// Fields are written into the record created by the most recent ID element, so each
		// record's ID must come before its other elements.
		PackageData data = null;
		XmlTextReader reader = new XmlTextReader(new StringReader(xml));
		// With no resolver, the reader does not fetch external DTDs or entities that the XML
		// refers to.
		reader.XmlResolver = null;
		while (reader.Read()) {
			// ReadString reads an element's text and leaves the reader on its end tag, so the next
			// Read moves past it. Container elements and other names match no case and are
			// skipped.
			switch (reader.Name) {
				case "ID":
					data = new PackageData();
					// int.Parse throws on non-numeric text, and nothing here catches it, so Init
					// throws rather than returning false.
					data.id = int.Parse(reader.ReadString());
					list.Add(data.id, data);
					break;
				case "Price":
					data.price = int.Parse(reader.ReadString());
					break;
				case "Leader":
					data.leaderId = int.Parse(reader.ReadString());
					break;
				case "Zombie":
					data.zombieId = int.Parse(reader.ReadString());
					break;
				case "Card":
					data.cardId = int.Parse(reader.ReadString());
					break;
				case "FieldType":
					data.fieldType = int.Parse(reader.ReadString());
					break;
				case "Field1":
					data.field1Name = reader.ReadString();
					break;
				case "Field2":
					data.field2Name = reader.ReadString();
					break;
				case "Field3":
					data.field3Name = reader.ReadString();
					break;
				case "Object1_Name":
					data.object1Name = reader.ReadString();
					break;
				case "Object1_Position":
					data.object1Position = Util.StringToVector3(reader.ReadString());
					break;
				case "Object2_Name":
					data.object2Name = reader.ReadString();
					break;
				case "Object2_Position":
					data.object2Position = Util.StringToVector3(reader.ReadString());
					break;
				case "Object3_Name":
					data.object3Name = reader.ReadString();
					break;
				case "Object3_Position":
					data.object3Position = Util.StringToVector3(reader.ReadString());
					break;
			}
		}

		// Only the ordered list inside ListEx is sorted, using the comparer below.
		list.list.Sort(new IPackageDataComparer());
		return true;
	}

	public class IPackageDataComparer : IComparer<PackageData>
	{
		/// <summary>
		/// Sorts ids in ascending order but puts 0 after every other id: ids 3, 0, 1 sort to 1, 3,
		/// 0. Equal ids, including two zeros, return 0 before the zero checks run.
		/// </summary>
		public int Compare(PackageData data1, PackageData data2)
		{
			if (data1.id == data2.id) return 0;
			if (data1.id == 0) return 1;
			if (data2.id == 0) return -1;
			if (data1.id < data2.id) return -1;
			if (data1.id > data2.id) return 1;
			return 0;
		}
	}
}
