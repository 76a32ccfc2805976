/*
 * Shows the last and best scores from PlayerPrefs, stores lastScore as highScore when it is
 * higher, and applies the saved audio choice to the global volume. On a new record, the record
 * label pulses through its red channel only, rising and falling by 0.02 per frame up to maxGlow.
 * Otherwise the label is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultController : MonoBehaviour
{
    public GameObject lastScoreText;
    public GameObject highScoreText;
    public GameObject newRecordText;

    Color initColor;
    float currentGlow;
    public float maxGlow;
    private bool isLighting=true;

    // Start is called before the first frame update
    void Start()
    {
        // This is read before the label may be hidden, so it always holds the starting color.
        initColor = newRecordText.GetComponent<Text>().color;      //get init color to lighting up color

        int lastScore = PlayerPrefs.GetInt("lastScore");
        int highScore = PlayerPrefs.GetInt("highScore");
        //check last game high score
        if(lastScore > highScore){
            highScore = lastScore;
            PlayerPrefs.SetInt("highScore", lastScore);
        }else{
            // A tie is not a record, so the label hides.
            newRecordText.SetActive(false);
        }

        // Both texts are read back from PlayerPrefs, so the highScore shown includes the update
        // made above.
        lastScoreText.GetComponent<Text>().text = PlayerPrefs.GetInt("lastScore").ToString();
        highScoreText.GetComponent<Text>().text = PlayerPrefs.GetInt("highScore").ToString();

        // A missing key reads as 0, so it mutes as well.
        if(PlayerPrefs.GetInt("enableAudio") == 0){
            AudioListener.volume = 0;
        }
        else{
            AudioListener.volume = 1;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(isLighting){     //fade to white
            if(currentGlow < maxGlow){
                currentGlow+=0.02f;
                // Green and blue stay at their starting values, and the three-argument Color
                // forces alpha to 1.
                newRecordText.GetComponent<Text>().color = new Color(initColor.r+currentGlow, initColor.g, initColor.b);
            }
            else{
                isLighting = false;
            }
        }
        else{   //fade to init color
            if(currentGlow > 0){
                currentGlow-=0.02f;
                newRecordText.GetComponent<Text>().color = new Color(initColor.r+currentGlow, initColor.g, initColor.b);
            }
            else{
                isLighting = true;
            }
        }
    }
}
