// Stands in for the VR scenes' files (VRMenu, InfoScene, VRScene, VR3DMenu, VR3DScene, 3DScene,
// EventScene, ImageShowScene): which controller, and the fields that need more than a plain new object.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Like StartScenes, it is a private partial method that runs only where other parts of Scenes
    /// call it.
    /// </summary>
    static partial void VRScenes()
    {
        // The chained assignment stores the one value T returns under both CVRItem and
        // ModelImageItem; T runs once, not once per key.
        With[typeof(CVRItem)] = With[typeof(ModelImageItem)] = T(typeof(BoxCollider));
        With[typeof(CVRInfoItem)] = T(typeof(UITexture));

        Add("VRMenu", typeof(CVRMenu));
        R("CVRMenu.grid", new Rule { Under = "m_ScrollView" });
        R("CVRMenu.m_RestorePurchase", new Rule { Add = T(typeof(UISprite)) });

        Add("InfoScene", typeof(CVRInfoScene), typeof(AudioSource)).Then = root =>
        {
            // GetComponent gives null if root lacks CVRInfoScene, and the next line would then
            // throw a NullReferenceException.
            var info = root.GetComponent<CVRInfoScene>();
            info.tween.onFinished = info.OnMoveOver;   // the description tween's end flips the arrow
        };
        R("CVRInfoScene.tween", new Rule { Name = "descriptionPanel" });   // the tween moves the description panel
        R("CVRInfoScene.descriptionPanel", new Rule { On = "descriptionPanel" });
        R("CVRInfoScene.description", new Rule { Under = "descriptionPanel" });
        R("CVRInfoScene.descriptionBg", new Rule { Under = "descriptionPanel" });
        R("CVRInfoScene.showHideBtn", new Rule { Under = "descriptionPanel", Then = go => go.transform.localScale = new Vector3(1, -1, 1) });   // points down while the description shows
        R("CVRInfoScene.fingerBtn", new Rule { Add = T(typeof(UISprite)) });
        R("CVRInfoScene.videoPanel", new Rule { Off = true });
        R("CVRInfoScene.imageBtn", new Rule { Off = true });   // shown once the gallery's list says so
        // Each pass builds a new Rule, so confirmPanel and videoProgress get equal but separate
        // rules under videoPanel.
        foreach (var f in new[] { "confirmPanel", "videoProgress" }) R("CVRInfoScene." + f, new Rule { Under = "videoPanel" });
        R("CVRInfoScene.downloadPanel", new Rule { Under = "videoPanel", Off = true });
        R("CVRInfoScene.videoCtrl", new Rule { Off = true });
        R("CVRInfoScene.m_Www", new Rule { Skip = true });

        // Gaze targets of the headset mode (the arrows follow the camera's yaw): Next 35 degrees
        // down (gyro 0 0.3007 -0.9537 0), Before 55 degrees down (gyro 0 0.4617 -0.887 0).
        Add("VRScene", typeof(CVRScene), typeof(AudioSource), typeof(AudioSource));
        R("CVRScene.cameraRight", new Rule { Under = "cameraGroup" });
        // The key on the next line starts with TouchObject, the component given here, rather than
        // with a scene controller.
        R("CVRScene.cameraLeft", new Rule { Under = "cameraGroup", Add = T(typeof(TouchObject)) });
        R("TouchObject.camera", new Rule { On = "" });
        R("CVRScene.m_LeftCircle", new Rule { Add = Radial });
        R("CVRScene.m_RightCircle", new Rule { Add = Radial });
        R("CVRScene.m_NextSymbol", new Rule
        {
            Then = go =>
            {
                foreach (var (name, pitch) in new[] { ("Next", 35f), ("Before", 55f) })
                {
                    var g = new GameObject(name, typeof(SpriteRenderer), typeof(BoxCollider));
                    // With worldPositionStays false the new child keeps its local values, so the
                    // position and collider size set next are measured in the space of
                    // m_NextSymbol's object.
                    g.transform.SetParent(go.transform, false);
                    // Euler(pitch, 0, 0) turns the forward vector down by pitch: for 35 this gives
                    // (0, -14 sin 35, 14 cos 35), about (0, -8.03, 11.47), and for 55 about (0,
                    // -11.47, 8.03); both targets lie 14 units from the parent's origin.
                    g.transform.localPosition = Quaternion.Euler(pitch, 0, 0) * new Vector3(0, 0, 14);
                    // The 3 by 3 by 3 box is in the child's local units, so the parent's scale
                    // also sizes it.
                    g.GetComponent<BoxCollider>().size = new Vector3(3, 3, 3);
                }
            }
        });
        R("CVRImage.m_WaitingBar", new Rule { Add = Radial });

        Add("VR3DMenu", typeof(CVR3DMenu));
        // CVR3DItem has no Add call of its own; its key names the item type, as CVRImage's does
        // above.
        R("CVR3DItem.m_WaitingBar", new Rule { Add = Radial });

        Add("VR3DScene", typeof(CVR3DScene), typeof(AudioSource));
        // The UIScrollView here carries RequireComponent(typeof(UIPanel)), so Unity adds a UIPanel
        // with it; its Drag and SetDragAmount measure the enabled UIWidgets below it, so any
        // widgets among the fields placed under it on the next line set how far it can scroll.
        R("CVR3DScene.m_TextPanel", new Rule { Add = T(typeof(UIScrollView)) });
        foreach (var f in new[] { "m_Table", "m_Intro", "m_Title" }) R("CVR3DScene." + f, new Rule { Under = "m_TextPanel" });
        R("CVR3DScene.m_TirangleDown", new Rule { Under = "m_Tween" });
        R("CVR3DScene.m_Tween", new Rule { Kids = new[] { ("arrow", typeof(UISprite)) } });

        Add("3DScene", typeof(CVR3DLook));
        R("CVR3DLook.m_3DItem", new Rule { Add = T(typeof(C3DObject), typeof(BoxCollider)), Pos = new Vector3(0, 0, 5) });
        R("CVR3DLook.m_Camera", new Rule { Add = T(typeof(UIViewport)) });
        R("CVR3DLook.m_Obj", new Rule { Skip = true });
        foreach (var f in new[] { "m_Circle", "m_ProgressLabel" }) R("CVR3DLook." + f, new Rule { Under = "m_WaitingBar" });

        Add("EventScene", typeof(CEventScene));
        R("CEventDataItem.m_Texture", new Rule { Kids = new[] { ("description", typeof(UILabel)) } });
        R("CEventDataItem.m_Circle", new Rule { Under = "m_WaitingBar" });

        Add("ImageShowScene", typeof(ImageShowScene));
        R("ImageShowScene.scrollView", new Rule { Add = T(typeof(UIScrollView)) });
        R("ImageShowScene.curImage", new Rule { Under = "scrollView" });
        R("ImageShowScene.waitingBar", new Rule { Kids = Spinner });
        R("ImageShowItem.m_WaitingBar", new Rule { Add = Radial });
    }
}
