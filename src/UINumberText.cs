/*
 * Lays out an integer as a row of UINumber digits centred on pivot, using red or blue prefabs
 * chosen by type. Unlike a full rebuild, SetNumber keeps existing digit objects by index, updates
 * them, creates only the missing ones and deactivates any extras. Awake is empty, so nothing is
 * shown until the first SetNumber. OnDisable deactivates all digits and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdanix;

public class UINumberText : MonoBehaviour
{
    public enum Type
    {
        RED = 0,
        BLUE,
    }
    //---------------------------

    public Transform pivot;

    public Type type;

    public int spacing = 55;

    /// <summary>
    /// The digit objects currently shown, with index i holding position i + 1 as passed to
    /// Util.GetCipherNum.
    /// </summary>
    private List<UINumber> _numberList = new List<UINumber>();

    //---------------------------

    public int number { get; private set; }

    //-------------------------------------

    private void Awake()
    {
    }

    private void OnDisable()
    {
        Clear();
    }

    public void SetNumber(int number_)
    {
        number = number_;

        int cipher = Util.GetCipher(number_);
        // Centres the row. For example, cipher 2 with spacing 55 gives x = 27.5 and -27.5.
        float start_x = (cipher - 1) * spacing * 0.5f;
        for (int i = 0; i < cipher; i++)
        {
            int num = Util.GetCipherNum(number, i + 1);	//1부터 시작

            UINumber num_renderer;
            // Existing digits are reused in place, so raising the value creates only the
            // additional positions.
            if (i < _numberList.Count)
            {
                num_renderer = _numberList[i];
            }
            else
            {
                var go = GameObjectManager.I.CreateGameObject("UI", GetUINumberPrefabName(type));
                go.SetActive(true);

                num_renderer = go.GetComponent<UINumber>();
                _numberList.Add(num_renderer);
            }

            num_renderer.transform.SetParent(pivot);
            num_renderer.transform.localPosition = new Vector3(start_x, 0, 0);

            num_renderer.SetNumber(num);

            start_x -= spacing;
        }

        // Walks backwards so removals do not shift entries not yet visited. For example, going
        // from 4 digits to 2 removes index 3, then index 2.
        for (int i = _numberList.Count - 1; i >= cipher; i--)
        {
            _numberList[i].gameObject.SetActive(false);
            _numberList.Remove(_numberList[i]);
        }
    }

    private void Clear()
    {
        for (int i = 0; i < _numberList.Count; i++)
        {
            _numberList[i].gameObject.SetActive(false);
        }
        _numberList.Clear();
    }

    /// <summary>
    /// Maps each Type to its prefab name; a value with no case returns an empty string.
    /// </summary>
    private static string GetUINumberPrefabName(Type type_)
    {
        switch (type_)
        {
            case Type.RED: return "UINumber_Red";
            case Type.BLUE: return "UINumber_Blue";
        }
        return string.Empty;
    }
}
