using System;
using System.IO;
using UnityEngine;
using Xunit;

public class CacheTests : ServerTest
{
	string Url(string file) { return baseUrl + "uploads/" + file; }

	WWW Fetch(string url)
	{
		WWW www = CachedTextureDownloader.GetCachedWWW(url);
		Until(() => www.isDone);
		Host.Frames(2);
		return www;
	}

	[Fact]
	public void ASecondFetchReadsTheCachedFile()
	{
		string url = Url("img/w64h48.png");
		WWW first = Fetch(url);
		Assert.Equal(url, first.url);
		string[] files = Directory.GetFiles(Application.persistentDataPath);
		Assert.Single(files);

		WWW second = Fetch(url);
		Assert.StartsWith("file://", second.url);
		Assert.Equal(48, second.texture.height);

		string other = url.Replace("127.0.0.1", "localhost");   // another first half, the same second half
		Assert.Equal(other, Fetch(other).url);
	}

	[Fact]
	public void AFileOlderThan300HoursIsFetchedAgain()
	{
		string url = Url("img/w64h64.png");
		Fetch(url);
		string file = Directory.GetFiles(Application.persistentDataPath)[0];
		// 301 hours is just past the 300-hour limit; the new download rewrites the file, so its
		// time falls within the last hour.
		File.SetLastWriteTimeUtc(file, DateTime.UtcNow.AddHours(-301));
		Assert.Equal(url, Fetch(url).url);
		Assert.True(File.GetLastWriteTimeUtc(file) > DateTime.UtcNow.AddHours(-1));
	}

	[Fact]
	public void ACachedFileThatFailsToLoadIsDeletedAndSoundsKeepTheirExtension()
	{
		string url = Url("snd/hall.mp3");
		Fetch(url);
		string file = Directory.GetFiles(Application.persistentDataPath)[0];
		Assert.EndsWith(".mp3", file);

		File.Delete(file);
		// Replaces the cached file with a link to a file that does not exist, so reading it fails;
		// the assertion checks that neither a file nor a link is left at that name.
		File.CreateSymbolicLink(file, file + ".missing");
		WWW broken = Fetch(url);
		Assert.NotNull(broken.error);
		Assert.False(File.Exists(file) || new FileInfo(file).LinkTarget != null);
	}
}
