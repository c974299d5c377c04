/*
 * A popup showing an error message; closing it destroys its object.
 */
using UnityEngine;
using TMPro;

public class ErrorPopup : MonoBehaviour
{
    public TextMeshProUGUI errorText;

    public void SetErrorText(string text)
    {
        errorText.text = text;
    }

    public void ClosePopup()
    {
        Object.Destroy(gameObject);
    }
}
