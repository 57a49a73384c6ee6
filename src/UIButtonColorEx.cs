/// <summary>
/// Extends UIButtonColor so that while KeepState is true, hover and press are recorded but not
/// applied. IsHover and IsPressed hold the latest input, WasHovered and WasPressed what was last
/// applied; setting KeepState replays any difference.
/// </summary>
public class UIButtonColorEx : UIButtonColor
{
    protected bool keepState;
    protected bool IsHover;
    protected bool IsPressed;
    protected bool WasHovered;
    protected bool WasPressed;

    public bool KeepState
    {
        get
        {
            return this.keepState;
        }

        set
        {
            this.keepState = value;

            // E.g. the pointer left during keepState: IsHover false, WasHovered true, so
            // ForceHover(false) applies the exit now.
            if (this.WasHovered != this.IsHover)
                this.ForceHover(this.IsHover);

            if (this.IsPressed != this.WasPressed)
                this.ForcePress(this.IsPressed);
        }
    }

    public override void OnHover(bool isOver)
    {
        this.IsHover = isOver; if (this.keepState)
            return;
        this.WasHovered = isOver;
        base.OnHover(isOver);
    }

    public override void OnPress(bool isPressed)
    {
        this.IsPressed = isPressed; if (this.keepState)
            return;
        this.WasPressed = isPressed;
        base.OnPress(isPressed);
    }

    public void ForceHover(bool isOver)
    {
        // keepState is cleared for the call so OnHover reaches the base, then restored to its
        // previous value.
        bool keepState = this.keepState;
        this.keepState = false;
        this.OnHover(isOver);
        this.keepState = keepState;
    }

    public void ForcePress(bool isPressed)
    {
        bool keepState = this.keepState;
        this.keepState = false;
        this.OnPress(isPressed);
        this.keepState = keepState;
    }
}
