/*
 * Draws one objective: one or more atlas icon sprites laid out side by side, a remaining-amount
 * label, and checkmark and failed markers. SetSprites builds the icons once. SetValue sets the
 * number either at once or as a countdown that Update steps down fifteen times a second. The
 * marker setters toggle overlays drawn above the icons. Depths stay relative to the root widget,
 * with icons one above it and visible markers two above.
 */
using UnityEngine;
using System;
using Alsanor.NumberUtils;
using Alsanor.Hex4;
using System.Collections.Generic;

public class ObjectiveView : MonoBehaviour
{
    private const string OBJECTIVES_SUBFOLDER = "";
    public UILabel amountLabel;
    public UISprite checkMarkSprite;
    public UISprite objectiveFailedSprite;
    public UISprite iconSpritePrefab;
    public GameObject iconContainer;
    public float iconScale = 1.0f;
    public float iconGap = 0.8f;
    
    public IList<string> spriteNames { get; private set; }

    private UIWidget widget;
    private Transform bgHard;
    private const float TICKS_PER_SECOND = 15f;
    private const int SPRITE_SIZE = 140;
    private int _value;
    private int _targetValue;
    private float nextUpdateTime;
    private bool _hideLabel;

    /// <summary>
    /// Horizontal spacing unit for multiple icons; an icon's x is its offset times iconGap times
    /// this value.
    /// </summary>
    public int boxPadding = 175;

    private void Awake()
    {
        widget = GetComponent<UIWidget>();
        if (iconSpritePrefab == null) 
        {
            Log.Info(">>>>>>> missing icon prefab " + gameObject.name);
        } 
        nextUpdateTime = 0;
    }
    
    /// <summary>
    /// Toggles the child named bg_hard found on the last icon CreateSprite built; does nothing
    /// before any icon exists.
    /// </summary>
    public void SetDifficultyFlags(bool active)
    {
        if (null != bgHard)
        {
            bgHard.gameObject.SetActive(active);
        }
    }

    public void SetValue(int value, bool animate, bool hideLabel)
    {
        _targetValue = value;
        // Stored separately so the countdown in Update uses the latest hide flag.
        _hideLabel = hideLabel;
        // Rises and non-animated changes apply at once. An animated drop only stores the target,
        // so Update counts down one unit per tick; 10 to 7 takes three ticks, about 0.2 seconds.
        if (!animate || _value < _targetValue)
        {
            _value = _targetValue;
            UpdateScoreText(hideLabel);
        }
    }

    public void SetCheckmarkVisible(bool visible)
    {
        SetVisible(checkMarkSprite, visible);
    }

    public void SetObjectiveFailedVisible(bool visible)
    {
        SetVisible(objectiveFailedSprite, visible);
    }

    public void SetDepth(int depth)
    {
        widget.depth = depth;
        amountLabel.depth = depth;
    }

    private void SetVisible(UISprite sprite, bool visible)
    {
        NGUITools.SetActive(sprite.gameObject, visible);
        if (visible)
        {
            // Drawn above the icons, which sit at widget depth plus one.
            sprite.depth = widget.depth + 2;
        }
    }

    public void SetSprites(IList<string> spriteNames)
    {
        int spriteCount = spriteNames.Count;
        // Offsets are centred on zero: three sprites get -1, 0 and 1, and two get -0.5 and 0.5.
        float mid = (spriteCount - 1) / 2f;
        for (int i = 0; i < spriteCount; i++)
        {
            string spriteName = spriteNames[i];
            CreateSprite(spriteName, (i - mid));
        }
        if (spriteCount > 1)
        {
            // Widens the root widget by count times 0.7, e.g. 100 becomes 140 for two sprites. It
            // scales the current width, so this is meant to run once per view.
            widget.width = (int)(widget.width * spriteCount * 0.7f);
        }
        this.spriteNames = spriteNames;
    }

    private void CreateSprite(string spriteName, float offset)
    {
        GameObject go = new GameObject();
        if (iconContainer != null)
        {
            Destroy(go);
            go = NGUITools.AddChild(iconContainer, iconSpritePrefab.gameObject);
        } 
        else 
        {
            Destroy(go);
            go = NGUITools.AddChild(gameObject, iconSpritePrefab.gameObject);
        }
        // Overwritten on each call, so the last sprite's bg_hard child is the one
        // SetDifficultyFlags toggles.
        bgHard = go.transform.Find("bg_hard");
        go.transform.localScale = new Vector3(iconScale, iconScale, 0);
        UISprite sprite = go.GetComponent<UISprite>();
        sprite.spriteName = OBJECTIVES_SUBFOLDER + spriteName;
        UISpriteData spritedata = sprite.atlas.GetSprite(OBJECTIVES_SUBFOLDER + spriteName);
        // The height-to-width ratio, including atlas padding, keeps the sprite's aspect when its
        // width is forced. A 100 by 50 sprite at iconScale 1 becomes 140 by 70.
        float h = (float)(spritedata.height + spritedata.paddingTop + spritedata.paddingBottom);
        float w = (float)(spritedata.width + spritedata.paddingLeft + spritedata.paddingRight);
        float ratio = h/w;
        Vector3 position = sprite.transform.localPosition;
        position.x = offset * iconGap * boxPadding;
        // Sprite names containing boss get a fixed 300 width instead of the scaled default.
        if(spriteName.Contains("boss"))	{
            sprite.width = 300;
            sprite.height = (int)(300 * ratio);
        }	else {
            sprite.width = this.spriteSize;
            sprite.height = (int)(this.spriteSize * ratio);
        }
        sprite.transform.localPosition = position;
        sprite.depth = widget.depth + 1;        
    }

    private int spriteSize
    {
        get
        {
            return (int)(SPRITE_SIZE * iconScale);
        }
    }

    private void Update()
    {
        if (_value > _targetValue && Time.time > nextUpdateTime)
        {
            _value--;
            UpdateScoreText(_hideLabel);
            nextUpdateTime = Time.time + (1 / TICKS_PER_SECOND);
        }
    }

    private void UpdateScoreText(bool hideLabel = false)
    {
        // Zero or less shows nothing rather than a number.
        amountLabel.text = _value <= 0 ? string.Empty : _value.ToString();
        if (hideLabel)
        {
            amountLabel.text = string.Empty;
        }
    }
}
