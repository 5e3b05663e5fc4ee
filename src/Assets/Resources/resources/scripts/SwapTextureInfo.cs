/// <summary>
/// One texture swap: the texture searched in an atlas and the one that replaces it.
/// </summary>
public class SwapTextureInfo
{
	public string searchAtlas;
	public string searchTexture;
	public string replaceAtlas;
	public string replaceTexture;

	public SwapTextureInfo(string _searchAtlas, string _searchTexture, string _replaceAtlas, string _replaceTexture)
	{
		searchAtlas = _searchAtlas;
		searchTexture = _searchTexture;
		replaceAtlas = _replaceAtlas;
		replaceTexture = _replaceTexture;
	}
}
