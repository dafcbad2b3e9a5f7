// Stands in for the AR scenes' files (ARScene, ARModelShowScene, WebSiteScene, Vuforia-1-About):
// the AR camera, the cloud recognition and its image target, and the web page scene.
using UnityEngine;
using Vuforia;

public static partial class Scenes
{
    static partial void ARScenes()
    {
        // ARScene: UIManager on the root; the image target carries the trackable handler and the
        // downLoader that acts on a recognised target.
        All["ARScene"] = new Scene { Controller = typeof(UIManager), MainCamera = "ARCamera" }
            .Obj("ARCamera", typeof(Camera), typeof(VuforiaBehaviour), typeof(testAutoCameraFocus), typeof(PlayModel))
            .Obj("ARCamera/modelAnchor")
            .Obj("ARCamera/touch", typeof(TouchModelH))
            .Obj("CloudRecognition", typeof(CloudRecoBehaviour), typeof(CustomCloudRecoEventHandler))
            .Obj("ImageTarget", typeof(ImageTargetBehaviour), typeof(CustomTrackableHandler), scripts.GetType("downLoader"))   // internal class
            .Obj("ImageTarget/Plane", typeof(MeshRenderer));
        R("CustomTrackableHandler.mCloudRecognition", new Rule { On = "CloudRecognition" });
        R("CustomTrackableHandler.mPlane", new Rule { On = "ImageTarget/Plane" });
        R("downLoader.m_Plane", new Rule { On = "ImageTarget/Plane" });
        R("downLoader.modelAnchor", new Rule { On = "ARCamera/modelAnchor" });
        R("downLoader.modelObj", new Rule { Skip = true });
        R("downLoader.webSiteOrg", new Rule { Name = "NetworkManager" });
        R("downLoader.mLoadingPercent", new Rule { Add = T(typeof(UILabel)) });
        R("TouchModelH.model", new Rule { Skip = true });

        Add("ARModelShowScene", typeof(ARModelShowScene));
        R("ARModelShowScene.waitingBar", new Rule { Kids = Spinner });
        R("ARModelShowScene.modelCamera", new Rule { Add = T(typeof(Camera), typeof(TouchModel)) });

        Add("WebSiteScene", typeof(WebSiteOpen), typeof(ExitScene));
        R("WebSiteOpen.webViewObject", new Rule { Skip = true });
        foreach (var f in new[] { "m_Circle", "m_ProgressLabel" }) R("ExitScene." + f, new Rule { Under = "m_WaitingBar" });

        All["Vuforia-1-About"] = new Scene();
    }
}
