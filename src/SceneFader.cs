using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades a full-screen overlay Image to black or back.
/// </summary>
public class SceneFader : MonoBehaviour
{
    public GameObject fadeOverlay;
    public float fadeTime;

    int fadeDirection = -1;     //1 fades to black, -1 back

    // Update is called once per frame
    void Update()
    {
        Color color = fadeOverlay.GetComponent<Image>().color;
        color.a = Mathf.Clamp01(color.a + fadeDirection * Time.deltaTime / fadeTime);
        fadeOverlay.GetComponent<Image>().color = color;
    }

    /// <summary>
    /// Starts a fade and returns how many seconds it takes.
    /// </summary>
    public float BeginFade(int direction){
        fadeDirection = direction;
        return fadeTime;
    }
}
