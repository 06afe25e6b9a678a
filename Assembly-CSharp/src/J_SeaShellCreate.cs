/*
 * Spawns a random shell prefab here, giving it a random velocity with x between -velocity.x and
 * velocity.x and z between half and all of velocity.z. nowCount is static and shared by every
 * spawner; it goes up here and down in J_SeaShell.OnDestroy.
 */
using UnityEngine;

public class J_SeaShellCreate : MonoBehaviour
{
    public GameObject[] seaShellFish;
    public static int nowCount;

    public int maxCount = 10;

    public float time = 1;

    public Vector3 velocity;

    private void Update()
    {
        // The check uses <=, so with maxCount 10 an eleventh shell can still spawn, and the timer
        // runs only while under the cap.
        if (nowCount <= maxCount)
        {
            time -= Time.deltaTime;

            if (seaShellFish.Length > 0 && time <= 0)
            {
                var rand = Random.Range(0, seaShellFish.Length);

                var f = Instantiate(seaShellFish[rand], transform.position, seaShellFish[rand].transform.rotation);
                f.GetComponent<Rigidbody>().velocity = new Vector3(Random.Range(-velocity.x, velocity.x), 0,
                    Random.Range(velocity.z * 0.5f, velocity.z * 1));
                f.name = seaShellFish[rand].name;
                nowCount++;
                // The first spawn waits for the inspector time, 1 second by default, and later
                // spawns wait 3 seconds.
                time = 3;
            }
        }
    }
}
