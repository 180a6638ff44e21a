/*
 * Loads stage rows from the Stage XML resource into a list keyed by stage id, then sorts them by
 * id. Each Stage element starts a new record, and the Prob elements after it fill that record's
 * five probability slots. Init returns false only when the resource is missing, and it clears the
 * list before refilling it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.IO;

public class StageTable
{
	public Evdanix.ListEx<int, StageData> list = new Evdanix.ListEx<int, StageData>();


	public bool Init()
	{
		string text = string.Empty;

		TextAsset textAsset = Resources.Load("Xml/Stage") as TextAsset;
		if (textAsset == null)
		{
			return false;
		}

		text = textAsset.text;

		this.list.Clear();

		StageData stageData = null;

		// Element names are matched without regard to nesting, so element order in the file
		// decides which record a value lands in.
		XmlTextReader xmlTextReader = new XmlTextReader(new StringReader(text));
		while (xmlTextReader.Read())
		{
			switch (xmlTextReader.Name)
			{
				case "Stage":
					stageData = new StageData();
					// ReadString takes the element's text content, which must parse as an integer.
					stageData.stageId = int.Parse(xmlTextReader.ReadString());

					this.list.Add(stageData.stageId, stageData);
					break;

				// Prob1 to Prob5 map to indices 0 to 4 of the most recently started stage.
				case "Prob1": stageData.probability[0] = int.Parse(xmlTextReader.ReadString()); break;
				case "Prob2": stageData.probability[1] = int.Parse(xmlTextReader.ReadString()); break;
				case "Prob3": stageData.probability[2] = int.Parse(xmlTextReader.ReadString()); break;
				case "Prob4": stageData.probability[3] = int.Parse(xmlTextReader.ReadString()); break;
				case "Prob5": stageData.probability[4] = int.Parse(xmlTextReader.ReadString()); break;
			}
		}

		// Ascending by stageId, so ids read as 3, 1, 2 end up as 1, 2, 3.
		this.list.list.Sort(new IStageDataComparer());

		return true;
	}


	public class StageData
	{
		public int stageId { get; internal set; }
		public int[] probability { get; internal set; }


		public StageData()
		{
			this.probability = new int[5];
		}
	}

	public class IStageDataComparer : IComparer<StageData>
	{
		public int Compare(StageData data1, StageData data2)
		{
			if (data1.stageId > data2.stageId)
			{
				return 1;
			}
			else if (data1.stageId < data2.stageId)
			{
				return -1;
			}
			return 0;
		}
	}
}
