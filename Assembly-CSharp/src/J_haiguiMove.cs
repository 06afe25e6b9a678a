/*
 * Turtle-like catchable creature with the same catch, basin and off-screen lifecycle as
 * J_crafMove, but with its own tuning and animation control. It drifts along its local left axis
 * at 1 unit per second, and while caught it grows by 2 per axis and follows the plate one unit
 * above its starting height. Animator root motion is turned off during catched and Release, and it
 * is turned back on by Escaped, which also sets "zhuangtai" to 4. Collisions with "ground" and
 * "bigPlate" update the plate's plateCatching and isinPenzifanwei flags. FallIntoPenzi registers
 * the creature with J_PangGetFishManager and pins it at a random basin slot for up to 60 seconds.
 */
using UnityEngine;

public class J_haiguiMove : MonoBehaviour {
	private Animator animator;
	public bool changeState;
	public bool catching;
	public bool fallIntoBox;
	public float changeStateTimeMin;
	public float changeStateTimeMax;
	private float killTime=60;
	public Transform targetTran;
	public bool followtarget;
	private Transform bigplate;
	public Vector3 force;
	private float Ypostion;
	private Vector3 originalScale;
	public GameObject net;
	private GameObject fishnet;
	private bool isPlayed;
	public GameObject texiao;
	public GameObject te;
	public Vector3 movePos = Vector3.back*3;
	void Start () {
		arrpos = new Vector3[]{
			new Vector3(3.93f,6.94f,11.09f),
			new Vector3(4.82f,6.94f,7.1f),
			new Vector3(5.25f,6.94f,8.55f),
			new Vector3(2.57f,6.94f,8.75f),
			new Vector3(2.83f,6.94f,7.18f),
			new Vector3(3.92f,6.94f,9.22f),
			new Vector3(5.84f,6.94f,10.3f),
			new Vector3(2.57f,6.94f,10.24f)
		};
		// Integer Random.Range excludes its max, so every slot can be picked.
		pos = arrpos [Random.Range (0, arrpos.Length)];
		animator = this.GetComponent<Animator> ();
		bigplate = GameObject.Find ("PenZi").transform;
		Ypostion = transform.position.y;
		originalScale = transform.localScale;
		net.transform.localScale=new Vector3 (GetTxtData.NetSize,GetTxtData.NetSize,GetTxtData.NetSize);
	}

	/// <summary>
	/// Added to each axis of originalScale while caught, e.g. 1 becomes 3.
	/// </summary>
	private int scaleNum = 2;
	public Vector3[] arrpos;
	private Vector3 pos;
	void Update () {
		if (!changeState) {
			changeState = true;
		}
		if (catching) {
			gameObject.transform.localScale=new Vector3(originalScale.x+scaleNum,originalScale.y+scaleNum,originalScale.z+scaleNum);
			if (followtarget) {
				// Held one unit above the start height while following, so the creature sits
				// higher than it swam.
				transform.position = new Vector3(targetTran.position.x,Ypostion+1,targetTran.position.z);
				if (fishnet != null) {
					fishnet.transform.position = new Vector3(gameObject.transform.position.x,gameObject.transform.position.y+1,transform.position.z);
				}
			}
		} else {
			// Free drift at 1 unit per second; any net is dropped while not caught.
			transform.Translate (Vector3.left * 1f * Time.deltaTime);
			gameObject.transform.localScale=originalScale;
			Destroy (fishnet);
			fishnet=null;
		}


		if (fallIntoBox) {
			killTime -= Time.deltaTime;
			if (killTime <= 0f) {
				Destroy (gameObject);
			}
			if (te != null) {
				te.transform.position=new Vector3 (gameObject.transform.position.x,gameObject.transform.position.y+1,gameObject.transform.position.z);
			}
			// Each frame the creature is forced to the chosen basin slot at height 6.5, replacing
			// the random offset applied in FallIntoPenzi.
			gameObject.transform.position=new Vector3(pos.x,6.94f-0.44f,pos.z);
		}

		Vector2 targetpos = Camera.main.WorldToScreenPoint (transform.position);

		// Destroys the creature once its screen point is more than 150 pixels past any edge.
		if (targetpos.x < -150f || targetpos.x > Screen.width + 150 || targetpos.y < -150f || targetpos.y > Screen.height + 150) {
			Destroy (gameObject);
		}
		// Discards a net that has fallen more than 3 units away from the creature.
		if (fishnet != null && Vector3.Distance (transform.position, fishnet.transform.position) > 3) {
			Destroy (fishnet);
		}
	}

	private void ChangeAnimatorState () {
		animator.SetInteger ("zhuangtai", Random.Range (1, 5));
		changeState = false;
	}

	/// <summary>
	/// Ignored once the creature is in the basin; root motion is switched off so the animation
	/// cannot fight the position set in Update.
	/// </summary>
	public void catched(Transform target) {
		if (!fallIntoBox) {
			fishnet = Instantiate (net);
			fishnet.transform.position=new Vector3(gameObject.transform.position.x,gameObject.transform.position.y+1,transform.position.z);
		targetTran = target;
		if (animator != null) {
			animator.applyRootMotion = false;
		}
		catching = true;
		followtarget = true;
			if(!isPlayed){
				J_SoundManager.instance.PlayCatchFishSound ();
				isPlayed=true;
			}
		}
	}
	/// <summary>
	/// Stops following and lets root motion move the creature again; catching stays true until
	/// ground contact or Release.
	/// </summary>
	public void Escaped(){
		followtarget = false;
		animator.applyRootMotion = true;
		animator.SetInteger ("zhuangtai", 4);
	}

	public void Move(){

	}
	/// <summary>
	/// Clears the catch and resets isPlayed, so the next grab plays the catch sound again.
	/// </summary>
	public void Release(){
		isPlayed = false;
		animator.applyRootMotion = false;
		followtarget = false;
		catching = false;
		targetTran = null;
	}

	void OnCollisionEnter (Collision col) {//有些地方不用查看碰撞体的name，有tag区分即可
		if (catching && col.transform.tag == "ground") {

			catching = false;
			if (targetTran != null) {
				//的盘子在掉下来时就把catchingfish置位后，那条catchingfish就不会在停止调头了
				targetTran.transform.GetComponent<J_plate> ().plateCatching = false;
			}
		}
		// A creature touching the basin while caught marks the plate as over the basin; a free one
		// turns 180 degrees, and one already in the basin rotates slightly.
		if (col.transform.tag == "bigPlate") {
			if (catching) {
				if (targetTran != null) {
					targetTran.transform.GetComponent<J_plate> ().isinPenzifanwei = true;
				}
			} else {
				if (!fallIntoBox) {
					transform.Rotate (new Vector3(0,180,0));
				} else if (fallIntoBox) {
					transform.Rotate (0, 50*Time.deltaTime, 0);
				}
			}
		}
	}

	void OnCollisionStay(Collision col){

		if (col.transform.tag == "bigPlate"&& targetTran != null) {
			targetTran.transform.GetComponent<J_plate> ().isinPenzifanwei = true;
		}

	}

	void OnCollisionExit(Collision col){
		if (col.transform.tag == "bigPlate"&& targetTran != null) {
			targetTran.transform.GetComponent<J_plate> ().isinPenzifanwei = false;
		}
	}
	/// <summary>
	/// Sets "state" on the animator, while the rest of this class drives "zhuangtai".
	/// </summary>
	public void FallIntoPenzi(){
		animator.SetInteger ("state", 1);
		fallIntoBox = true;
		J_PangGetFishManager.instance.AddFish (this.gameObject);
		transform.tag = "bigPlate"; //跟每条鱼是否落盘的tag有关，下面做落盘纠正的时候有用到
		catching = false;//fanbeidaopan有使用 所以catching要设为false
		float xx = Random.Range (0.5f, 1f);
		float yy = Random.Range (0.5f, 1f);		
		gameObject.transform.position = bigplate.transform.position + new Vector3 (xx, 1, yy);
		gameObject.transform.localScale=originalScale;

		te=Instantiate(texiao);
		te.transform.position=new Vector3 (gameObject.transform.position.x,gameObject.transform.position.y+1,gameObject.transform.position.z);
		unuse ();
	}
	/// <summary>
	/// Removes gravity and both colliders so only Update positions the creature from now on.
	/// </summary>
	void unuse(){
		transform.GetComponent<Rigidbody> ().useGravity = false;//当顺着坡滑时，不能用
		transform.GetComponent<BoxCollider> ().enabled = false;
		transform.GetComponent<CapsuleCollider> ().enabled = false;
	}
}
