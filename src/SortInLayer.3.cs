using UnityEngine;

#if UNITY_EDITOR
[ExecuteInEditMode]
#endif
public class SortInLayer : MonoBehaviour {

	public int _sortingLayer;
	public int _orederInLayer;

	// Use this for initialization
	public void Start () {
		SetLayer();
	}

	public void SetLayer () {

		Debug.Log ("Sort In Layer... ("+gameObject.name+")");

		var rendererArray = GetComponentsInChildren<Renderer>();
		foreach(var r in rendererArray)
		{
			r.sortingLayerName = SortingLayer.layers[_sortingLayer].name;
			r.sortingOrder = (_orederInLayer);
		}

		var meshRendererArray = GetComponentsInChildren<MeshRenderer>();
		foreach(var r in meshRendererArray)
		{
			r.sortingLayerName = SortingLayer.layers[_sortingLayer].name;
			r.sortingOrder = (_orederInLayer);
		}

		var skinnedMeshRendererArray = GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(var r in skinnedMeshRendererArray)
		{
			r.sortingLayerName = SortingLayer.layers[_sortingLayer].name;
			r.sortingOrder = (_orederInLayer);
		}
	}

}
