/*
 * Drives one lobster. It drifts left each frame until a net transform grabs it through catched,
 * then follows that transform at a fixed height and is shown enlarged under a spawned net.
 * FallIntoPenzi parks it in the basin. The flags catching, followtarget and fallIntoBox are set by
 * catched, Escaped, Release and FallIntoPenzi, and are read by Update and the collision callbacks.
 * J_plate calls catched when its ray hits an object named "lobster". When that J_plate is disabled
 * it calls FallIntoPenzi (if it was over the basin) and then Release. The lobster destroys itself
 * 150 pixels off screen or 60 seconds after landing in the basin.
 */
using UnityEngine;

public class J_lobsterMove : MonoBehaviour {

	public Animator animator;

	public bool changeState;

	public bool catching;

	public bool fallIntoBox;

	public float changeStateTimeMin;
	public float changeStateTimeMax;

	//以下是抓取鱼相关参数
	public Transform targetTran;
	public bool followtarget;
	public Transform bigplate;
	public Transform Fallpoint;
	private float Ypostion;//方便拖拽时高度不动
	private float killTime = 60f; //掉落到盘子后的存在时间
	/// <summary>
	/// Added to every axis of originalScale while held, so a scale of 1 is shown as 6.
	/// </summary>
	private int scaleNum = 5;
	private Vector3 originalScale;
	public GameObject net;
	private GameObject fishnet;
	public bool isPlayed;
	public GameObject texiao;
	public GameObject te;

	/// <summary>
	/// Eight fixed points; Start picks one as pos, and after landing in the basin Update pins the
	/// lobster to its x and z every frame.
	/// </summary>
	public Vector3[] arrpos;
	private Vector3 pos;

	void Start ()
	{
		arrpos = new Vector3[8];
		arrpos[0] = new Vector3(3.93f,6.94f,11.09f);
		arrpos[1] = new Vector3(4.82f,6.94f,7.1f);
		arrpos[2] = new Vector3(5.25f,6.94f,8.55f);
		arrpos[3] = new Vector3(2.57f,6.94f,8.75f);
		arrpos[4] = new Vector3(2.83f,6.94f,7.18f);
		arrpos[5] = new Vector3(3.92f,6.94f,9.22f);
		arrpos[6] = new Vector3(5.84f,6.94f,10.3f);
		arrpos[7] = new Vector3(2.57f,6.94f,10.24f);

		// The integer overload of Random.Range excludes the upper bound, so the index is 0 to 7.
		pos = arrpos[Random.Range(0,arrpos.Length)];


		animator = GetComponent<Animator> ();

		// The scene needs an object named "PenZi"; FallIntoPenzi drops the lobster beside it.
		bigplate=GameObject.Find("PenZi").transform;
		// The starting height is kept so that following a net moves the lobster only in x and z.
		Ypostion = transform.position.y;
		originalScale = transform.localScale;

		// Instantiate copies this scale, so every net spawned by catched has the same size on all
		// three axes.
		net.transform.localScale = new Vector3(GetTxtData.NetSize,GetTxtData.NetSize,GetTxtData.NetSize);
	}
	void Update ()
	{
		//改变当前状态
		if(!changeState)
		{
			changeState = true;
		}

		if(catching)
		{
			// Rebuilt from originalScale each frame, so the enlargement does not accumulate.
			this.gameObject.transform.localScale = new Vector3(originalScale.x + scaleNum,originalScale.y + scaleNum,originalScale.z + scaleNum) ;
			if(followtarget)
			{
				transform.position = new Vector3(targetTran.position.x,Ypostion,targetTran.position.z);
				if(fishnet != null)
				{
					// Keeps the spawned net one unit above the lobster as it moves.
					fishnet.transform.position = new Vector3(this.gameObject.transform.position.x,this.gameObject.transform.position.y + 1,transform.position.z);
				}
				
			}

		}
		else
		{
			//移动
			transform.Translate(Vector3.left * 1 * Time.deltaTime);
			// While not held, the original size is restored and any leftover net is destroyed each
			// frame. Clearing the reference keeps the distance check below from using it.
			this.gameObject.transform.localScale = originalScale;

			Destroy(fishnet);
			fishnet = null;
		}

		//生物超出范围则销毁
		Vector2 tem = Camera.main.WorldToScreenPoint(transform.position);
		// Destroyed once 150 pixels past any screen edge, e.g. x below -150 or above 1070 on a
		// 920-pixel-wide screen.
		if(tem.x < -150 || tem.x > Screen.width + 150 || tem.y < -150 || tem.y > Screen.height + 150)
		{
			Destroy(this.gameObject);
		}

		if(fallIntoBox)
		{
			// killTime starts at 60, so a basin lobster lives about one minute.
			killTime -= Time.deltaTime;

			if(killTime <= 0)
				Destroy(this.gameObject);

			if(te != null)
			{
				te.transform.position = new Vector3(this.gameObject.transform.position.x,this.gameObject.transform.position.y + 1,this.gameObject.transform.position.z);
			}
			// The effect is placed before this re-pin, so it trails by one frame on the first
			// frame and then stays above pos.
			this.gameObject.transform.position = new Vector3(pos.x,6.5f,pos.z);


		}
		//与网距离太远则销毁网
		if(fishnet != null)
		{
			// A net left more than 3 units behind is destroyed.
			if(Vector3.Distance(transform.position,fishnet.transform.position) > 3)
			{
				Destroy(fishnet);
			}
		}

	}
	//改变动画状态
	void ChangeAnimatorState()
	{
		// With an integer range of 0 to 2, this yields state 0 or 1.
		animator.SetInteger ("state", Random.Range (0, 2));
		changeState = false;
	}

	/// <summary>
	/// 被捉到
	/// </summary>
	public void catched(Transform target)
	{
		// A lobster already in the basin cannot be grabbed again.
		if(!fallIntoBox)
		{
			fishnet = Instantiate(net);
			fishnet.transform.position = new Vector3(this.gameObject.transform.position.x,this.gameObject.transform.position.y + 1,transform.position.z);

			animator.SetInteger ("state", 1);
			targetTran = target;
			catching = true;
			followtarget = true;
			// isPlayed limits the catch sound to once per hold; Release clears it.
			if(!isPlayed)
			{
				J_SoundManager.instance.PlayCatchFishSound();
				isPlayed = true;
			}

		}


	}
	/// <summary>
	/// 逃脱
	/// </summary>
	public void Escaped()
	{
		// catching stays true, so the lobster keeps its enlarged scale and the ground check in
		// OnCollisionEnter still applies.
		followtarget = false;
		animator.SetInteger ("state", 0);
	}
	/// <summary>
	/// 被释放
	/// </summary>
	public void Release()
	{
		// Clears all hold state; the next Update restores the scale, resumes drifting and destroys
		// the net.
		isPlayed = false;
		targetTran = null;
		followtarget = false;
		catching = false;
	}
	void OnCollisionEnter(Collision col)
	{
		if (catching) 
		{
			// Touching ground while held ends the catch and clears the net's plateCatching, which
			// lets that J_plate raycast for a new creature.
			if (col.transform.tag == "ground")
			{
				animator.SetInteger ("state", 0);
				catching = false;

				if(targetTran != null)
				targetTran.transform.GetComponent<J_plate>().plateCatching = false;
			}
		}

		// Held: marks the net as over the basin. Free and not in the basin: turns around. In the
		// basin: rotates slightly.
		if(col.transform.tag == "bigPlate")
		{
			if(catching)
			{
				if(targetTran != null)
				targetTran.transform.GetComponent<J_plate>().isinPenzifanwei = true;
			}
			else
			{
				if(!fallIntoBox)
				{
					// Translate moves along local left, so a 180-degree turn about y reverses the
					// drift direction.
					this.transform.Rotate(new Vector3(0,180f,0));
				}
				else
				{
					if(fallIntoBox)
					{
						transform.Rotate(0,50 * Time.deltaTime,0);
					}
				}

			}
		}
	}

	void OnCollisionStay(Collision col)
	{
		// Keeps the net's over-basin flag true for as long as contact lasts.
		if(col.transform.tag == "bigPlate")
		{
			if(targetTran != null)
			targetTran.transform.GetComponent<J_plate>().isinPenzifanwei = true;
		}
	}

	void OnCollisionExit(Collision col)
	{
		// Leaving the basin clears the flag, so a release there does not drop the lobster in.
		if(col.transform.tag == "bigPlate")
		{
			if(targetTran != null)
			targetTran.transform.GetComponent<J_plate>().isinPenzifanwei = false;
		}
	}
	//落入盘子中
	public void FallIntoPenzi()
	{
		animator.SetInteger ("state", 1);
		fallIntoBox = true;
		
		J_PangGetFishManager.instance.AddFish(this.gameObject);

		// Retagged so that free lobsters bumping into it turn around, as they do at the basin.
		this.gameObject.tag = "bigPlate";

		catching = false;
		
		// Each offset is 0.5 to 1 unit on x and z, one unit up from the basin.
		float X = Random.Range(0.5f,1f);
		float Z = Random.Range(0.5f,1f);
		this.gameObject.transform.position = bigplate.transform.position + new Vector3(X,1f,Z);
		this.gameObject.transform.localScale = originalScale;

		te = Instantiate(texiao);
		te.transform.position = new Vector3(this.gameObject.transform.position.x,this.gameObject.transform.position.y + 1,this.gameObject.transform.position.z);

		// Only after positioning is physics switched off, so the lobster stays where it was
		// placed.
		unuse();
	}
	void unuse()
	{
		// Needs a Rigidbody, a BoxCollider and a CapsuleCollider on the same object; without one,
		// GetComponent returns null and the access throws.
		this.transform.GetComponent<Rigidbody>().useGravity = false;

		this.transform.GetComponent<BoxCollider>().enabled = false;
		this.transform.GetComponent<CapsuleCollider>().enabled = false;

	}
}
