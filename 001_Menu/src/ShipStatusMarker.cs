using UnityEngine;
using UnityEngine.UI;

public class ShipStatusMarker : MonoBehaviour
{
    public Image Image;
    public Color LocalPlayerColor;
    public Color DeadColor;
    public Color AliedColor;
    public Color EnemyColor;
    
    public int IdShip;
    public ShipType ShipType;
    public bool IsDead;
    public bool ToDestroy;
    public int SortPosition;

    public bool IsActive = true;

    bool _Minimise;
    bool _Maximize;
    bool _Fade;
    bool _Arise;
    bool _WaitFade;

    float _Time;

    /// <summary>
    /// Copies the status into the marker and marks it active again. The colour precedence is dead,
    /// then local player, then allied or enemy. The sprite is refreshed even when setColor is
    /// false.
    /// </summary>
    public void SetData(ShipStatusData statusData, bool setColor = true)
    {
        IdShip = statusData.IdShip;
        ShipType = statusData.ShipType;
        IsDead = statusData.IsDead;
        SortPosition = statusData.SortPos;
        IsActive = true;

        if(setColor)
        {
            if(IsDead)
            {
                Image.color = DeadColor;
            }
            else if(statusData.IsLocalPlayer)
            {
                Image.color =  LocalPlayerColor;
            }
            else
            {
                Image.color = statusData.IsAlied? AliedColor: EnemyColor;
            }
        }

        Image.sprite = Caches.ShipIcons.Get(statusData.ShipType);
    }

    public void Hide()
    {
        // Zero alpha makes the icon invisible without disabling the object.
        Image.color = new Color(0,0,0,0);
    }

    /// <summary>
    /// Only the horizontal size changes; the current height is kept.
    /// </summary>
    public void SetWidth(float width)
    {
        ((RectTransform)transform).sizeDelta = 
            new Vector2(width, ((RectTransform)transform).sizeDelta.y);
    }

    /// <summary>
    /// Sequence: fade to transparent over fadeTime, then shrink the width to zero over resizeTime,
    /// then raise ToDestroy. IsActive turns false at once.
    /// </summary>
    public void StartAnimMinimize()
    {
        _Time = 0;
        _Fade = true;
        _Arise = false;
        _Minimise = true;
        _Maximize = false;
        IsActive = false;
    }

    /// <summary>
    /// Starts at zero width and hidden, waits fadeTime, grows to width 22 over resizeTime, then
    /// blends its colour toward DeadColor.
    /// </summary>
    public void StartAnimMaximize()
    {
        _Time = 0;
        _Fade = false;
        _Arise = true;
        _Minimise = false;
        _Maximize = true;
        
        _WaitFade = true;
        SetWidth(0);
        Hide();
    }

    /// <summary>
    /// _Time is not reset here, so the combined blend toward DeadColor continues from the current
    /// timer value.
    /// </summary>
    public void AnimLastShip()
    {
        _Fade = true;
        _Arise = true;
    }

    /// <summary>
    /// Advances whichever phase flags are set by one frame and returns true only while the width is
    /// changing. Each Lerp starts from the current value with t = _Time/fadeTime. With fadeTime 0.5
    /// and _Time 0.25, the colour moves halfway to its target this frame and reaches it once _Time
    /// hits 0.5.
    /// </summary>
    public bool UpdateAnimate(float resizeTime, float fadeTime)
    {
        var isAnimated = false;

        if(_Fade && _Arise)
        {
            Image.color = Color.Lerp(Image.color, DeadColor, _Time/fadeTime);
		
            if(_Time >= fadeTime)
            {
                _Fade = false;
                _Arise = false;
            }

            _Time += Time.deltaTime;
        }

        if(_Fade)
        {
            Image.color = Color.Lerp(Image.color, new Color(0,0,0,0), _Time/fadeTime);
            
            if(_Time >= fadeTime)
            {
                _Fade = false;
                
                // Restart the timer so the shrink phase is measured from zero.
                if(_Minimise)
                {
                    _Time = 0;
                }
            }

            _Time += Time.deltaTime;
        }
        else if(_WaitFade)
        {
            // Keeps the hidden marker at zero width for fadeTime before it grows.
            if(_Time >= fadeTime)
            {
                _WaitFade = false;
                
                if(_Maximize)
                {
                    _Time = 0;
                }
            }
            
            _Time += Time.deltaTime;
        }
        else if(_Minimise)
        {
            SetWidth(Mathf.Lerp(((RectTransform)transform).sizeDelta.x, 0, _Time/resizeTime));
            isAnimated = true;
            
            if(_Time >= resizeTime)
            {
                // Raised once the width reaches zero, so the caller can remove the marker.
                ToDestroy = true;
                _Minimise = false;
            }
        
            _Time += Time.deltaTime;
        }
        else if(_Maximize)
        {
            SetWidth(Mathf.Lerp( ((RectTransform)transform).sizeDelta.x, 22, _Time/resizeTime));
            isAnimated = true;
            
            if(_Time >= resizeTime)
            {
                _Maximize = false;

                // The timer restarts only when a colour phase follows the growth.
                if(_Arise)
                {
                    _Time = 0;
                }
            }
        
            _Time += Time.deltaTime;
        }
        else if(_Arise)
        {
            Image.color = Color.Lerp(Image.color, DeadColor, _Time/fadeTime);
		
            if(_Time >= fadeTime)
            {
                _Arise = false;
            }

            _Time += Time.deltaTime;
        }

        return isAnimated;
    }
}
