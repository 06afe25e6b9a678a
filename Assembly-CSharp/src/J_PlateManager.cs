/*
 * Tracks 2D input points as plates. CalculationUDPData matches each point to the first plate whose
 * last raw point lies within posDistance, or spawns a new plate prefab. Points are turned into
 * world positions at plateCameraDis from the camera, with optional horizontal mirroring and a y
 * flip chosen by isUseMouse. Update eases each plate object toward its target and removes plates
 * not updated for clearTime seconds. plateList and plateObj are parallel, with index i in both
 * meaning the same plate, so they are always added to and removed from together.
 */
using System.Collections.Generic;
using UnityEngine;

public class J_PlateManager : MonoBehaviour
{
    public static J_PlateManager instance;

    public GameObject platePrefeb;

    public List<Plate> plateList = new List<Plate>();
    public List<GameObject> plateObj = new List<GameObject>();

    public float plateCameraDis = 29;

    public float clearTime = 1.5f;

    private float oneSecond = 1;

    public float posDistance = 50;

    private int fps = 0;

    private bool horizontalFlip;

    private string prefsString = "rezerve";

    public float offsetx;
    public float offsety;

    private float TimerTrick;

    public GameObject bluepoint;

    private void Start()
    {
        instance = this;

        // Stored value 1 turns mirroring on and other non-zero values turn it off; 0, which is
        // also what a missing key returns, keeps the default of false.
        if (PlayerPrefs.GetInt(prefsString) != 0)
        {
            if (PlayerPrefs.GetInt(prefsString) == 1)
                horizontalFlip = true;
            else
                horizontalFlip = false;
        }

        // These config values replace whatever was set in the inspector.
        posDistance = GetTxtData.posDistance;

        offsetx = GetTxtData.offsetX;
        offsety = GetTxtData.offsetY;
        clearTime = GetTxtData.killPlateTime;
    }


    private void Update()
    {
        //清除没有移动的物体
        ClearUnMovePlate();

        TimerTrick += Time.deltaTime;

        if (TimerTrick >= 2)
        {
            TimerTrick = 0;
            // Every 2 seconds, unused assets are unloaded and a full garbage collection is forced.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }


        for (int i = 0; i < plateObj.Count; i++)
        {
            // A factor of deltaTime times 10 closes about a sixth of the remaining gap per frame
            // at 60 fps, smoothing jumps between input points.
            plateObj[i].transform.position = Vector3.Lerp(plateObj[i].transform.position, plateList[i].targetPos,
                Time.deltaTime * 10);
        }
    }

    public void CalculationUDPData(Vector2 pos)
    {
        fps++;
        for (var i = 0; i < plateList.Count; i++)
        {
            // Matching uses raw input coordinates, not world positions: with posDistance 50, a
            // plate last at (100,100) takes a point at (130,140), since the distance is exactly
            // 50.
            var dis = Vector2.Distance(plateList[i].pos, pos);
            if (dis <= posDistance)
            {
                SetPlateWordlPos(pos, i);
                return;
            }
        }

        CreateNewPlate(pos);
    }

    void SetPlateWordlPos(Vector2 pos, int posId)
    {
        Vector3 worldPos;
        // Mirroring maps x to width minus (x minus offsetx): width 1920, x 100, offsetx 20 gives
        // 1840. When isUseMouse is non-zero, y is also flipped against the screen height.
        if (horizontalFlip)
        {
            if (GetTxtData.isUseMouse == 0)
                worldPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - (pos.x - offsetx),
                    pos.y + offsety, plateCameraDis));
            else
                worldPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - (pos.x - offsetx),
                    Screen.height - pos.y - offsety, plateCameraDis));
        }
        else if (GetTxtData.isUseMouse == 0)
            worldPos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x + offsetx, pos.y + offsety, plateCameraDis));
        else
            worldPos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x + offsetx,
                Screen.height - (pos.y + offsety), plateCameraDis));
        // Plate is a reference type (its list slots are set to null below), so editing this local
        // updates the stored entry.
        var plateData = plateList[posId];

        plateData.targetPos = worldPos;
        plateData.pos = pos;
        plateData.updataTime = Time.time;
    }

    void CreateNewPlate(Vector2 pos)
    {
        Vector3 worldPos;
        if (horizontalFlip)
        {
            if (GetTxtData.isUseMouse == 0)
                worldPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - (pos.x - offsetx),
                    pos.y + offsety, plateCameraDis));
            else
                worldPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - (pos.x - offsetx),
                    Screen.height - pos.y - offsety, plateCameraDis));
        }
        else if (GetTxtData.isUseMouse == 0)
            worldPos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x + offsetx, pos.y + offsety,
                plateCameraDis));
        else
            worldPos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x + offsetx,
                Screen.height - (pos.y + offsety), plateCameraDis));

        var plateobj = Instantiate(platePrefeb);
        plateobj.name = platePrefeb.name;
        // The new object starts at its target, so it doesn't ease in from the prefab's position.
        plateobj.transform.position = worldPos;

        var plate = new Plate();
        plate.targetPos = worldPos;
        plate.pos = pos;
        plate.updataTime = Time.time;
        plateList.Add(plate);

        plateObj.Add(plateobj);
    }

    void ClearUnMovePlate()
    {
        for (int i = 0; i < plateList.Count; i++)
        {
            // With clearTime 1.5, a plate last updated at 10 s is removed on the first frame at or
            // after 11.5 s.
            if (Time.time - plateList[i].updataTime >= clearTime)
            {
                Destroy(plateObj[i]);
                plateObj.Remove(plateObj[i]);

                // After nulling, Remove(null) deletes this slot, since no other entry is ever
                // null.
                plateList[i] = null;
                plateList.Remove(plateList[i]);
            }
        }
    }
}
