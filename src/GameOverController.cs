/*
 * Shows the final score, gears, kills and total on a game-over panel. FillOutTexts only stores the
 * numbers. The labels are written 0.1 seconds after each enable, so values stored just before or
 * just after activation both appear.
 */
using UnityEngine;
using TMPro;

public class GameOverController : MonoBehaviour
{
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI gearsText;
    public TextMeshProUGUI killedText;
    public TextMeshProUGUI totalText;

    [HideInInspector]
    public long savedScore;
    [HideInInspector]
    public long savedGears;
    [HideInInspector]
    public int savedKills;
    [HideInInspector]
    public long savedTotal;

    void OnEnable()
    {
        Invoke("ShowStuff", 0.1f);
    }

    public void FillOutTexts(long score, long gears, int killed, long total)
    {
        savedScore = score;
        savedGears = gears;
        savedKills = killed;
        savedTotal = total;
    }

    void ShowStuff()
    {
        // "N0" gives group separators and no decimals; 1234567 shows as 1,234,567 under an English
        // culture.
        scoreText.text = savedScore.ToString("N0");
        gearsText.text = savedGears.ToString("N0");
        killedText.text = savedKills.ToString("N0");
        totalText.text = savedTotal.ToString("N0");
    } 
}
