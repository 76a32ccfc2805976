/*
 * Keeps the menu's audio and control toggles in step with saved preferences and fades out before
 * loading MainGame. On the Menu scene, Start either writes first-run defaults or copies the stored
 * values into the toggles, and it also resets highScore to 0 on every visit. gotoGame writes the
 * toggles back and saves them, then fadeScreen waits out the fade before changing scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    public GameObject toggleAudioObject;
    public GameObject toggleControlObject;

    void Start()
    {
        
        if(SceneManager.GetActiveScene().name == "Menu"){
            // A missing enableAudio key marks a first run, so both keys get defaults: audio on,
            // normal controls.
            if(!PlayerPrefs.HasKey("enableAudio")){
                PlayerPrefs.SetInt("enableAudio", 1);
                PlayerPrefs.SetInt("reverseControl", 0);

                toggleAudioObject.GetComponent<Toggle>().isOn = true;
                toggleControlObject.GetComponent<Toggle>().isOn = false;
                PlayerPrefs.Save();
            }
            else{
                // Any stored value other than 0 counts as on.
                if(PlayerPrefs.GetInt("enableAudio") == 0){
                    toggleAudioObject.GetComponent<Toggle>().isOn = false;
                }else{
                    toggleAudioObject.GetComponent<Toggle>().isOn = true;
                }

                if(PlayerPrefs.GetInt("reverseControl") == 0){
                    toggleControlObject.GetComponent<Toggle>().isOn = false;
                }else{
                    toggleControlObject.GetComponent<Toggle>().isOn = true;
                }
            }

            //set highscore to zero
            PlayerPrefs.SetInt("highScore", 0);
        }
    }

    /// <summary>
    /// Only the live volume changes here; the choice is stored when gotoGame runs.
    /// </summary>
    public void toggleAudio(){
        if(toggleAudioObject.GetComponent<Toggle>().isOn){
            AudioListener.volume = 1;
        }
        else{
            AudioListener.volume = 0;
        }
    }

    public void gotoGame(){
        // Outside the Menu scene the toggles are neither read nor saved, but the fade and load
        // still happen.
        if(SceneManager.GetActiveScene().name == "Menu"){

            if(toggleAudioObject.GetComponent<Toggle>().isOn){
                PlayerPrefs.SetInt("enableAudio", 1);
            }
            else{
                PlayerPrefs.SetInt("enableAudio", 0);
            }

            if(toggleControlObject.GetComponent<Toggle>().isOn){
                PlayerPrefs.SetInt("reverseControl", 1);
            }
            else{
                PlayerPrefs.SetInt("reverseControl", 0);
            }

            PlayerPrefs.Save();
        }

        StartCoroutine(fadeScreen());
    }
    

    IEnumerator fadeScreen ()
    {
        // The value BeginFade(1) returns is how long to wait before MainGame loads.
        float fadeTime = GetComponent<SceneFader>().BeginFade(1);
        yield return new WaitForSeconds (fadeTime);
        SceneManager.LoadScene("MainGame");
    }
}
