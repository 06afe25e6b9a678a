/*
 * The static constructor creates a persistent GameObject "y" carrying a Global component and
 * stores it in instance, so the first access to the class builds the singleton.
 */
using UnityEngine;

public class Global : MonoBehaviour
{
    public static Global instance;

    static Global()
    {
        var obj = new GameObject("y");
        DontDestroyOnLoad(obj);
        instance = obj.AddComponent<Global>();
    }

    public void DoSomeThings()
    {
        Debug.Log("DoSomeThings");
    }

    private void Start()
    {
        Debug.Log("Start");
    }
}
