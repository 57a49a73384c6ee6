/*
 * Provides a loading overlay with three uses. A splash closes itself after TimeBeforeClose seconds
 * or when its close button is released. An infinite loader's bar fills over MaxLoadingTime seconds
 * until CloseInfinite is called. A looping bar animation runs between StartAnimation and
 * StopAnimation. ShowLoader mutes sound and vibration through the shared settings, and the splash
 * unmutes them when it closes.
 */
using System.Collections;
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    public UISlider LoadingBar;

    public GameObject Loader;

    public HUDButton CloseButton;

    public float TimeBeforeClose = 3f;

    public float MaxLoadingTime = 100f;

    public UILabel BenchmarkLabel;

    private bool _isInfiniteLoading;

    public UIAtlas[] atlasPrefabs;

    public UISprite chinaTutorialSprite;

    private bool inAniamtion;

    public event System.Action InfiniteLoadingFinished;

    protected virtual void OnInfiniteLoadingFinished()
    {
        System.Action infiniteLoadingFinished = this.InfiniteLoadingFinished;
        if (infiniteLoadingFinished != null)
        {
            infiniteLoadingFinished();
        }
    }

    private void Start()
    {
    }

    /// <summary>
    /// Mutes whether show is true or false, and forces a garbage collection on every call.
    /// </summary>
    public void ShowLoader(bool show)
    {
        this.Mute();
        this.Loader.SetActive(show);
        System.GC.Collect();
    }

    public void ShowAsSplash()
    {
        this.ShowLoader(false);
        CloseButton.OnButtonUp += CloseSplash;
        base.StartCoroutine(WaitAndClose());
    }

    private IEnumerator WaitAndClose()
    {
        yield return new WaitForSeconds(TimeBeforeClose);

        this.Unmute();
        Destroy(gameObject);
    }

    /// <summary>
    /// Closing the splash early also unmutes before destroying the object.
    /// </summary>
    private void CloseSplash()
    {
        base.StopCoroutine("WaitAndClose");
        this.Unmute();
        Destroy(gameObject);
    }

    public void ShowAsInfiniteLoading()
    {
        this._isInfiniteLoading = true;
        base.StartCoroutine(this.DoInfiniteLoading());
    }

    /// <summary>
    /// Uses Unity's destroyed-object checks, so a call after the object is gone skips the flag
    /// reset and the Destroy.
    /// </summary>
    public void CloseInfinite()
    {
        if (this)
        {
            this._isInfiniteLoading = false;
            base.StopCoroutine("DoInfiniteLoading");
        }
        if (null != this && null != base.gameObject)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Advances 0.1 every 0.1 s wait. With MaxLoadingTime 100, the bar reaches 1 after about 1000
    /// steps, roughly 100 s. InfiniteLoadingFinished fires only when that time runs out. If
    /// CloseInfinite clears the flag first, the loop ends with sum below the limit and no event
    /// fires.
    /// </summary>
    private IEnumerator DoInfiniteLoading()
    {
        var sum = 0f;
        this.LoadingBar.sliderValue = sum / this.MaxLoadingTime;
        while (this._isInfiniteLoading && sum < this.MaxLoadingTime)
        {
            yield return new WaitForSeconds(0.1f);
            sum += 0.1f;
            this.LoadingBar.sliderValue = sum / this.MaxLoadingTime;
        }
        if (sum >= this.MaxLoadingTime)
        {
            this.OnInfiniteLoadingFinished();
        }
    }

    public void ShowBenchmarkLabel()
    {
        BenchmarkLabel.gameObject.SetActive(true);
    }

    private void Mute()
    {
        GameManager.Instance.settings.IsSoundTemporaryMuted = true;
        GameManager.Instance.settings.IsVibrationTeporaryOff = true;
        if (null != RaceSfxPlayer.Instance)
        {
            RaceSfxPlayer.Instance.StopPlaying();
        }
    }

    private void Unmute()
    {
        GameManager.Instance.settings.IsSoundTemporaryMuted = false;
        GameManager.Instance.settings.IsVibrationTeporaryOff = false;
    }
    
    /// <summary>
    /// Random.Range on ints excludes its upper bound, so both indices stay in range; atlasPrefabs
    /// and the chosen atlas's sprite list must not be empty.
    /// </summary>
    public void ShowChinesseTutorial()
    {
        UIAtlas atlas = atlasPrefabs[UnityEngine.Random.Range(0, atlasPrefabs.Length)];
        chinaTutorialSprite.atlas = atlas;
        chinaTutorialSprite.spriteName = atlas.spriteList[UnityEngine.Random.Range (0, atlas.spriteList.Count)].name;
    }

    public void StartAnimation()
    {
        LoadingBar.sliderValue = 0;

        inAniamtion = true;

        StartCoroutine(LoadingThreat());
    }

    public void StopAnimation()
    {
        inAniamtion = false;
    }

    /// <summary>
    /// Adds 0.01 every 0.25 s and wraps to 0 once the value passes 0.98, at the 99th step, so one
    /// sweep takes about 25 s. The flag is checked before each step, so StopAnimation ends the loop
    /// after the current wait.
    /// </summary>
    IEnumerator LoadingThreat()
    {
        while (inAniamtion)
        {
            LoadingBar.sliderValue += 0.01f;
            if (LoadingBar.sliderValue > 0.98f)
                LoadingBar.sliderValue = 0;
            yield return new WaitForSeconds(0.25f);
        }
    }
}
