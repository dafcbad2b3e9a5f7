/*
 * Lists the models from JsonDataRead in two columns and opens ModelShowScene for the one chosen.
 * Start loads the model data and calls Init once the data is ready. Init creates one item per
 * model and lays them out, and each item can call Reposition again through its callback.
 */
using UnityEngine;

public class ModelShowMenu : MonoBehaviour
{
    public ModelImageItem modelImagePrefab;
    public Transform grid;

    private ModelImageItem[] modelItems;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(JsonDataRead.Instance.LoadModelData(Init));
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void Init()
    {
        var items = JsonDataRead.Instance.modelData.Length;

        modelItems = new ModelImageItem[items];
        for (int i = 0; i < items; i++)
        {
            modelItems[i] = Instantiate(modelImagePrefab);

            modelItems[i].Init(i, SelectModelImage, Reposition);

            //从左到右从上到下布局
            modelItems[i].transform.SetParent(grid.transform);
            modelItems[i].transform.localScale = new Vector3(1f, 1f, 1f);
        }

        Reposition();
    }

    public void Reposition()
    {
        int offsetX = 0;
        int offsetY = 0;
        int lineDel = 0;

        int deltaVertical = 80;


        for (int i = 0; i < modelItems.Length; i++)
        {
            // Odd indices (the second, fourth, and so on) go in the right column at x = 300; even
            // indices go in the left column at x = 0.
            if ((i + 1) % 2 == 0)
            {
                offsetX = 300;

                modelItems[i].transform.localPosition = new Vector3(offsetX, lineDel, 0f);
                // Each column keeps its own running y, which drops by that item's image height
                // plus 80. With 200-high images, items 0 and 1 sit at y = 0 and items 2 and 3 at y
                // = -280.
                lineDel -= (modelItems[i].m_Image.height + deltaVertical);
            }
            else
            {
                offsetX = 0;

                modelItems[i].transform.localPosition = new Vector3(offsetX, offsetY, 0f);
                offsetY -= (modelItems[i].m_Image.height + deltaVertical);
            }
        }
    }

    public void SelectModelImage(int selectIndex)
    {
        // Stored on the shared JsonDataRead instance so ModelShowScene can read it in Awake.
        JsonDataRead.Instance.selectModelIndex = selectIndex;

        CSceneManager.Instance.LoadScene("ModelShowMenu", "ModelShowScene");
    }

    public void ClickBack()
    {
        CSceneManager.Instance.LoadScene("ModelShowMenu", "StartScene");
    }

}
