/// <summary>
/// Extends UIButtonScale so that while KeepState is on, hover and press are only recorded. IsHover
/// and IsPressed track the latest input, WasHovered and WasPressed the state last passed to the
/// base; any set of KeepState reapplies what differs.
/// </summary>
public class UIButtonScaleEx : UIButtonScale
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
            if (this.WasHovered != this.IsHover)
                this.ForceHover(this.IsHover);
            // If a press was released while state was kept, IsPressed false differs from
            // WasPressed true, so ForcePress(false) scales back.
            if (this.IsPressed == this.WasPressed)
                return;
            this.ForcePress(this.IsPressed);
        }
    }

    protected override void OnHover(bool isOver)
    {
        this.IsHover = isOver; if (this.keepState)
            return;
        this.WasHovered = isOver;
        base.OnHover(isOver);
    }

    protected override void OnPress(bool isPressed)
    {
        this.IsPressed = isPressed; if (this.keepState)
            return;
        this.WasPressed = isPressed;
        base.OnPress(isPressed);
    }

    public void ForceHover(bool isOver)
    {
        bool keepState = this.keepState;

        this.keepState = false;
        this.OnHover(isOver);
        this.keepState = keepState;
    }

    public void ForcePress(bool isPressed)
    {
        // Saved and restored around the call so the press reaches the base even when keepState is
        // true.
        bool keepState = this.keepState;
        this.keepState = false;
        this.OnPress(isPressed);
        this.keepState = keepState;
    }
}
