/*
 * Drives a filled sprite as a bar: values set its fill amount, and flashing ping-pongs its alpha
 * with a tween until stopped.
 */
using UnityEngine;

public class HUDBar : MonoBehaviour
{
    public float MaxValue = 100f;
    protected UIFilledSprite sprite;

    private TweenAlpha _alphaTweener;
    
    private void Awake()
    {
        sprite = GetComponent<UIFilledSprite>();
    }

    public void setBarValue(int barValue)
    {
        // The int is divided as a float, so 25 with the default MaxValue of 100 fills a quarter of
        // the bar.
        setBarValue(barValue/MaxValue);
    }

    public void setBarValue(float barValue)
    {
        sprite.fillAmount = barValue;
    }

    public void StartFlashing()
    {
        if(sprite == null) { return; }
        sprite.alpha = 1f;
        _alphaTweener = TweenAlpha.Begin(sprite.gameObject, 0.075f, 0f);
        _alphaTweener.style = UITweener.Style.PingPong;
    }

    public void StopFlashing()
    {
        if(_alphaTweener == null || sprite == null) { return; }
        
        _alphaTweener.enabled = false;
        sprite.alpha = 1f;
    }
}
