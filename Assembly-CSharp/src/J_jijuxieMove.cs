/*
 * Creature that swims along its local right axis until a plate grabs it through catched, then
 * copies the plate's full position. Landing on the object named "Plane" ends the catch. Hitting a
 * "kuang" object while caught drops it into the box, registers it with J_PangGetFishManager and
 * starts a 30-second countdown to destruction. A free creature turns back from the box.
 */
using UnityEngine;

public class J_jijuxieMove : MonoBehaviour {
	public Animator animator;
	public bool changeState;
	public bool catching;
	public bool fallIntoBox;
	public float changeStateTimeMin;
	public float changeStateTimeMax;
	public Transform targetTran;
	public bool followtarget;
	public Transform bigplate;
	private float catchingTime = 15;
	private float killTime=30;
	void Start () {
		animator = this.GetComponent<Animator> ();
		bigplate = GameObject.Find ("PenZi").transform;
	}

	void  Update () {
		if (!changeState) {
			changeState = true;
		}
		if (catching) {
			if (followtarget) {
				// Unlike the other creatures, it copies all three coordinates of the plate,
				// including height.
				transform.position = targetTran.position;
			}
		} else {
			transform.Translate (Vector3.right * 3 * Time.deltaTime);
		}
		Vector2 targetpos = Camera.main.WorldToScreenPoint (transform.position);

		// Removes the creature once it is more than 150 pixels off screen.
		if (targetpos.x < -150f || targetpos.x > Screen.width + 150 || targetpos.y < -150f || targetpos.y > Screen.height + 150) {
			Destroy (gameObject);
		}
		if (fallIntoBox) {
			killTime -= Time.deltaTime;
			if (killTime <= 0f) {
				Destroy (gameObject);
			}
		}
	}

	private void ChangeAnimatorState () {
		animator.SetInteger ("zhuangtai", Random.Range (1, 5));
		changeState = false;
	}

	public void catched(Transform target) {
		if (!fallIntoBox) {
			animator.SetInteger ("zhuangtai", 1);
			targetTran = target;
			catching = true;
			followtarget = true;
		}

	}
	public void Escaped(){
		followtarget = false;
		animator.SetInteger ("zhuangtai", 4);//游动加速
		catchingTime = 15f;
	}
	public void Release(){
		targetTran = null;
		followtarget = false;
		catchingTime = 15f;
	}

	void OnCollisionEnter (Collision col) {//有些地方不用查看碰撞体的name，有tag区分即可
		// This matches the collider's name rather than a tag.
		if (catching && col.transform.name == "Plane") {
			animator.SetInteger ("zhuangtai", 4);
			catching = false;
		} 
		if (col.transform.tag == "kuang" ){
			if (catching) {
				animator.SetInteger ("zhuangtai", 4);
				fallIntoBox = true;
				J_PangGetFishManager.instance.AddFish (this.gameObject);
				// After retagging, this creature reads as "kuang" to any code that checks tags on
				// collision.
				transform.tag = "kuang"; //跟每条鱼是否落盘的tag有关，下面做落盘纠正的时候有用到

				catching = false;
			} else {
				if (!fallIntoBox) {
					transform.Rotate (new Vector3(0,180,0));
				}
			}
		}
	}
}
