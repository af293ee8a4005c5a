using UnityEngine;

/// <summary>
/// Follows the player at half its offset; the player's y drives local z, so this camera's parent is
/// rotated relative to the world.
/// </summary>
public class PlayCamera : MonoBehaviour {
	
	GameObject player;
	
	public void Start () {
		player = GameObject.FindGameObjectWithTag("Player");
	}
	
	public void Update () {
		// The player is destroyed when it hits a deadly piece; the camera then stays where it is.
		if (player == null)
			return;
		Vector3 pos = transform.localPosition;
		pos.z = (player.transform.position.y)*.5f;
		transform.localPosition = pos;
		pos = transform.position;
		pos.x = (player.transform.position.x)*.5f;
		transform.position = pos;
	}
}
