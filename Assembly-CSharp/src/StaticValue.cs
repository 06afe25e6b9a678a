/*
 * Static speed values and an asyncLoad flag shared across scripts; StarfishSpeed and SeaShellSpeed
 * keep the default 0.
 */
using UnityEngine;

public static class StaticValue
{
    public static float turtleSpeed = 1f;
    public static float crafSpeed = 1.5f;
    public static float lobsterSpeed = 1f;
    public static float purplefishSpeed = 2f;
    public static float StarfishSpeed;
    public static float SeaShellSpeed;
    public static float sardineSpeed = 2f;
    public static float pipixia = 2f;

    public static bool asyncLoad;
}
