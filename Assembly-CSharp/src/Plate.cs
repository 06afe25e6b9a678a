/*
 * Plain data holder grouping a target world position, a 2D position, an update time and a
 * transform, with no behaviour.
 */
using UnityEngine;

public class Plate
{
    public Vector3 targetPos;
    public Vector2 pos;
    public float updataTime;
    public Transform tran;
}
