/*
 * Item cell that keeps an item's descriptive data through SetTipInfo and draws itself with Set.
 * Set loads the icon into either the owned texture or its shadow copy, then switches the
 * backgrounds and the new marker to match.
 */
using UnityEngine;


public class AvatarItemUnit : MonoBehaviour {


    /// <summary>
    /// Type values stored in tpye; AvatarTip compares its type argument against them to decide
    /// which panels to show.
    /// </summary>
    public const int TYPE_ITEM = 0;
    public const int TYPE_MINI = 1;

     public const int STATE_NO = 0;
     public const int STATE_GOT = 2;

    public GameObject newSprite;
    
     public GameObject got_bg;
     public GameObject not_got_bg;
    
    public UITexture itemTexture;
    public UITexture itemTextureShadow;
    
    public int index =0;

    private int state = 0;
   
    public int id { get;set;}
    public string itemDetail { get;set;}
    public string itemName {get;set;}
    public string itemStory {get;set;}
    public string itemIcon {get;set;}
    public bool isGotItem {get;set;}
    public int tpye {get;set;}
    


    /// <summary>
    /// Only stores the values; nothing on screen changes until Set is called.
    /// </summary>
    public void SetTipInfo(int id,string name,string desc ,string story ,string icon,bool isGot,int type)
    {
        this.id = id;
        this.itemName = name;
        this.itemDetail = desc;
        this.itemStory = story;
        this.itemIcon = icon;
        this.isGotItem = isGot;
        this.tpye = type;
    }


    public void Set(string spriteName ,bool isGot ,bool isNew)
    {

        // Owned and unowned items load the same resource path into different textures, so
        // afterwards exactly one of the two texture objects and one background is active.
        if(isGot)
        {
            NGUITools.LoadNGUITexture("AvatarScreenItems/"+spriteName,itemTexture);
            itemTexture.gameObject.SetActive(true);
            itemTextureShadow.gameObject.SetActive(false);
            got_bg.SetActive(true);
            not_got_bg.SetActive(false);
        }
        else
        {
            NGUITools.LoadNGUITexture("AvatarScreenItems/"+spriteName,itemTextureShadow);
            itemTexture.gameObject.SetActive(false);
            itemTextureShadow.gameObject.SetActive(true);
            got_bg.SetActive(false);
            not_got_bg.SetActive(true);
        }



        if(isNew)
        {
           if(newSprite != null)
            {
                newSprite.SetActive(true);
            }
     
        }
        else
        {
            if(newSprite != null)
            {
                newSprite.SetActive(false);
            }
        }
    }


}
