/*
 * Submits the text typed into the feedback field through JsonDataRead and then shows a dialog, or
 * shows a warning in the same dialog when the field is empty.
 */
using UnityEngine;

public class FeedbackScene : MonoBehaviour {

    public UIInput feedback;
    public GameObject dialog;
    public UILabel dialogLabel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClickOk()
    {
        //feedback
        if (feedback.value != null && feedback.value != string.Empty)
        {
            // ShowDialog is passed as the callback for SendFeedback to call.
            StartCoroutine(JsonDataRead.Instance.SendFeedback(feedback.value, ShowDialog));
        }
        else
        {
            ShowDialog();
            // This is set after ShowDialog because ShowDialog writes the thank-you text, which
            // would otherwise replace the warning.
            dialogLabel.text = "不能提交空内容！";
        }
    }

    public void ShowDialog()
    {
        dialogLabel.text = "感谢您的反馈！";
        dialog.SetActive(true);
    }

    public void OnClickBack()
    {
        CSceneManager.Instance.GoPrevScene();
    }

    public void OnClickCloseDialog()
    {
        dialog.SetActive(false);
    }
}
