/*
 * Moves the assigned plate with the arrow keys at speed units per second and toggles it active
 * with Space.
 */
using UnityEngine;

public class J_PlantContol : MonoBehaviour
{
    public GameObject plate;

    public float speed = 1;

    private void Start()
    {
    }

    private void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
            plate.transform.Translate(Vector3.forward * speed * Time.deltaTime);
        if (Input.GetKey(KeyCode.DownArrow))
            plate.transform.Translate(Vector3.back * speed * Time.deltaTime);
        if (Input.GetKey(KeyCode.LeftArrow))
            plate.transform.Translate(Vector3.left * speed * Time.deltaTime);
        if (Input.GetKey(KeyCode.RightArrow))
            plate.transform.Translate(Vector3.right * speed * Time.deltaTime);
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // The plate still moves while inactive, since the arrow-key moves don't check its
            // active state.
            if (plate.activeInHierarchy)
                plate.SetActive(false);
            else
                plate.SetActive(true);
        }
    }
}
