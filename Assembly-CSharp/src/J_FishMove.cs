/*
 * Moves a fish forward at 2 units per second until catched() makes it follow a target transform. A
 * hit on "Plane" while caught ends the catch and clears the target's J_plate.plateCatching. A hit
 * on a "kuang"-tagged object while caught scores the fish through J_PangGetFishManager and marks
 * it fallIntoBox, after which it is destroyed after 60 seconds. An uncaught fish hitting "kuang"
 * turns around. Fish more than 150 pixels outside the screen are destroyed.
 */
using UnityEngine;

public class J_FishMove : MonoBehaviour
{
    public Animator animator;

    public bool changeState;

    private float catchingTime = 15;

    public bool catching;
    public bool fallIntoBox;

    public float changeStateTimeMin;
    public float changeStateTimeMax;
    private float killTime = 60;

    public Transform targetTran;
    public bool followtarget;

    public Transform bigplate;
    private Vector3 originalScale;

    public GameObject net;
    private GameObject fishnet;

    private void Start()
    {
        animator = GetComponent<Animator>();
        bigplate = GameObject.Find("PenZi").transform;
        originalScale = transform.localScale;
    }

    private void Update()
    {
        if (!changeState)
            changeState = true;

        if (catching)
        {
            // While catching but no longer following, after Escaped or Release, the fish neither
            // follows nor swims forward and stays where it is.
            if (followtarget) 
                transform.position = targetTran.position;
        }
        else
        {
            transform.Translate(Vector3.forward * 2 * Time.deltaTime);
        }

        //移出屏幕则删除
        var s = Camera.main.WorldToScreenPoint(transform.position);
        if (s.x < -150 || s.x > Screen.width + 150 || s.y < -150 || s.y > Screen.height + 150)
            Destroy(gameObject);

        if (fallIntoBox)
        {
            killTime -= Time.deltaTime;
            if (killTime <= 0) Destroy(gameObject);
        }
    }

    private void ChangeAnimatorState()
    {
        animator.SetInteger("zhuangtai", Random.Range(1, 5));
        changeState = false;
    }

    public void catched(Transform target)
    {
        // A fish already in the box can't be caught again.
        if (!fallIntoBox)
        {
            animator.SetInteger("zhuangtai", 2);
            targetTran = target;
            catching = true;
            followtarget = true;
        }
    }

    public void Escaped()
    {
        // catching stays true, so the fish stays still rather than resuming its swim.
        followtarget = false;
        animator.SetInteger("zhuangtai", 1);
        catchingTime = 15;
    }

    public void Release()
    {
        followtarget = false;
    }

    private void OnCollisionEnter(Collision col)
    {
        if (catching && col.transform.name == "Plane")
        {
            animator.SetInteger("zhuangtai", 1);

            if (targetTran != null)
            {
                // Assumes the target carries a J_plate component.
                targetTran.GetComponent<J_plate>().plateCatching = false;
            }

            catching = false;
        }

        if (col.transform.tag == "kuang")
        {
            if (catching)
            {
                animator.SetInteger("zhuangtai", 2);
                fallIntoBox = true;

                J_PangGetFishManager.instance.AddFish(gameObject);
                // Retagging makes this fish count as "kuang" for other fish, so caught fish
                // hitting it also score and free fish turn around.
                transform.tag = "kuang";
                catching = false;
            }
            else if (!fallIntoBox)
            {
                // A half turn on the vertical axis sends a free fish back the way it came.
                transform.Rotate(new Vector3(0, 180, 0));
            }
        }
    }
}
