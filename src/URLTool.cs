using UnityEngine;
using VR_AR;

public class URLTool : MonoSingleton<URLTool>
{

	/// <summary>
	/// Gets the down load UR.
	/// </summary>
	/// <returns>The down load UR.</returns>
	/// <param name="url">URL.</param>
	public string GetDownLoadURL(string url)
	{
		// Because of the "http" prefix test, both http and https URLs pass unchanged.
		if (url.StartsWith("http"))
		{
			return url;
		}
		else
		{
			return MonoSingleton<JsonDataRead>.Instance.DataPath + url;
		}

	}
}
