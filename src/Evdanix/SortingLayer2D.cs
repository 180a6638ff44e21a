/*
 * Applies the inspector's sorting layer name and order to this object's Renderer once in Awake, in
 * edit mode as well as in play mode.
 */
using UnityEngine;

namespace Evdanix
{
[ExecuteInEditMode]
public class SortingLayer2D : MonoBehaviour {

    public string layerName;
    public int sortingOrder;

	// Use this for initialization
	void Awake () 
    {
        GetComponent<Renderer>().sortingLayerName = layerName;
        GetComponent<Renderer>().sortingOrder = sortingOrder;
	}
	
	void Start () 
    {
	
	}
	
	void Update () 
    {
	
	}
}
}
