// Stands in for the other scenes' files (ModelShowMenu, ModelShowScene, AIScene, AIAnswerScene,
// FeedbackScene, QRScene, POIScene, RouteScene, DataDownLoadScene, ARMenu, ARLibrary, ARBuyScene).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// One list object, assigned as the items of both the POI and the download scenes' popup lists.
    /// </summary>
    static readonly List<string> Languages = new List<string> { "中文", "English", "日本語", "བོད་ཡིག", "ئۇيغۇر تىلى", "青少年版" };

    /// <summary>
    /// Each rule key is "Type.field"; the builder looks a key up along the component's base types
    /// and fills fields with no rule the generic way.
    /// </summary>
    static partial void MoreScenes()
    {
        Add("ModelShowMenu", typeof(ModelShowMenu));
        // Each item's waiting bar gets a radial progress bar, which brings a UITexture with it.
        R("ModelImageItem.m_WaitingBar", new Rule { Add = Radial });

        Add("ModelShowScene", typeof(ModelShowScene));
        R("ModelShowScene.waitingBar", new Rule { Kids = Spinner });
        // The model camera gets a Camera and TouchModel, and TouchModel brings a TouchController.
        R("ModelShowScene.modelCamera", new Rule { Add = T(typeof(Camera), typeof(TouchModel)) });
        R("TouchModel.model", new Rule { Skip = true });

        Add("AIScene", typeof(AIScene));
        // The name contains "Prefab", so the question is built as a template outside the scene,
        // named "question", with AIQuestion and a BoxCollider.
        R("AIScene.AIQuestionPrefab", new Rule { Name = "question", Add = T(typeof(AIQuestion), typeof(BoxCollider)) });
        // Under fills the scrollView field first and puts the grid on its object, laid out as one
        // column 100 high per cell.
        R("AIScene.grid", new Rule { Under = "scrollView", Then = go => { var g = go.GetComponent<UIGrid>(); g.arrangement = UIGrid.Arrangement.Vertical; g.cellHeight = 100; } });
        // The question text label goes on the AIQuestion's own object, the template itself.
        R("AIQuestion.questionText", new Rule { On = "" });
        Add("AIAnswerScene", typeof(AIAnswerScene));

        Add("FeedbackScene", typeof(FeedbackScene));
        // The dialog is built inactive; its label sits under it.
        R("FeedbackScene.dialog", new Rule { Off = true });
        R("FeedbackScene.dialogLabel", new Rule { Under = "dialog" });

        Add("QRScene", typeof(QRScene));

        Add("POIScene", typeof(CPOIScene));
        // Both are templates outside the scene, with a UILabel and a UITexture added.
        R("CPOIScene.poiText", new Rule { Prefab = true, Add = T(typeof(UILabel)) });
        R("CPOIScene.poiImg", new Rule { Prefab = true, Add = T(typeof(UITexture)) });
        R("CPOIScene.grid", new Rule { Under = "scrollView" });
        foreach (var f in new[] { "vrBtn", "soundBtn" }) R("CPOIScene." + f, new Rule { Under = "buttons", Add = T(typeof(UISprite)) });
        R("CPOIScene.languagePanel", new Rule { Off = true });
        // The popup list sits under the inactive language panel and gets the shared language list.
        R("CPOIScene.popupList", new Rule { Under = "languagePanel", Then = go => go.GetComponent<UIPopupList>().items = Languages });

        Add("RouteScene", typeof(RouteScene));
        R("RouteScene.curImage", new Rule { Then = go => go.GetComponent<UISprite>().spriteName = "hyl1" });

        Add("DataDownLoadScene", typeof(DataDownLoadScene));
        R("DataDownLoadScene.popList", new Rule { Under = "selectUI", Then = go => go.GetComponent<UIPopupList>().items = Languages });
        // Both panels start inactive; the progress label and bar sit under the downloading panel.
        foreach (var f in new[] { "downloadingUI", "complatePanel" }) R("DataDownLoadScene." + f, new Rule { Off = true });
        foreach (var f in new[] { "progressLabel", "progressBar" }) R("DataDownLoadScene." + f, new Rule { Under = "downloadingUI" });

        Add("ARMenu", typeof(CARMenu));
        Add("ARLibrary", typeof(CARLibrary));
        Add("ARBuyScene", typeof(CARBuyScene));
        // The item's texture gets a child "description" carrying a UILabel.
        R("CARBuyItem.m_Texture", new Rule { Kids = new[] { ("description", typeof(UILabel)) } });
        R("CARBuyItem.m_Circle", new Rule { Under = "m_WaitingBar" });
    }
}
