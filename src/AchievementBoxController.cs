/*
 * Fills one achievement tile from caller-supplied values: it sets the picture, and for an
 * unfinished achievement it writes a "progress / amount" label and a clamped fill bar, while a
 * finished one hides the bar, outline and label.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AchievementBoxController : MonoBehaviour
{
    public Image achievementImage;
    public Image progressFill;
    public Image progressOutline;

    public TextMeshProUGUI amountTextBox;


    #region Setting Achievement Attributes
    public void SetupAchievementBox(Sprite backing, long progress, long amount, double completePerc, bool isComplete = false)
    {
        achievementImage.sprite = backing;
        if(isComplete)
        {
            progressFill.gameObject.SetActive(false);
            progressOutline.gameObject.SetActive(false);
            amountTextBox.gameObject.SetActive(false);
            return;
        }
        amountTextBox.text = progress + " / " + amount;
        // Fractions above 1.0 are drawn as a full bar; for example, 150 of 100 gives 1.5, which is
        // shown as 1.
        if(completePerc>1.0)
        {
            progressFill.fillAmount = 1;
        }
        else
        {
            progressFill.fillAmount = (float)completePerc;
        }
            
        
    }
    #endregion
}
