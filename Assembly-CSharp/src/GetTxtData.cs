/*
 * Copies the values from ToolReadInConfig into static fields at Start so other scripts can read
 * them without their own config access; J_PlateManager and J_SeaShell read these in their own
 * Start and get zeros if this Start hasn't run yet.
 */
using UnityEngine;

public class GetTxtData : MonoBehaviour
{
    public static float posDistance;
    public static float offsetX;
    public static float offsetY;
    public static float killPlateTime;
    public static float NetSize;

    public static int isUseMouse;


    private void Start()
    {
        posDistance = ToolReadInConfig.RedDistance();
        offsetX = ToolReadInConfig.RedXoffect();
        offsetY = ToolReadInConfig.RedYoffect();
        killPlateTime = ToolReadInConfig.RedKillTime();
        NetSize = ToolReadInConfig.RedNetSize();

        isUseMouse = ToolReadInConfig.RedModel();
    }
}
