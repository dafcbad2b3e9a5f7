// Stands in for the AR scenes' files (ARScene, ARModelShowScene, WebSiteScene; Vuforia-1-About is the
// builder's empty scene): the AR camera, the cloud recognition and its image target, and the web page scene.
using UnityEngine;
using Vuforia;

public static partial class Scenes
{
    static partial void ARScenes()
    {
        // ARScene: UIManager on the root; the image target carries the trackable handler and the
        // downLoader that acts on a recognised target. The target and the model anchor sit 3 units
        // in front of the AR camera, where the camera sees them.
        All["ARScene"] = new Scene
        {
            Controller = typeof(UIManager), MainCamera = "ARCamera",
            Then = r => r.transform.Find("ImageTarget").localPosition = r.transform.Find("ARCamera/modelAnchor").localPosition = new Vector3(0, 0, 3)
        }
            .Obj("ARCamera", typeof(Camera), typeof(VuforiaBehaviour), typeof(testAutoCameraFocus), typeof(PlayModel))
            .Obj("ARCamera/modelAnchor")
            .Obj("ARCamera/modelCamera", typeof(Camera), typeof(TouchModelH))
            .Obj("CloudRecognition", typeof(CloudRecoBehaviour), typeof(CustomCloudRecoEventHandler))
            .Obj("ImageTarget", typeof(ImageTargetBehaviour), typeof(CustomTrackableHandler), scripts.GetType("downLoader"))   // internal class
            .Obj("ImageTarget/Plane", typeof(MeshRenderer))
            .Obj("UI_Root");
        R("downLoader.UI_Root", new Rule { On = "UI_Root" });
        foreach (var f in new[] { "m_btnUrl", "m_btnEscapeWeb", "closeRecoBtn", "mWWWProgress" }) R("downLoader." + f, new Rule { Under = "UI_Root" });
        R("CustomTrackableHandler.mCloudRecognition", new Rule { On = "CloudRecognition" });
        R("CustomTrackableHandler.mPlane", new Rule { On = "ImageTarget/Plane" });
        R("downLoader.m_Plane", new Rule { On = "ImageTarget/Plane" });
        R("downLoader.modelAnchor", new Rule { On = "ARCamera/modelAnchor" });
        R("downLoader.modelObj", new Rule { Skip = true });
        R("downLoader.webSiteOrg", new Rule { Name = "NetworkManager" });
        R("downLoader.mLoadingPercent", new Rule { Under = "UI_Root", Add = T(typeof(UILabel)) });
        R("TouchModelH.model", new Rule { Skip = true });

        Add("ARModelShowScene", typeof(ARModelShowScene));
        R("ARModelShowScene.waitingBar", new Rule { Kids = Spinner });
        R("ARModelShowScene.modelCamera", new Rule { Add = T(typeof(Camera), typeof(TouchModel)) });

        Add("WebSiteScene", typeof(WebSiteOpen), typeof(ExitScene));
        R("WebSiteOpen.webViewObject", new Rule { Skip = true });
        foreach (var f in new[] { "m_Circle", "m_ProgressLabel" }) R("ExitScene." + f, new Rule { Under = "m_WaitingBar" });
    }
}
