/*
 * Spawns a random fish prefab at this object's position after a countdown, copying the prefab's
 * name and rotation and adding a random yaw between minAngle and maxAngle.
 */
using UnityEngine;

public class J_FishCreate : MonoBehaviour
{
    public GameObject[] fishPrefebs;

    public float intervalTimeMin = 6;
    public float intervalTimeMax = 12;

    private float time;


    public float minAngle;
    public float maxAngle;


    private void Start()
    {
        // The first delay uses the plain min to max range.
        time = Random.Range(intervalTimeMin,intervalTimeMax);
    }

    private void Update()
    {
        time -= Time.deltaTime;

        if (time <= 0)
        {
            // Later delays double the upper bound: with 6 and 12, the next spawn comes 6 to 24
            // seconds later.
            time = Random.Range(intervalTimeMin, intervalTimeMax*2f);

            // The integer range excludes the array length, so the index is always a valid prefab
            // slot.
            var rand = Random.Range(0, fishPrefebs.Length);

            var f = Instantiate(fishPrefebs[rand], transform.position, fishPrefebs[rand].transform.rotation);
            f.name = fishPrefebs[rand].name;
            f.transform.Rotate(new Vector3(0, Random.Range(minAngle,maxAngle), 0));
        }
    }
}
