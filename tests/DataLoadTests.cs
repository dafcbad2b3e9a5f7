/*
 * Runs each JsonDataRead loader against the test content server through Run, then checks the
 * fields that loader fills on the shared singleton. Several tests change server content or
 * singleton state and then restore it, either in a finally block or by resetting a flag. Both the
 * singleton and the server persist from one test to the next, so anything left changed would leak
 * into later tests. The last test calls FlipTexture on a small in-memory texture, with no server
 * involved.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataLoadTests : ServerTest
{
	/// <summary>
	/// Every test reads and writes the same JsonDataRead.Instance, so fields left by one loader
	/// call are still there for the next. That is why some tests clear a flag before they load
	/// again.
	/// </summary>
	JsonDataRead Data { get { return JsonDataRead.Instance; } }

	[Fact]
	public void LoadVersionReportsANewerVersionOrNone()
	{
		// The flag is set to true first, so the assertion below proves LoadVersion clears it when
		// the server's latest version is unchanged. Without this, a default false would pass the
		// check without LoadVersion doing anything.
		VersionManager.Instance.hasNewVersion = true;
		Run(Data.LoadVersion(() => { }));
		Assert.False(VersionManager.Instance.hasNewVersion);

		// Raising the server's latest version is what makes this load report an update. The
		// finally puts 1.0.0 back even if the load throws, so later tests see no new version.
		server.Content["version"]["latest"] = "1.1.0";
		try
		{
			Run(Data.LoadVersion(() => { }));
		}
		finally
		{
			server.Content["version"]["latest"] = "1.0.0";
		}
		Assert.True(VersionManager.Instance.hasNewVersion);
		Assert.Equal("1.1.0", VersionManager.Instance.newVersion);
		Assert.False(VersionManager.Instance.forceUpgrade);
		Assert.Equal("A new version of the guide is available.", VersionManager.Instance.tipText);
		// Cleared by hand because VersionManager.Instance outlives this test.
		VersionManager.Instance.hasNewVersion = false;
	}

	[Fact]
	public void SplashLoadFillsTheSixFacesAndTheStartItems()
	{
		Run(Data.LoadSplashData());
		Assert.True(Data.bLoadFinished);
		// Each splash face texture must come back 512 pixels wide.
		Assert.All(Data.splashTextures, t => Assert.Equal(512, t.width));
		Assert.Equal("Museum Courtyard", Data.splashName);
		Assert.Equal(new[] { 1, 2, 3, 4 }, Data.startItems.Select(s => s.nType));
		Assert.Equal("Bronze Hall", Data.startItems[0].sTitle);
	}

	[Fact]
	public void VRLoadsFillEntriesPanoramasAnd3DItems()
	{
		Run(Data.LoadVRData());
		Assert.True(Data.bLoadVRData);
		Assert.Equal(new[] { 1, 2, 3 }, Data.vrData.Select(v => v.nID));
		Assert.Equal(6.0, Data.vrData[1].itemPrice);
		Assert.Equal("Hall gate", Data.vrData[0].vrImages[0].imageName);
		Assert.Equal(2, Data.vrData[0].vrImages.Length);
		Assert.Equal("Ding cauldron", Data.vrData[0].vr3DItems[0].sName);
		// The third entry has no 3D items, and it must load as an empty array; Assert.Empty would
		// throw on null.
		Assert.Empty(Data.vrData[2].vr3DItems);

		Run(Data.LoadHighVRData());
		Assert.Equal(new[] { 1, 2 }, Data.vrHighItems.Select(v => v.nID));
		Assert.Equal(3, Data.vrHighItems[0].sIntroImagePath.Length);
		Assert.Equal("video/sign_hall.mp4", Data.vrHighItems[0].signFilePath);
		Run(Data.LoadCurHighVRData());   // the refresh that cloneStartData copies over
		Assert.Equal("video/sign_hall.mp4", Data.curVRHighItems[0].signFilePath);
	}

	[Fact]
	public void ARAndEventLoadsFillTheirLists()
	{
		Run(Data.LoadARData());
		Assert.True(Data.bLoadARData);
		// arUrl is built on the test server's base address.
		Assert.StartsWith(baseUrl, Data.arUrl);
		Assert.Equal(3, Data.arData.Length);
		Assert.Equal(2, Data.arData[0].arImages.Length);

		Run(Data.LoadEventData());
		Assert.Equal(new[] { 1, 1, 2 }, Data.eventData.Select(e => e.nVRID));
		Assert.Equal("The casting workshop.", Data.eventData[0].eventImages[0].sDescription);
	}

	[Fact]
	public void PayLoadReadsThisDevicesPayments()
	{
		// The payment records are keyed by this device id, so a fresh id starts with nothing paid.
		Host.DeviceId = "pay-test-device";
		Run(Data.LoadPayData());
		Assert.Empty(Data.paidVRIDs);

		// The payment is added with a direct request to the controller's AddPayData route and
		// waited on, so the second LoadPayData reads what the server stored.
		WWW add = new WWW(Data.ControllerBaseURL + "AddPayData/pay-test-device/2");
		Until(() => add.isDone);
		Run(Data.LoadPayData());
		Assert.Equal(new[] { 2 }, Data.paidVRIDs);
		// The server keeps the paid ids as strings, while paidVRIDs holds them as ints.
		Assert.Equal(new[] { "2" }, server.Payments("pay-test-device"));
	}

	[Fact]
	public void ModelAndGalleryLoads()
	{
		Run(Data.LoadModelData(null));
		Assert.Equal(3, Data.modelData.Length);
		Assert.EndsWith("vase_01.u3d", Data.modelData[0].androidPath);

		Run(Data.LoadImageShowData(null, "1"));
		Assert.Equal(3, Data.imageShowData.Length);
		Assert.All(Data.imageShowData, i => Assert.Equal(1, i.vrID));
		// Entry 2 has no gallery, and the load replaces entry 1's pictures with an empty array
		// rather than keeping them.
		Run(Data.LoadImageShowData(null, "2"));
		Assert.Empty(Data.imageShowData);
	}

	[Fact]
	public void QuestionsSearchAndAnswer()
	{
		// An empty search string returns all three questions, while "bronze" narrows the list to
		// question 2 alone.
		Run(Data.LoadAllQuestion("", () => { }));
		Assert.Equal(3, Data.qaData.Length);
		Run(Data.LoadAllQuestion("bronze", () => { }));
		Assert.Equal(new[] { 2 }, Data.qaData.Select(q => q.id));

		Run(Data.LoadAnswer(3, () => { }));
		Assert.Equal("Yes, without flash.", Data.curQAData.answer);
	}

	[Fact]
	public void FeedbackReachesTheServer()
	{
		// A Guid makes the text unique, so Contains cannot match feedback that another test left
		// on the shared server.
		string text = "feedback " + Guid.NewGuid();
		Run(Data.SendFeedback(text, () => { }));
		Assert.Contains(text, server.Feedback);
	}

	[Fact]
	public void POILoadReadsTheContentOrFlagsAnUnknownCode()
	{
		Run(Data.LoadPOIData("101"));
		Assert.True(Data.bLoadPOIData);
		Assert.False(Data.bPOICodeError);
		Assert.Equal("Ding cauldron", Data.poiData.poiName);
		Assert.Equal("1", Data.poiData.subContentId);
		Assert.EndsWith("101_en.mp3", Data.poiData.voiceURL["en"].ToString());
		Assert.Equal("text", Data.poiData.itemInfos[0].itemType);

		// Cleared so the assertion after the second load proves that this load set the flag again,
		// even for an unknown code.
		Data.bLoadPOIData = false;
		Run(Data.LoadPOIData("999"));
		Assert.True(Data.bLoadPOIData);
		Assert.True(Data.bPOICodeError);
	}

	[Fact]
	public void IncViewCountCountsOnTheServer()
	{
		Run(Data.LoadHighVRData());
		// With curHighVRID set to 1, the count that rises is the one for "2", which is the nID of
		// the second high-VR item loaded above.
		Data.curHighVRID = 1;
		int before = server.ViewCount("2");
		Run(Data.IncViewCount());
		Assert.Equal(before + 1, server.ViewCount("2"));
	}

	[Fact]
	public void FlipTextureTurnsThePictureOverAndScalesIt()
	{
		// A 2x2 texture with a different colour in each corner: red at (0,0), green at (1,0), blue
		// at (0,1) and white at (1,1).
		Texture2D original = new Texture2D(2, 2);
		original.SetPixel(0, 0, new Color(1, 0, 0, 1));
		original.SetPixel(1, 0, new Color(0, 1, 0, 1));
		original.SetPixel(0, 1, new Color(0, 0, 1, 1));
		original.SetPixel(1, 1, Color.white);
		Texture2D flipped = Data.FlipTexture(original);
		Assert.Equal(512, flipped.width);
		Assert.Equal(512, flipped.height);
		// Scaled to 512, each source pixel covers a 256-pixel square. White, from source (1,1),
		// lands at (128,128), and red, from (0,0), lands at (384,384), so the picture is flipped
		// on both axes.
		Assert.Equal(Color.white, flipped.GetPixel(128, 128));
		Assert.Equal(new Color(1, 0, 0, 1), flipped.GetPixel(384, 384));
	}
}
