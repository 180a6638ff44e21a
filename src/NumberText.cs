/*
 * Shows an integer as a row of digit objects spawned from a prefab, laid out under pivot and
 * centred on it. SetNumber stores the value, then calls Clear to deactivate and forget the
 * previous digit objects. It then creates one Number per position counted by Util.GetCipher and
 * hands each its digit. Awake shows 0 and OnDisable releases the digits, so the row is rebuilt on
 * every call.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdanix;

public class NumberText : MonoBehaviour
{
    public enum Type
    {
        WHITE = 0,
    }
    //---------------------------

    public Transform pivot;

    public Type type;

    public int spacing = 55;

    /// <summary>
    /// Holds the digit objects in creation order; index i is position i + 1 as passed to
    /// Util.GetCipherNum.
    /// </summary>
    private List<Number> _numberList = new List<Number>();

    //---------------------------

    public int number { get; private set; }

    //-------------------------------------

    private void Awake()
    {
        SetNumber(0);
    }

    private void OnDisable()
    {
        Clear();
    }

    public void SetNumber(int number_)
    {
        number = number_;

        // Because Clear empties _numberList here, the loop below always takes the create branch.
        Clear();

        int cipher = Util.GetCipher(number_);
        // Centres the row on pivot. For example, cipher 3 with spacing 55 gives x = 55, 0 and -55,
        // so position 1 sits furthest right.
        float start_x = (cipher - 1) * spacing * 0.5f;
        for (int i = 0; i < cipher; i++)
        {
            int num = Util.GetCipherNum(number, i + 1);	//1부터 시작

            Number num_renderer;
            if (i < _numberList.Count)
            {
                num_renderer = _numberList[i];
            }
            else
            {
                // The prefab comes from the "Object" group, with its name chosen by
                // GetNumberPrefabName from type.
                var go = GameObjectManager.I.CreateGameObject("Object",GetNumberPrefabName(type));
                go.SetActive(true);

                num_renderer = go.GetComponent<Number>();
                _numberList.Add(num_renderer);
            }

            num_renderer.transform.SetParent(pivot);
            // Local position is set after reparenting, so whatever world position SetParent kept
            // is overwritten.
            num_renderer.transform.localPosition = new Vector3(start_x, 0, 0);

            num_renderer.SetNumber(num);

            start_x -= spacing;
        }

        for (int i = cipher; i < _numberList.Count; i++)
        {
            _numberList[i].gameObject.SetActive(false);
            _numberList.Remove(_numberList[i]);
        }
    }

    public void SetColor(Color color_)
    {
        for (int i = 0; i < _numberList.Count; i++)
        {
            var number = _numberList[i];
            number.numberSprite.spriteRenderer.color = color_;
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
    private static string GetNumberPrefabName(Type type_)
    {
        switch (type_)
        {
            case Type.WHITE: return "Number_White";
        }
        return string.Empty;
    }
}
