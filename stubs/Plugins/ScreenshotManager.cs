// Stand-in for the ScreenshotManager plug-in: nothing is captured; a blank picture is saved under
// the device folder (screenshots/ALBUM/NAME) and its path printed.
using System;
using System.IO;
using UnityEngine;

public static class ScreenshotManager
{
	// A 1x1 white PNG.
	static readonly byte[] Blank = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

	public static void SaveScreenshot(string fileName, string albumName = "MyScreenshots", string fileType = "jpg")
	{
		string dir = Path.Combine(Host.DeviceFolder, "screenshots", albumName);
		Directory.CreateDirectory(dir);
		string path = Path.Combine(dir, Path.HasExtension(fileName) ? fileName : fileName + "." + fileType);
		File.WriteAllBytes(path, Blank);
		Host.Log("screenshot: saved " + path);
	}
}
