// Stands in for the start scenes' files (FirstScene, WaitScene, SplashScene, StartScene): which
// controller, and the fields that need more than a plain new object.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// As a void partial method with no access modifier, it is private to Scenes and runs only
    /// where other parts of Scenes call it.
    /// </summary>
    static partial void StartScenes()
    {
        Add("FirstScene", typeof(FirstScene));
        R("FirstScene.pages", new Rule { Count = 3, Under = "scrollView", Step = new Vector3(640, 0, 0), Add = T(typeof(StartPage), typeof(UITexture)) });
        R("FirstScene.redPoint", new Rule { Pos = new Vector3(-45, -500, 0), Add = T(typeof(UISprite)) });

        // The scene name and the controller type differ here, and the keys below start with the
        // type name CWaitScene, not with WaitScene.
        Add("WaitScene", typeof(CWaitScene));
        R("CWaitScene.downloadPanel", new Rule { Off = true });
        // dialogTitle, downloadPos, downloadBtn and cancelBtn all give Under as downloadPanel, the
        // field whose rule above sets Off.
        R("CWaitScene.dialogTitle", new Rule { Under = "downloadPanel" });
        R("CWaitScene.downloadPos", new Rule { Under = "downloadPanel", Pos = new Vector3(-120, -100, 0) });
        R("CWaitScene.downloadBtn", new Rule { Under = "downloadPanel", Pos = new Vector3(120, -100, 0) });
        R("CWaitScene.cancelBtn", new Rule { Under = "downloadPanel", Pos = new Vector3(-120, -100, 0) });

        Add("SplashScene", typeof(CSplashScene));
        R("CSplashScene.cameraGroup", new Rule { Pos = new Vector3(0, 60, 0) });   // the intro drops it to the ground
        R("CSplashScene.vrCamera", new Rule { Under = "cameraGroup" });
        R("CSplashScene.m_Title", new Rule { Under = "m_2DObjects" });
        R("CSplashScene.m_2DObjects", new Rule { Kids = new[] { ("start", typeof(UISprite)) } });

        // Add's result takes chained Loose calls, one for VRDataLoad and one for ARDataLoad.
        Add("StartScene", typeof(CStartScene)).Loose("VRDataLoad", typeof(CVRDataLoad)).Loose("ARDataLoad", typeof(CARDataLoad));
        R("CStartScene.tip", new Rule { Prefab = true, Name = "Tip", Add = T(typeof(Tip)) });
        R("CStartScene.m_MuseumLabel", new Rule { Pos = new Vector3(0, 200, 0) });
        R("CStartScene.m_VerticalView", new Rule { Pos = new Vector3(0, -250, 0) });
        R("CStartScene.menuPanel", new Rule { Off = true });
        // These entries go through the With indexer, keyed by component type, not by a
        // Controller.field string as in the calls above.
        With[typeof(Tip)] = T(typeof(UIPanel));
        With[typeof(CMuseum)] = T(typeof(UITexture));
    }
}
