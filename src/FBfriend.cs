/*
 * Holds one Facebook friend's status, id, name, score, picture address and loaded sprite.
 */
using UnityEngine;

public class FBfriend {
	public FBstatus status;

	public string id;
	public string name;
	public string score;
	public string pictureUrl;
	public Sprite picture;
}
