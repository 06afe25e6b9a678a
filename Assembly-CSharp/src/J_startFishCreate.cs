/*
 * Spawns a random prefab from startFish at this object's position once per second while the static
 * nowCount is at most maxCount. Each spawn gets a random velocity and plays the attached
 * AudioSource. nowCount is shared by every instance of this spawner.
 */
using UnityEngine;

public class J_startFishCreate : MonoBehaviour {


	public GameObject[] startFish;
	public static int nowCount;
	public Vector3 velocity;
	public int maxCount = 10;
	public float time = 1.0f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	  // The check uses <=, so a maxCount of 10 allows spawns at counts 0 through 10, i.e. eleven.
	  if(nowCount <= maxCount)
	  {
	   time -= Time.deltaTime;

	    if(startFish.Length > 0 && time <= 0)
		{
		  int index = Random.Range(0,startFish.Length);

		  GameObject fish = GameObject.Instantiate(startFish[index],transform.position,startFish[index].transform.rotation);
		  // Keeping the prefab's name, without "(Clone)", lets J_plate's name checks recognise the
		  // creature.
		  fish.name = startFish[index].name;
		  // x is picked from -velocity.x to velocity.x and z from half to all of velocity.z; e.g.
		  // (2,0,4) gives x in -2..2 and z in 2..4.
		  fish.GetComponent<Rigidbody>().velocity = new Vector3(Random.Range(-velocity.x,velocity.x),0,Random.Range(velocity.z * 0.5f,velocity.z * 1f));

		  nowCount ++;
		  // Resets to one second whatever the inspector's starting value was.
		  time = 1.0f;

		    GetComponent<AudioSource>().Play();
		}
	   }
	}
}
