// Stand-in for NGUI's UISlicedSprite: a nine-sliced UISprite (no drawing, same state).
public class UISlicedSprite : UISprite
{
}
