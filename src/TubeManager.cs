/*
 * Scrolls the tube toward -z at a speed that grows every frame and recycles obstacles. Once the
 * tube's z offset passes tubeLength, the child with the lowest world z moves to the far end, at 15
 * times the running obstacle count. tubeLength then grows by 15, so the next recycle comes one
 * segment later. Reuse also swaps the obstacle's Dead-tagged child for a random Waiting-tagged
 * object. `speed` is static and shared, and Start resets it from startSpeed.
 */
using UnityEngine;
using UnityScript.Lang;

public class TubeManager : MonoBehaviour {

	public int obstacles = 2;
	public Transform[] obstacleList;
	public float tubeLength = 15;
	public float startSpeed;
	public float speedIncreaser =.1f;
	public static float speed = 4;
	 
	public GameObject[] InstantiatedObstacles2;
	public Array InstantiatedObstacles = new Array();
		
	public void Start () {
		speed = startSpeed;
		InstantiatedObstacles = new Array(InstantiatedObstacles2);
	}
	
	public void MakeNew (){
		Transform instantiatedObstacle = (Transform)Instantiate(obstacleList[Random.Range(0, obstacleList.Length)], transform.position, Quaternion.identity);
		instantiatedObstacle.transform.parent = transform;
		instantiatedObstacle.localPosition = new Vector3(0,0,15*obstacles);
		obstacles +=1;
		instantiatedObstacle.transform.name = "" + obstacles;
		ObstacleManager obstacleManager = instantiatedObstacle.GetComponent<ObstacleManager>();
		if (obstacleManager)
			obstacleManager.rotateSpeed = Random.Range(-100,100);
		
		InstantiatedObstacles.Add(instantiatedObstacle.gameObject);
		// The newest obstacle is added before index 0 is destroyed and removed, so the list keeps
		// its length.
		Destroy((Object)InstantiatedObstacles[0]);
		InstantiatedObstacles.RemoveAt(0);
	}
	
	public void Reuse(Transform obstacle) {
		
		// For example, with obstacles at 2 the obstacle goes to local z 30 and the count becomes
		// 3.
		int position = 15*obstacles;
		obstacle.localPosition = new Vector3(0,0,position);
		obstacles +=1;
		
		ObstacleManager obstacleManager = obstacle.GetComponent<ObstacleManager>();
		if (obstacleManager)
			obstacleManager.rotateSpeed = Random.Range(-100,100);
			
		// Each Dead-tagged child is parked under ObstacleList and retagged Waiting. A random
		// Waiting object, possibly the one just parked, is then attached at the obstacle's origin
		// and retagged Dead.
		foreach (Transform child in obstacle) {
			if (child.tag == "Dead"){
				child.tag = "Waiting";
				child.parent = GameObject.Find("ObstacleList").transform;
			}
		}
		
		GameObject[] waiting = GameObject.FindGameObjectsWithTag("Waiting");
		GameObject obj = waiting[Random.Range(0, waiting.Length)];
		obj.transform.parent = obstacle;
		obj.transform.localPosition = new Vector3(0,0,0);
		obj.transform.tag = "Dead";
		
		obstacle.GetComponent<ObstacleManager>().DoUpdate();
		
	}
	
	public void Update () {
		if (!GameManager.dead && !GameManager.start){
		// Speed rises linearly; with speedIncreaser 0.1 it gains 1 every 10 seconds.
		speed+= Time.deltaTime * speedIncreaser;
		transform.Translate(new Vector3(0,0,-Time.deltaTime*speed));
		// With tubeLength 15, a tube z of -15.1 triggers a recycle, and the next threshold becomes
		// 30.
		if (Mathf.Abs(transform.position.z) > tubeLength){
			Transform passedObstacle = null;
			// Iterating a Transform visits only its direct children; the one with the lowest world
			// z is the obstacle that has just been passed.
			foreach (Transform obstacle in transform) {
				if (passedObstacle == null){
					passedObstacle = obstacle;
				} else {
					if (obstacle.transform.position.z < passedObstacle.transform.position.z){
						passedObstacle = obstacle;
					}
				}
			}
			Reuse(passedObstacle);
			tubeLength += 15;
		}
		}
	}
}
