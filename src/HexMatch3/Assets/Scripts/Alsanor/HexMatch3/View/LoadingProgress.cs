using UnityEngine;

/// <summary>
/// Exposes a loading bar as the fill amount of one sprite, reachable through a static Instance. It
/// also stores a separate maximum-progress value, which starts at 0.05. That value is only returned
/// through GetMaxProgress and does not affect the bar here.
/// </summary>
public class LoadingProgress : MonoBehaviour
{
	
    public UISprite progressBar;
    public bool isInitialized = false;

    private float _fMaxProgress = 0.05f;



    private float lastValue = 2f;

    private float BASE = 100f;
	private static LoadingProgress _instance;


    public static LoadingProgress Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        // Each Awake replaces the static instance. OnDisable clears only isInitialized, so
        // Instance still refers to a disabled object.
        _instance = this;
        isInitialized = true;
        lastValue = 0f;
    }

    void OnDisable()
    {
        isInitialized = false;
    }
	
    //功能：设置当前进度
    //参数value：当前进度（0～1）
    public void SetProgress(float value)
    {
        // fillAmount is expected to be between 0 and 1; for example, 0.5 fills half the bar.
        progressBar.fillAmount = value;
    }

    //功能：设置整体进度区间
    //参数value：整体进度区间（0～1）
    public void SetMaxProgress(float value)
    {
        _fMaxProgress = value;
    }

    //功能：获取整体进度区间
    //返回值：整体进度区间（0～1）
    public float GetMaxProgress()
    {
        return _fMaxProgress;
    }

    //功能：获取当前进度
    //返回值：当前进度（0～1）
    public float GetProgress()
    {
        return progressBar.fillAmount;
    }
}
