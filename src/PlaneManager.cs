/*
 * Moves the player in x and y from the input axes and keeps a child camera at half its offset,
 * except during GameManager's countdown. The forward z velocity is never changed. Hitting anything
 * tagged Dead sets GameManager.dead, fires the Explosion-tagged object at the player's position
 * and destroys the player.
 */
using UnityEngine;

public class PlaneManager : MonoBehaviour {
	
	public float rotateSpeed = 15;
	public float tiltDegree;
	
	public Transform cameraChild;
	
	public void Start () {
		if (PlayerPrefs.HasKey("PlaneX"))
			tiltDegree = PlayerPrefs.GetFloat("PlaneX");
		else 
			tiltDegree = .4f;
		cameraChild = transform.GetChild(0);
		// With the default tilt of 0.4, this gives 15/(1 - 0.16) ≈ 17.86.
		rotateSpeed = 15/(1-(tiltDegree*tiltDegree));
	}
	
	public void Update () {
		if (!GameManager.countingDown){
			Vector3 move = Vector3.zero;
			move.x = Input.GetAxis ("Horizontal")*3;
			move.z = Input.GetAxis ("Vertical")*3;
			// The vertical axis drives world y; move.z only carries it into the y slot.
			rigidbody.velocity = new Vector3(move.x, move.z, rigidbody.velocity.z);

			Vector3 finalCamPos = cameraChild.position;
			finalCamPos.y = (transform.position.y)*.5f;
			finalCamPos.x = (transform.position.x)*.5f;
			cameraChild.position = finalCamPos;
		}
		
		else {
			rigidbody.velocity = new Vector3(0, 0, rigidbody.velocity.z);
		}
	}
	
	public void OnCollisionEnter (Collision other){
		print("Col");
		if (other.transform.tag == "Dead"){
			GameManager.dead = true;
			// The camera child is detached first so that it outlives the Destroy below.
			transform.GetChild(0).parent = null;
			var expl = GameObject.FindGameObjectWithTag("Explosion");
			expl.transform.position = transform.position;
			expl.GetComponent<ParticleEmitter>().particleEmitter.emit = true;
			expl.audio.Play();
			Destroy(gameObject);
		};
	}
}
