/*
 * On Start, scales this object uniformly by the configured PenziSize. AddFish plays the get-fish
 * sound and adds one to J_GameManager's score, so both of those singletons must already be set.
 */
using System.Collections.Generic;
using UnityEngine;

public class J_PangGetFishManager : MonoBehaviour
{
    public static J_PangGetFishManager instance;
    public List<GameObject> FishList = new List<GameObject>();

    public int maxFishCount = 5;

    private float scale;

    private void Start()
    {
        instance = this;

        scale = ToolReadInConfig.RedPenziSize();
        transform.localScale = new Vector3(scale,scale,scale);
    }

    public void AddFish(GameObject obj)
    {
        J_SoundManager.instance.PlayGetFishSound();
        J_GameManager.instance.score1++;
    }
}
