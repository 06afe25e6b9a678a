/*
 * A catchable sea creature that swims along its local right axis until a plate grabs it through
 * catched. While it is caught, it is enlarged and pinned under the plate's x and z at its starting
 * height, and a net object rides one unit above it. Collisions decide what happens next: touching
 * "ground" ends the catch and frees the plate, and touching "bigPlate" either marks the plate as
 * over the basin or turns a free creature around. FallIntoPenzi takes the creature out of physics
 * and holds it at a random basin slot until killTime runs out. An object that drifts more than 150
 * pixels off screen is destroyed.
 */
using UnityEngine;

public class J_crafMove : MonoBehaviour {
	public Animator animator;
	public bool changeState;
	public bool catching;
	public bool fallIntoBox;
	public float changeStateTimeMin;
	public float changeStateTimeMax;
	private float killTime=60; //被抓到大盘后存活60秒后自动释放
	public Transform targetTran;
	public bool followtarget;
	public Transform bigplate;
	/// <summary>
	/// Height captured in Start; while following, only x and z track the plate, so the creature
	/// keeps this height.
	/// </summary>
	private float Ypostion;

	public GameObject net;
	private GameObject fishnet;
	private Vector3 originalScale;
	/// <summary>
	/// Added to each axis of originalScale while caught, e.g. a scale of 1 becomes 11; the original
	/// scale comes back when catching clears and in FallIntoPenzi.
	/// </summary>
	private int scaleNum = 10;

	private bool isPlayed;
	public GameObject texiao;
	public GameObject te;
	void Start () {
		// Basin slots, all at y 6.94; one slot is chosen per instance here and used every frame
		// once fallIntoBox is set.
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
		// Nets created later from this object in catched copy this uniform size.
		net.transform.localScale=new Vector3 (GetTxtData.NetSize,GetTxtData.NetSize,GetTxtData.NetSize);
	}

	public Vector3[] arrpos;
	private Vector3 pos;
	void  Update () {
		if (!changeState) {
			changeState = true;
		}
		if (catching) {
			gameObject.transform.localScale=new Vector3(originalScale.x+scaleNum,originalScale.y+scaleNum,originalScale.z+scaleNum);
			if (followtarget) {
				transform.position = new Vector3(targetTran.position.x,Ypostion,targetTran.position.z);
				if (fishnet != null) {
					fishnet.transform.position = new Vector3(gameObject.transform.position.x,gameObject.transform.position.y+1,transform.position.z);
				}
			}
		} else {
			// Free swimming at 3 units per second; any net is removed as soon as catching is
			// false.
			transform.Translate (Vector3.right * 3 * Time.deltaTime);
			gameObject.transform.localScale=originalScale;
			Destroy (fishnet);
			fishnet=null;
		}
			

		Vector2 targetpos = Camera.main.WorldToScreenPoint (transform.position);

		// The screen position is in pixels, so the margin is 150 pixels beyond each edge.
		if (targetpos.x < -150f || targetpos.x > Screen.width + 150 || targetpos.y < -150f || targetpos.y > Screen.height + 150) {
			Destroy (gameObject);
		}
		if (fallIntoBox) {
			killTime -= Time.deltaTime;
			if (killTime <= 0f) {
				Destroy (gameObject);
			}
			if (te != null) {
				te.transform.position=new Vector3 (gameObject.transform.position.x,gameObject.transform.position.y+1,gameObject.transform.position.z);
			}
			// Overrides the random drop point set in FallIntoPenzi every frame, placing the
			// creature at the chosen slot with y 6.94 - 0.44 = 6.5.
			gameObject.transform.position=new Vector3(pos.x,6.94f-0.44f,pos.z);
		}
		// A net left more than 3 units behind is discarded.
		if (fishnet != null && Vector3.Distance (transform.position, fishnet.transform.position) > 3) {
			Destroy (fishnet);
		}
	}

	private void ChangeAnimatorState () {
		animator.SetInteger ("state", Random.Range (0, 2));
		changeState = false;
	}

	public void catched(Transform target) {
		// Ignored once in the basin. isPlayed limits the catch sound to once per grab, and Release
		// clears it.
		if (!fallIntoBox) {
			fishnet = Instantiate (net);
			fishnet.transform.position=new Vector3(gameObject.transform.position.x,gameObject.transform.position.y+1,transform.position.z);
			targetTran = target;
			catching = true;
			followtarget = true;
			if(!isPlayed){
				J_SoundManager.instance.PlayCatchFishSound ();
				isPlayed=true;
			}
		}
	}
	/// <summary>
	/// Only stops following; catching stays true, so the creature stays enlarged and does not swim
	/// until ground contact or Release clears it.
	/// </summary>
	public void Escaped(){
		followtarget = false;

	}
	public void Release(){
		isPlayed = false;
		catching = false;
		targetTran = null;
		followtarget = false;
	}

	void OnCollisionEnter (Collision col) {
		// Dropped onto the ground, the catch ends and the owning plate's plateCatching flag is
		// cleared.
		if (catching && col.transform.tag == "ground") {
			catching = false;
			if (targetTran != null) {
				//的盘子在掉下来时就把catchingfish置位后，那条catchingfish就不会在停止调头了
				targetTran.transform.GetComponent<J_plate> ().plateCatching = false;
			}

		}
		if (col.transform.tag == "bigPlate") {
			if (catching) {
				if (targetTran != null) {
					targetTran.transform.GetComponent<J_plate> ().isinPenzifanwei = true;
				}
			} else {
				// A free creature meeting the basin edge turns 180 degrees and swims back.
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

	/// <summary>
	/// Together with OnCollisionStay, this keeps the plate's isinPenzifanwei true only while
	/// contact with a "bigPlate" object lasts.
	/// </summary>
	void OnCollisionExit(Collision col){
		if (col.transform.tag == "bigPlate"&& targetTran != null) {
			targetTran.transform.GetComponent<J_plate> ().isinPenzifanwei = false;
		}
	}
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
	/// Without gravity and colliders, physics no longer moves the creature and no collision
	/// handlers fire, so Update alone sets its position.
	/// </summary>
	void unuse(){
		transform.GetComponent<Rigidbody> ().useGravity = false;//当顺着坡滑时，不能用
		transform.GetComponent<BoxCollider> ().enabled = false;
		transform.GetComponent<CapsuleCollider> ().enabled = false;
	}
}
