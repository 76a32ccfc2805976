/*
 * Makes a UI Text pulse. Each frame it raises an offset by 0.01 until maxGlow, adding it to every
 * channel of the starting color. It then lowers the offset back to zero and repeats.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorGlower : MonoBehaviour
{
    float currentGlow;
    public float maxGlow;
    bool isLighting;
    Color initColor;

    void Awake(){
        initColor = gameObject.GetComponent<Text>().color;
        isLighting = true;
    }
    // Update is called once per frame
    void Update()
    {
        if(isLighting){
            // Steps happen per frame, so the pulse speed follows the frame rate.
            if(currentGlow < maxGlow){
                currentGlow+=0.01f;
                // The three-argument Color sets alpha to 1, whatever the starting alpha was.
                gameObject.GetComponent<Text>().color = new Color(initColor.r+currentGlow, initColor.g+currentGlow, initColor.b+currentGlow);
            }
            else{
                isLighting = false;
            }
        }
        else{
            if(currentGlow > 0){
                currentGlow-=0.01f;
                gameObject.GetComponent<Text>().color = new Color(initColor.r+currentGlow, initColor.g+currentGlow, initColor.b+currentGlow);
            }
            else{
                isLighting = true;
            }
        }
        
    }
}
