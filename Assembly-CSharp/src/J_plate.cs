/*
 * Acts as a net. Each frame while it holds nothing, it casts a ray from the camera through its own
 * screen position against m_layer. If the ray hits a creature with one of the known GameObject
 * names that is neither held nor in the basin, it calls that creature's catched with this
 * transform and remembers it. Held creatures report back by clearing plateCatching when they touch
 * ground and by setting isinPenzifanwei while over the basin. On disable, a held creature over the
 * basin is dropped in, the creature is released, and all hold state is reset. Dispatch is by exact
 * name.
 */
using UnityEngine;

public class J_plate : MonoBehaviour {

	/// <summary>
	/// Only colliders on these layers can be hit by the grab ray.
	/// </summary>
	public LayerMask m_layer;

	/// <summary>
	/// True from a grab until the creature touches ground or this component is disabled; while
	/// true, no raycast runs.
	/// </summary>
	public bool plateCatching ;

	public GameObject catchedFish;
	public bool isinPenzifanwei;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		//检测鱼类
		if(!plateCatching)
		{
			// World position to screen point and back to a camera ray: this hits whatever creature
			// appears under the net from the camera's view, up to 100 units away.
			Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(transform.position));
			RaycastHit hit;
			
			if(Physics.Raycast(ray,out hit,100,m_layer))
			{
				if(hit.transform.name == "jijuxie_animation")//寄居蟹
				{
					J_jijuxieMove move = hit.transform.GetComponent<J_jijuxieMove>();

					// Skips creatures already held by another net or already in the basin.
					if(!move.catching && !move.fallIntoBox)
					{
						catchedFish = hit.transform.gameObject;
						move.catched(this.transform);
						plateCatching = true;
					}
				}
				else if(hit.transform.name == "turtle")//海龟
				{
					J_haiguiMove move = hit.transform.GetComponent<J_haiguiMove>();


					if(!move.catching && !move.fallIntoBox)
					{
						catchedFish = hit.transform.gameObject;
						move.catched(this.transform);
						plateCatching = true;
					}
				}
				else if(hit.transform.name == "Starfish" || hit.transform.name == "Starfish1")//海星
				{

					J_StarfishMove move = hit.transform.GetComponent<J_StarfishMove>();
					if(!move.catching && !move.fallIntoBox)
					{
						catchedFish = hit.transform.gameObject;
						move.catched(this.transform);
						plateCatching = true;
					}
				}
				else if(hit.transform.name == "SeaShell")// 海螺
				{
					
					J_SeaShell move = hit.transform.GetComponent<J_SeaShell>();
					if(!move.catching && !move.fallIntoBox)
					{
						catchedFish = hit.transform.gameObject;
						move.catched(this.transform);
						plateCatching = true;
					}
				}
				else if(hit.transform.name == "Yellowfish")// 黄孔雀
				{
					
					J_FishMove move = hit.transform.GetComponent<J_FishMove>();
					if(!move.catching && !move.fallIntoBox)
					{
						catchedFish = hit.transform.gameObject;
						move.catched(this.transform);
						plateCatching = true;
					}
				}
				else if(hit.transform.name == "lobster")// 龙虾
				{
					
					J_lobsterMove move = hit.transform.GetComponent<J_lobsterMove>();
					if(!move.catching && !move.fallIntoBox)
					{
						catchedFish = hit.transform.gameObject;
						move.catched(this.transform);
						plateCatching = true;
					}
				}
				else if(hit.transform.name == "craf")// 螃蟹
				{
					
					J_crafMove move = hit.transform.GetComponent<J_crafMove>();
					if(!move.catching && !move.fallIntoBox)
					{
						catchedFish = hit.transform.gameObject;
						move.catched(this.transform);
						plateCatching = true;
					}
				}
				else if(hit.transform.name == "crafOld" )// 老螃蟹
				{
					
					// The old crab shares J_crafMove with "craf".
					J_crafMove move = hit.transform.GetComponent<J_crafMove>();
					if(!move.catching && !move.fallIntoBox)
					{
						catchedFish = hit.transform.gameObject;
						move.catched(this.transform);
						plateCatching = true;
					}
				}
				else if(hit.transform.name == "purplefish" || hit.transform.name == "sardine" || hit.transform.name == "red_rockfish" || hit.transform.name == "yellowfin_tuna" || hit.transform.name == "lionfish" || hit.transform.name == "breed_fish")//紫色小鱼
				{

					// All six small-fish names share the j_LongFishMove component.
					j_LongFishMove move = hit.transform.GetComponent<j_LongFishMove>();
					if(!move.catching && !move.fallIntoBox)
					{
						catchedFish = hit.transform.gameObject;
						move.catched(this.transform);
						plateCatching = true;
					}
				}
			}

		}

		
	}

	void OnDisable()
	{
		// isinPenzifanwei is set and cleared by the held creature's collisions with objects tagged
		// "bigPlate", and cleared when the net lets go.
		if(catchedFish)
		 if(isinPenzifanwei)
		 {

			 // "jijuxie_animation" and "Yellowfish" have no case here, so they are only released
			 // below and never dropped into the basin.
			 switch (catchedFish.name)
			{
			    case "turtle":
				    catchedFish.GetComponent<J_haiguiMove>().FallIntoPenzi();
				    break;
			    case "Starfish":
			    case "Starfish1":
				    catchedFish.GetComponent<J_StarfishMove>().FallIntoPenzi();
				    break;
			    case "SeaShell":
				    catchedFish.GetComponent<J_SeaShell>().FallIntoPenzi();
				    break;
			    case "lobster":
				    catchedFish.GetComponent<J_lobsterMove>().FallIntoPenzi();
				    break;
			    case "craf":
				    catchedFish.GetComponent<J_crafMove>().FallIntoPenzi();
				    break;
			    case "crafOld":
				    catchedFish.GetComponent<J_crafMove>().FallIntoPenzi();
				    break;
			    case "sardine":
				    catchedFish.GetComponent<j_LongFishMove>().FallIntoPenzi();
				    break;
			    case "red_rockfish":
				    catchedFish.GetComponent<j_LongFishMove>().FallIntoPenzi();
				    break;
			    case "yellowfin_tuna":
				    catchedFish.GetComponent<j_LongFishMove>().FallIntoPenzi();
				    break;
			    case "lionfish":
				    catchedFish.GetComponent<j_LongFishMove>().FallIntoPenzi();
				    break;
			    case "breed_fish":
				    catchedFish.GetComponent<j_LongFishMove>().FallIntoPenzi();
				    break;
			    case "purplefish":
				    catchedFish.GetComponent<j_LongFishMove>().FallIntoPenzi();
				    break;
                default:
                    break;
			  }
		 }

		if (catchedFish)
		{
			// Runs after the drop so Release clears the creature's hold flags once FallIntoPenzi
			// has placed it.
			switch (catchedFish.name)
			{
			    case "jijuxie_animation":
				    catchedFish.GetComponent<J_jijuxieMove>().Release();
				    break;
			    case "turtle":
				    catchedFish.GetComponent<J_haiguiMove>().Release();
				    break;
			    case "Starfish":
			    case "Starfish1":
				    catchedFish.GetComponent<J_StarfishMove>().Release();
				    break;
			    case "SeaShell":
				    catchedFish.GetComponent<J_SeaShell>().Release();
				    break;
			    case "lobster":
				    catchedFish.GetComponent<J_lobsterMove>().Release();
				    break;
			    case "craf":
				    catchedFish.GetComponent<J_crafMove>().Release();
				    break;
			    case "crafOld":
				    catchedFish.GetComponent<J_crafMove>().Release();
				    break;
			    case "Yellowfish":
				    catchedFish.GetComponent<J_FishMove>().Release();
				    break;
			    case "sardine":
				    catchedFish.GetComponent<j_LongFishMove>().Release();
				    break;
			    case "red_rockfish":
				    catchedFish.GetComponent<j_LongFishMove>().Release();
				    break;
			    case "yellowfin_tuna":
				    catchedFish.GetComponent<j_LongFishMove>().Release();
				    break;
			    case "lionfish":
				    catchedFish.GetComponent<j_LongFishMove>().Release();
				    break;
			    case "breed_fish":
				    catchedFish.GetComponent<j_LongFishMove>().Release();
				    break;
		        case "purplefish":
					catchedFish.GetComponent<j_LongFishMove>().Release();
					break;
                default:
                    break;
			}
		}

            
	   // The net holds nothing, over no basin, and can grab again the next time Update runs.
	   catchedFish = null;
	   isinPenzifanwei = false;
	   plateCatching = false;
	}
}
