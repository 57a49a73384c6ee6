// Stand-in for NGUI's UIFilledSprite (a UISprite of the filled kind), written for this project's callers.
public class UIFilledSprite : UISprite
{
}
