/*
 * Holds the single score, writes it to the UILabel every frame, quits on Escape and zeroes the
 * score on Delete; instance is set in Start, so callers before then see null.
 */
using UnityEngine;

public class J_GameManager : MonoBehaviour
{
    public static J_GameManager instance;

    public int score1;

    public UILabel ScoreText1;

    private void Start()
    {
        instance = this;
    }

    private void Update()
    {
        if (ScoreText1) ScoreText1.text = score1.ToString();

        if (Input.GetKeyDown(KeyCode.Escape)) Application.Quit();

        if (Input.GetKeyDown(KeyCode.Delete)) score1 = 0;
    }
}
