/*
 * Shows one tutorial page: an info text and an image loaded from local resources. It also raises a
 * shared static PointerDown event when pressed. ClearImage restores the placeholder sprite.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialCellView : TutorialBaseCellView
{
    /// <summary>
    /// Static and set from the runtime type name on each SetData call, so it stays null until some
    /// cell has received data.
    /// </summary>
    private static string _logClass;

    public Sprite defaultSprite;
    public Image tutorialImage;
    public Text infoText;

    private TutorialData.TutorialCellData _rowData;

    public static event UnityAction PointerDown;

    public override void SetData(TutorialData data)
    {
        _logClass = this.GetType().Name;
        base.SetData(data);
        _rowData = data as TutorialData.TutorialCellData;
        infoText.text = _rowData._infoText;
		ImageLoader.Instance.StartLoadLocalResourceImageIntoImageView(tutorialImage, _rowData._imageUrl);
    }

    public void OnPointerDown()
    {
        // Logs under the class name saved by SetData.
        Logger.Instance.Log(_logClass, "TutorialCellView# OnPointerDown");
        if (PointerDown != null)
        {
            PointerDown();
        }
    }
    
    public void ClearImage()
    {
        tutorialImage.sprite = defaultSprite;
    }

}
