/*
 * On Start, caches this object's Button and adds OnButtonClick as its click listener;
 * SetupPowerupButton records which PowerupObject the button holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupSelectButton : MonoBehaviour
{
    private Button button;
    public PowerupObject powerupObject;

    // Start is called before the first frame update
    void Start()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnButtonClick);
    }

    public void SetupPowerupButton(PowerupObject pObj)
    {
        powerupObject = pObj;
    }

    void OnButtonClick()
    {

    }
}
