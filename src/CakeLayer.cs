/*
 * Puts a sprite's texture on this object's renderer material, cropped to a window of width by
 * height texels.
 */
using UnityEngine;

public class CakeLayer : MonoBehaviour 
{
    private Material _material;
	public float width = 240, height = 293;
	/// <summary>
	/// Fetched lazily, preferring a SkinnedMeshRenderer over a MeshRenderer; it stays null when
	/// neither is attached.
	/// </summary>
	private Material material {
		get { 
			if (_material == null) {
				if (GetComponent<SkinnedMeshRenderer> () != null) {
					_material = GetComponent<SkinnedMeshRenderer> ().material;
				} else if (GetComponent<MeshRenderer> () != null) {
					_material = GetComponent<MeshRenderer> ().material;
				}
			}
			return _material;
		} set {
			_material = value;
		}
    }

	public void Awake() {
        AutoTile();
    }
	
	public void AutoTile() {
        material.shader = Shader.Find ("Mobile/Particles/Alpha Blended");
		// Scale and offset centre the window horizontally: a 480-wide texture gives scale 240/480
		// = 0.5 and offset (480-240)/960 = 0.25.
		material.mainTextureScale = new Vector2 (width / material.mainTexture.width, height / material.mainTexture.height);
		material.mainTextureOffset = new Vector2 ((material.mainTexture.width-width)/(2*material.mainTexture.width), 0);
	}
	
	public void SetSprite(Sprite _sprite)
	{
		material.mainTexture = _sprite.texture;
		AutoTile ();
	}
}
