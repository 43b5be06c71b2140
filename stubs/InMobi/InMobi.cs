// Stand-in for the InMobi ad plug-in: it shows no ads and records what was asked of it.
using System.Collections.Generic;

public enum InMobiAdPosition { TOP, BOTTOM }

public class InmobiManager
{
	public static readonly InmobiManager Instance = new InmobiManager();
	/// <summary>Every request in order, e.g. "CreateBanner BOTTOM", "LoadFullScreenAds".</summary>
	public static readonly List<string> asked = new List<string>();

	public void LoadFullScreenAds() { asked.Add("LoadFullScreenAds"); }
	public static void CreateBanner(InMobiAdPosition position) { asked.Add("CreateBanner " + position); }
	public static void DestroyBanner() { asked.Add("DestroyBanner"); }
}
