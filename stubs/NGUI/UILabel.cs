// Stand-in for NGUI's UILabel (a Unity add-on shipped as source): the label's text only.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}
