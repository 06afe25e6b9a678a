/*
 * Drives one starfish through three phases: moving freely, being held by a plate, and resting in
 * the basin. catched attaches the fish to a target transform and spawns a copy of the net prefab.
 * While catching and followtarget are set, each Update pins the fish and that net relative to the
 * target. Release, or touching the ground, clears catching, which restores the scale and destroys
 * the net. FallIntoPenzi registers the fish with J_PangGetFishManager, parks it at one of the
 * fixed arrpos points and turns off its physics; Update then destroys it after killTime seconds,
 * as it also does once the fish leaves the screen margin.
 */
using UnityEngine;

public class J_StarfishMove : MonoBehaviour {

	public Animator animator;
	public bool changeState=false;
	public bool catching=false;
	public bool fallIntoBox=false;
	public float changeStateTimeMin;//动画状态切换时间范围  
	public float changeStateTimeMax;

	public Transform targetTran;
	public Vector3 vet3;
	public bool followtarget;
	public Transform bigplate;
	
	private float catchingTime=15f;//大盘被抓住后逃离时间
	/// <summary>
	/// Seconds the fish stays in the basin before Update destroys it; it counts down only while
	/// fallIntoBox is true.
	/// </summary>
	private float killTime=60f;
	/// <summary>
	/// Added to each axis of originalScale while the fish is held, so a scale of (1,1,1) becomes
	/// (4,4,4).
	/// </summary>
	private float scaleNum = 3f;
	private float Ypostion;
	private Vector3 originalScale;

	public GameObject net;
	private GameObject fishnet;
	private bool isPlayed ;

	public GameObject texiao;
	public GameObject te;
	private Vector3 pos;
	public Vector3[] arrpos;

    /* 初始化 */
	void Start () {

		// Candidate resting points in the basin; one is picked at random into pos, and only its x
		// and z are used later.
		arrpos = new Vector3[]{ new Vector3(3.93f,6.94f,11.09f),new Vector3(4.82f,6.94f,7.1f),new Vector3(5.25f,6.94f,8.55f),  new Vector3(2.57f,6.94f,8.75f),  new Vector3(2.83f,6.94f,7.18f),
			new Vector3(3.92f,6.94f,9.22f), new Vector3(5.84f,6.94f,10.3f), new Vector3(2.57f,6.94f,10.24f) };

		pos = arrpos [Random.Range (0, arrpos.Length)];

		animator = GetComponent<Animator>();
		bigplate = GameObject.Find("PenZi").transform;
		Ypostion = transform.position.y;
		// Captured once so that Update and FallIntoPenzi can restore the size after the enlarged
		// held scale.
		originalScale = transform.localScale;
		// Scales the net prefab itself, so every copy made in catched starts at GetTxtData.NetSize
		// on each axis.
		net.transform.localScale = new Vector3(GetTxtData.NetSize, GetTxtData.NetSize, GetTxtData.NetSize);
	}
	
	void Update () {

        /* 鱼的状态切换 */
        if (!changeState)
        {
            changeState = true;
        }
        /* 被抓到的状态 */
        if (catching)
        {
            // Rebuilt from originalScale every frame instead of multiplied, so the size does not
            // keep growing.
            gameObject.transform.localScale = new Vector3(originalScale.x + scaleNum, originalScale.y + scaleNum, originalScale.z + scaleNum);
            if (followtarget)
            {
                // Keeps the fish at its starting height and 3 units past the target on z, ignoring
                // the target's height.
                transform.position = new Vector3(targetTran.position.x, Ypostion, targetTran.position.z + 3f);
                if (fishnet != null)
                {
                    fishnet.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y+2f, transform.position.z - 2f);
                }
            }         
        }
        else
        {
            gameObject.transform.localScale = originalScale;
            // Runs every frame while the fish is not held, so any net disappears as soon as
            // catching turns false.
            Destroy(fishnet);
            fishnet = null;
        }
        /* 超出屏幕可移除范围 */
        Vector2 point = Camera.main.WorldToScreenPoint(transform.position);
        // Allows 150 pixels beyond the left, right and top edges and 250 below the bottom before
        // removal; screen y counts up from the bottom.
        if (point.x < (-150f) || point.x > Screen.width + 150 || point.y < (-250f) || point.y > Screen.height + 150)
        {
            Destroy(gameObject);
        }
        /* 掉入盘子的状态 */
        if (fallIntoBox)
        {
            killTime -= Time.deltaTime;
            if (killTime<=0)
            {
                Destroy(gameObject);
            }
            // Overwritten by the assignment further down in the same frame, so the final position
            // comes from pos.
            gameObject.transform.position = bigplate.transform.position + new Vector3(1f,1f,1f);//相对锚点的位置偏移
			if (te != null) {
				te.transform.position = new Vector3(pos.x, 6.5f, pos.z);
			}
			// Re-applied every frame because unuse turned physics off; for example, pos
			// (4.82,6.94,7.1) gives (4.82,6.5,8.1).
			gameObject.transform.position = new Vector3(pos.x,6.5f ,pos.z + 1f);//根据坐标点位置偏移
        }
        /* 鱼网离鱼过远时消除 */
        if (fishnet != null && Vector3.Distance(transform.position, fishnet.transform.position) > 3)
        {
            Destroy(fishnet);
        }
    }

    private void ChangeAnimatorState()
    {
        // The integer overload of Random.Range excludes its upper bound, so the value is 1 to 4.
        animator.SetInteger("zhuangtai", Random.Range(1, 5));     
        changeState = false;
    }

    /* 被抓到,鱼吸附到盘子 */
    public void catched(Transform target)
    {
        // A fish that is already in the basin cannot be caught again.
        if (!fallIntoBox)
        {
            fishnet = Instantiate(net);
            fishnet.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 2f, transform.position.z);
            targetTran = target;
            animator.applyRootMotion = false;
            catching = true;
            followtarget = true;
            // Plays the catch sound once per hold; Release clears isPlayed.
            if (!isPlayed)
            {
                J_SoundManager.instance.PlayCatchFishSound();
                isPlayed = true;
            }
        }
    }
   
	/* 鱼挣脱 */
	public void Escaped ()
	{
		followtarget = false;
		animator.applyRootMotion = true;
		catchingTime = 15f;
	}

	public void Release()
	{
		isPlayed = false;
		animator.applyRootMotion = false;
		followtarget = false;
		targetTran = null;
		catching = false;
	}
	
	void OnCollisionEnter(Collision col)
	{
		// Touching the ground while held drops the fish and tells the holding plate that it no
		// longer holds anything.
		if (catching && col.transform.tag=="ground" )
		{
			catching = false;
			if (targetTran!=null)
			{
				targetTran.transform.GetComponent<J_plate>().plateCatching = false;
			}           
		}
		// Together with OnCollisionStay and OnCollisionExit, this mirrors contact with the basin
		// into the plate's isinPenzifanwei flag.
		if (catching && col.transform.tag=="bigPlate")
		{
            if (targetTran != null)
            {
                targetTran.transform.GetComponent<J_plate>().isinPenzifanwei = true;
            }          
		}
    }
    void OnDestroy()
    {
        // Keeps the spawner's count in step with the fish, whatever path destroys it.
        J_startFishCreate.nowCount--;
    }
    void OnCollisionExit(Collision col)
	{
		if (col.transform.tag=="bigPlate" && targetTran!=null)
		{
			targetTran.transform.GetComponent<J_plate>().isinPenzifanwei = false;	
		}
	}
	void OnCollisionStay(Collision col)
	{
		if (col.transform.tag=="bigPlate"&& targetTran!=null)
		{
			targetTran.transform.GetComponent<J_plate>().isinPenzifanwei = true;
		}
	}

	public void FallIntoPenzi()
	{
		
		animator.SetInteger("state",1);
		fallIntoBox = true;
		J_PangGetFishManager.instance.AddFish(gameObject);
		// Retagged so that other objects' bigPlate checks treat this fish as part of the basin.
		transform.tag = "bigPlate";
		catching = false;


		float x = Random.Range (0.5f, 1f);
		float z = Random.Range (0.5f, 1f);
		// Temporary position; the next Update moves the fish to pos.
		gameObject.transform.position = bigplate.transform.position + new Vector3(x,1f,z);

		te = Instantiate(texiao);
		te.transform.position = new Vector3 (gameObject.transform.position.x, gameObject.transform.position.y + 1f, gameObject.transform.position.z);
		gameObject.transform.localScale = originalScale;



		unuse ();
	}

	void unuse()
	{
		// With gravity and both colliders off, the fish no longer falls or triggers the collision
		// handlers above.
		transform.GetComponent<Rigidbody>().useGravity = false;
		transform.GetComponent<BoxCollider>().enabled = false;
		transform.GetComponent<SphereCollider>().enabled = false;
	}



}
