/*
 * At Start, shows the string table entry for stringId, or stringId itself when the table lacks it,
 * writing through a UIRectText on this object or a parent so the box resizes, and otherwise
 * straight to the Text.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UIStingTableText : MonoBehaviour
{
	public Text target { get; private set; }

	public string stringId;

	private void Awake()
	{
		target = GetComponent<Text>();
	}

	void Start()
    {
		if (TableManager.stringTable.list.dic.ContainsKey(stringId))
		{
			UIRectText rt = target.GetComponentInParent<UIRectText>();
			if(rt != null)
			{
				rt.text = TableManager.stringTable.list.dic[stringId].text;
			}
			else
			{
				target.text = TableManager.stringTable.list.dic[stringId].text;
			}
		}
		else
		{
			UIRectText rt = target.GetComponentInParent<UIRectText>();
			if (rt != null)
			{
				rt.text = stringId;
			}
			else
			{
				target.text = stringId;
			}
		}
	}
}
