/*
 * Turns the Escape key, which Unity reports for the Android back button, into a click on this
 * object's Button while the flag is set; enabling or disabling the object sets or clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidBackButtonScript : MonoBehaviour
{
    public bool IsReadyToExit;

    private void OnEnable()
    {
        IsReadyToExit = true;
    }

    private void OnDisable()
    {
        IsReadyToExit = false;
    }

    public void Deactivate()
    {
        IsReadyToExit = false;
    }

    public void Activate()
    {
        IsReadyToExit = true;
    }


    private void Update()
    {
        if (IsReadyToExit && Input.GetKeyDown(KeyCode.Escape)) {
            Button b = GetComponent<Button>();

            // Does nothing when no Button is attached.
            if (b) {
                b.onClick.Invoke();
            }
        } 
    }
}
