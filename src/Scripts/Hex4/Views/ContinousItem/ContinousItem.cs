/*
 * Holds inspector-assigned references for one entry's arrow, icon, markers, box and labels; it has
 * no logic.
 */
using UnityEngine;

public class ContinousItem : MonoBehaviour
{
    public GameObject arrow;
    public UISprite icon;
    public GameObject clear;
    public GameObject clearMask;
    public GameObject box;
    public UILabel amount;
    public UILabel day;
    
    
}
