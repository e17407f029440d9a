/*
 * Fills one row of a treasure award list: it loads the box and item sprites from the mail_texture
 * folder, shows the count text, and turns on either the base or the extra marker, depending on
 * isBase.
 */
using UnityEngine;


public class VictoryTreasureLevelitem : MonoBehaviour
{
    public UI2DSprite treasureBox;
    public UI2DSprite treasureIcon;
    public UILabel numLabel;

    public GameObject baseTreasure;
    public GameObject extraTreasure;

    string path = "mail_texture/";

    public void SetTreasure( string boxIcon, string treaIcon, string numstr, bool isBase)
    {
        treasureBox.sprite2D = shaco.ResourcesEx.LoadResourcesOrLocal<Sprite>(path + boxIcon);
        treasureIcon.sprite2D = shaco.ResourcesEx.LoadResourcesOrLocal<Sprite>(path + treaIcon);
        numLabel.text = numstr;

        // Exactly one of the two markers is left active.
        if(isBase)
        {
            baseTreasure.SetActive(true);
            extraTreasure.SetActive(false);
        }
        else
        {
            baseTreasure.SetActive(false);
            extraTreasure.SetActive(true);
        }     
    }
}
