/*
 * A shell that fades in after delayTime and fades out and destroys itself once destroyGameObject
 * is set. catched() spawns a net, enlarges the shell and makes it follow the target on x and z at
 * its starting height. A ground hit ends the catch and clears the plate's plateCatching, and
 * contact with "bigPlate" objects sets or clears the plate's isinPenzifanwei. FallIntoPenzi scores
 * the shell, spawns an effect and turns off its physics. From then on Update pins the shell at a
 * preset spot until it is removed after 60 seconds. OnDestroy lowers J_SeaShellCreate.nowCount so
 * the spawner can replace it.
 */
using UnityEngine;

public class J_SeaShell : MonoBehaviour
{
    private Animator animator;

    public bool changeState;
    public bool catching;
    public bool fallIntoBox;

    public float changeStateTimeMin;
    public float changeStateTimeMax;

    public Transform targetTran;

    public Renderer shellrender;

    public bool destroyGameObject;
    private float delayTime;

    private float catchingTime = 15;
    public float destroyTime = 40;
    private float killTime = 60;

    private bool followtarget;

    public Transform bigplate;
    private float Ypostion;

    private int scaleNum = 3;
    private Vector3 originalScale;

    public GameObject net;
    private GameObject fishnet;


    private bool isPlayed;

    public GameObject texiao;
    public GameObject te;

    public Vector3[] arrpos;

    private Vector3 pos;

    private void Start()
    {
        // Eight fixed x/z spots; one is picked per shell and used only after it falls into the
        // penzi.
        arrpos = new Vector3[] {
            new Vector3(3.93f,6.94f,11.09f),
            new Vector3(4.82f,6.94f,7.1f),
            new Vector3(5.25f,6.94f,8.55f),
            new Vector3(2.57f,6.94f,8.75f),
            new Vector3(2.83f,6.94f,7.18f),
            new Vector3(3.92f,6.94f,9.22f),
            new Vector3(5.84f,6.94f,10.3f),
            new Vector3(2.57f,6.94f,10.24f)
        };

        // The integer range excludes the length, giving an index from 0 to 7.
        pos = arrpos[Random.Range(0, arrpos.Length)];



        animator = GetComponent<Animator>();
        bigplate = GameObject.Find("PenZi").transform;
        // Reading .material gives this renderer its own material instance, so alpha fades touch
        // only this shell.
        shellrender = transform.GetComponentInChildren<Renderer>();
        Ypostion = transform.position.y;
        originalScale = transform.localScale;
        // Instances made in catched copy this scale.
        net.transform.localScale = new Vector3(GetTxtData.NetSize, GetTxtData.NetSize, GetTxtData.NetSize);
    }


    private void Update()
    {

        if (!destroyGameObject)
        {
            if (delayTime > 0)
            {
                delayTime -= Time.deltaTime;
            }
            else
            {
                // Alpha rises 0.5 per second, so a shell starting at 0 becomes opaque in about 2
                // seconds.
                if (shellrender.material.color.a < 1)
                {
                    var color = shellrender.material.color;
                    color.a += 0.5f * Time.deltaTime;
                    shellrender.material.color = color;
                }
            }
        }
        else
        {
            var color = shellrender.material.color;
            // From full opacity the fade-out takes about 2 seconds before the object is destroyed.
            color.a -= 0.5f * Time.deltaTime;
            shellrender.material.color = color;
            if (color.a <= 0)
            {
                Destroy(gameObject);
            }
        }

        //移出屏幕则删除
        var s = Camera.main.WorldToScreenPoint(transform.position);
        // The bottom margin is 250 pixels, wider than the 150 on the other sides.
        if (s.x < -150 || s.x > Screen.width + 150 || s.y < -250 || s.y > Screen.height + 150)
            Destroy(gameObject);
        if (catching)
        {
            // scaleNum is added per axis, so a (1,1,1) shell shows as (4,4,4) while caught and
            // returns to its original scale when the catch ends.
            gameObject.transform.localScale = new Vector3(originalScale.x + scaleNum, originalScale.y + scaleNum,
                originalScale.z + scaleNum);

            if (followtarget)
            {
                // Height stays at the y recorded in Start, so only x and z follow the target.
                transform.position = new Vector3(targetTran.position.x, Ypostion, targetTran.position.z);

                //渔网跟随SEA   Sea基中点设置为基中点
                if (fishnet != null)
                    fishnet.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1, transform.position.z);
            }
        }
        else
        {
            gameObject.transform.localScale = originalScale;
            // Any net is removed whenever the shell is not caught.
            Destroy(fishnet);
            fishnet = null;
        }

        if (fallIntoBox)
        {
            killTime -= Time.deltaTime;
            if (killTime <= 0)
            {
                Destroy(gameObject);
            }
            if (te != null)
            {
                //大鱼缸特效位置
                te.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1, gameObject.transform.position.z);
            }
            // Overrides the placement from FallIntoPenzi from the next frame on, holding the shell
            // at its chosen arrpos spot at height 6.5.
            gameObject.transform.position = new Vector3(pos.x, 6.5f, pos.z);
        }

        if (fishnet != null)
            if (Vector3.Distance(transform.position, fishnet.transform.position) > 3)
                Destroy(fishnet);
    }

    public void catched(Transform target)
    {
        if (!fallIntoBox)
        {
            //渔网的位置设置为Sea基中点   
            fishnet = Instantiate(net);
            fishnet.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1, transform.position.z);

            targetTran = target;
            catching = true;
            followtarget = true;

            // isPlayed limits the catch sound to once per catch until Release clears it.
            if (!isPlayed)
            {
                J_SoundManager.instance.PlayCatchFishSound();
                isPlayed = true;
            }
        }
    }

    public void Escaped()
    {
        // catching stays true, so the shell stays enlarged and keeps its net while it no longer
        // follows.
        followtarget = false;
        catchingTime = 15;
    }

    public void Release()
    {
        // Clearing catching lets the next Update restore the scale and remove the net.
        isPlayed = false;
        followtarget = false;
        targetTran = null;
        catching = false;
    }


    private void KillSelf()
    {
        destroyGameObject = true;
    }

    private void OnCollisionEnter(Collision col)
    {
        if (catching && col.transform.tag == "ground")
        {
            catching = false;

            if (targetTran != null)
            {
                // Assumes the target carries a J_plate component.
                targetTran.transform.GetComponent<J_plate>().plateCatching =
                    false;
            }
        }

        // Enter and Stay both set the flag and Exit clears it, so it stays true for as long as a
        // caught shell touches a "bigPlate" object.
        if (catching && col.transform.tag == "bigPlate")
        {
            if (targetTran != null)
            {
                targetTran.GetComponent<J_plate>().isinPenzifanwei = true;
            }
        }
    }

    private void OnCollisionStay(Collision col)
    {
        if (col.transform.tag == "bigPlate")
        {
            if (targetTran != null)
            {
                targetTran.GetComponent<J_plate>().isinPenzifanwei = true;
            }
        }
    }

    private void OnDestroy()
    {
        // Runs on every destruction, whether by fade-out, leaving the screen or the 60-second
        // timer.
        J_SeaShellCreate.nowCount--;
    }

    private void OnCollisionExit(Collision col)
    {
        if (col.transform.tag == "bigPlate")
        {
            if (targetTran != null)
            {
                targetTran.GetComponent<J_plate>().isinPenzifanwei = false;
            }
        }
    }

    public void FallIntoPenzi()
    {
        animator.SetInteger("state", 1);
        fallIntoBox = true;

        J_PangGetFishManager.instance.AddFish(gameObject);
        transform.tag = "bigPlate";
        catching = false;

        // Both arguments are floats, so x and z are between 0.5 and 1.
        var x = Random.Range(0.5f, 1);
        var z = Random.Range(0.5f, 1);

        gameObject.transform.position = bigplate.transform.position + new Vector3(x, 4, z);
        gameObject.transform.localScale = originalScale;

        te = Instantiate(texiao);
        te.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1, gameObject.transform.position.z);
        unuse();
    }

    private void unuse()
    {
        // Turning off gravity and both colliders stops further collisions; the object must have a
        // Rigidbody, a BoxCollider and a CapsuleCollider.
        transform.GetComponent<Rigidbody>().useGravity = false;
        transform.GetComponent<BoxCollider>().enabled = false;
        transform.GetComponent<CapsuleCollider>().enabled = false;
    }
}
