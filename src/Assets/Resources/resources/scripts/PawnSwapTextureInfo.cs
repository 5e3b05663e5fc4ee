using System.Collections.Generic;

/// <summary>
/// The texture swaps of one pawn, read from swapTextureSettings.
/// </summary>
public class PawnSwapTextureInfo
{
	public List<SwapTextureInfo> swapTextureList = new List<SwapTextureInfo>();
}
