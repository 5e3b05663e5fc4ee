// Stand-in for NGUI's UIButton: a UIButtonColor (the game's UIButtonSelected derives from it).
public class UIButton : UIButtonColor
{
}
