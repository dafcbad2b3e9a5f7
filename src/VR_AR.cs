/*
 * Plain data records with no behaviour: each struct is a set of public fields (strings, ints, a
 * double, arrays of other records and LitJson JsonData nodes), and DownLoadingStates names three
 * download phases. Being structs, they are copied on assignment and when passed by value, but the
 * arrays and JsonData inside are references, so a copy shares them with its original. A field that
 * nothing sets keeps its default: null for strings, arrays and JsonData, 0 for numbers, and Idle
 * for the enum.
 */
using LitJson;

// The app's data records, filled by JsonDataRead and downLoader from the content server's replies.
namespace VR_AR
{
	public struct START_INFO
	{
		public int nType;
		public string sImageFilepath;
		public string sContent;
		public string sTitle;
	}

	public struct VRIMAGE_INFO
	{
		public string introImageFilePath;
		public string imageName;
		public string frontImagePath;
		public string backImagePath;
		public string upImagePath;
		public string downImagePath;
		public string rightImagePath;
		public string leftImagePath;
		public string soundPath;
	}

	public struct VR3D_INFO
	{
		public int nID;
		public string sName;
		public string sDescription;
		public string sMainImageFilePath;
		public string sMenuImageFilePath;
		public string sSoundFilePath;
		public string sAssetBundlePath;
		public string frontImagePath;
		public string backImagePath;
		public string leftImagePath;
		public string rightImagePath;
		public string upImagePath;
		public string downImagePath;
	}

	/// <summary>
	/// vrImages, vr3DItems and sIntroImagePath stay null until something fills them, so reading
	/// Length on an unfilled one throws.
	/// </summary>
	public struct VR_INFO
	{
		public int nID;
		public string sName;
		public string sPlace;
		public string sPrice;
		public string sPhoneNumber;
		public string sDescription;
		public string sTime;
		public string sImageFilePath;
		public string sSoundFilePath;
		public string sBGSoundFilePath;
		public string sTitle;
		public int nViewCount;
		public int nLikeCount;
		public string signFilePath;
		/// <summary>
		/// itemPrice is a double while sPrice above is a string; they are separate fields and
		/// nothing here keeps them in step.
		/// </summary>
		public double itemPrice;
		public string itemName;
		public string iosItemID;
		public string[] sIntroImagePath;
		public VRIMAGE_INFO[] vrImages;
		public VR3D_INFO[] vr3DItems;
	}

	public struct IMAGE_INFO
	{
		public string sImageFilePath;
		public string sDescription;
	}

	public struct AR_INFO
	{
		public int nID;
		public string sUrl;
		public string sMenuImageFilepath;
		public string sName;
		public IMAGE_INFO[] arImages;
	}

	public struct EVENT_INFO
	{
		public int nID;
		public string sTitle;
		public string sDate;
		public int nVRID;
		public IMAGE_INFO[] eventImages;
	}

	public struct POI_ITEM_INFO
	{
		public string itemType;
		/// <summary>
		/// content stays an unparsed LitJson JsonData node whose fields are read by key where it is
		/// used; copying the struct does not copy the node.
		/// </summary>
		public JsonData content;
	}

	public struct POI_INFO
	{
		public string poiId;
		public string poiName;
		public string contentId;
		public string subContentId;
		/// <summary>
		/// As a JsonData node rather than a string, voiceURL can hold an object or an array as well
		/// as a plain value.
		/// </summary>
		public JsonData voiceURL;
		public POI_ITEM_INFO[] itemInfos;
	}

	public struct MODEL_INFO
	{
		public int ID;
		public string name;
		public string imagePath;
		public string iosPath;
		public string androidPath;
		public string description;
	}

	public struct IMAGE_SHOW_INFO
	{
		public int ID;
		public int vrID;
		public string name;
		public string smallImagePath;
		public string bigImagePath;
	}

	public struct QA_INFO
	{
		public int id;
		public string question;
		public string answer;
	}

	public struct AR_DATA
	{
		public string android3D;
		public string iOS3D;
		public string imagePath;
		public string videoPath;
		public string url;
		public string soundPath;
		public string soundLeftPath;
		public string soundRightPath;
		public int direction;
	}

	/// <summary>
	/// Idle is the first member and so has the value 0, which every new or default
	/// DownLoadingStates field holds.
	/// </summary>
	public enum DownLoadingStates
	{
		Idle,
		Progressing,
		canceling,
	}
}

namespace VI
{
}
