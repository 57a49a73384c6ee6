// Stand-in for NGUI's UISlicedSprite (a UISprite of the sliced kind), written for this project's callers.
public class UISlicedSprite : UISprite
{
}
