/// <summary>
/// The flavour of this build: the Google Play release (com.ralrotia.combocrew, the store that Tweakables' links name).
/// </summary>
public class BuildVersion
{
	public enum SetupType
	{
		IOS_dev,
		IOS_release,
		Google_dev,
		Google_release,
		Amazon_dev,
		Amazon_release,
		Google_freemium_dev,
		Google_freemium_release,
		DaldeTo,
		CiteDesSciences
	}

	private static BuildVersion instance;

	public SetupType setupType = SetupType.Google_release;
	public string versionNumber = "1.0";
	public int internalNumber = 1;
	public string bundleId = "com.ralrotia.combocrew";

	public static BuildVersion GetInstance()
	{
		if (instance == null)
		{
			instance = new BuildVersion();
		}
		return instance;
	}

	public string GetVersionString(bool showInternalNumber)
	{
		if (showInternalNumber)
		{
			return versionNumber + " (" + internalNumber + ")";
		}
		return versionNumber;
	}

	public string GetBundleId()
	{
		return bundleId;
	}
}
