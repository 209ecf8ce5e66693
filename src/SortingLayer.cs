/*
 * Applies a serialized sorting layer name and order to every Renderer on its GameObject. It does
 * this at Awake, which also runs in edit mode, and whenever the inspector values change through
 * OnValidate.
 */
using UnityEngine;

[RequireComponent( typeof(Renderer) )]
[ExecuteInEditMode]
public class SortingLayer : MonoBehaviour {  

	[SerializeField] int orderInLayer;

	private Renderer _renderer;
	[SortingLayer]	
	[SerializeField] string layerName = "Default";

	void Awake()	{
		LayerName = layerName;
		OrderInLayer = orderInLayer;
	}

	void OnValidate()	{
		LayerName = layerName;
		OrderInLayer = orderInLayer;
	}

	public string LayerName{
		get	{
			return layerName;
		}
		set	{
			layerName = value;
			// GetComponents returns all Renderers on the object, not just the one RequireComponent
			// guarantees.
			foreach( var renderer in GetComponents<Renderer>() )	{
				renderer.sortingLayerName =	layerName;
			}
		}
	}

	public int OrderInLayer	{
		get	{
			return orderInLayer;
		}
		set	{
			orderInLayer = value;
			foreach( var renderer in GetComponents<Renderer>() ){
				renderer.sortingOrder = orderInLayer;
			}
		}
	}
}

class SortingLayerAttribute : PropertyAttribute {}
