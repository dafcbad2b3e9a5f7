/*
 * Builds a two-column scrolling grid of 3D items for the current VR entry and snaps the list back
 * when it is pulled past its top.
 */
using UnityEngine;
using System.Collections;

public class CVR3DMenu : MonoBehaviour
{
	public CVR3DItem itemPrefab;
	public UIScrollView m_ScrollView;
	/// <summary>
	/// Read when the component is constructed, so curVRID must already be set.
	/// </summary>
	int ITEM_COUNT = MonoSingleton<JsonDataRead>.Instance.vrData[MonoSingleton<JsonDataRead>.Instance.curVRID].vr3DItems.Length;

	void Awake()
	{
	}

    IEnumerator Start()
	{
		Screen.orientation = ScreenOrientation.Portrait;
		yield return new WaitForEndOfFrame();

        InitItems();
    }

	void Update()
	{
		if (!m_ScrollView.isDragging) {
			if (m_ScrollView.transform.localPosition.y < 0) {
				m_ScrollView.ResetPosition();
			}
		}
    }

	void InitItems()
	{
		for (int i = 0; i < ITEM_COUNT; i++) {
			CVR3DItem item = Instantiate(itemPrefab);
			item.transform.SetParent(m_ScrollView.transform);
			// Even indexes go to x -155 and odd ones to 155. The row is i/2 in integer division,
			// rows are 280 apart and the first row starts 130 below the panel's top edge; for
			// example, i=3 is at x 155, in row 1.
			float xPos = -155 * Mathf.Pow(-1, i);
			UIPanel panel = m_ScrollView.GetComponent<UIPanel>();
			float yPos = panel.height / 2 + panel.finalClipRegion.y - 130 - i / 2 * 280;
			item.transform.localPosition = new Vector2(xPos, yPos);
            item.transform.localScale = Vector2.one;
			item.m_nID = i;
			StartCoroutine(item.SetTexture());
		}
	}

	public void GoPrevScene()
	{
		MonoSingleton<CSceneManager>.Instance.GoPrevScene();
	}
}
