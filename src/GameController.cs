using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    public GameObject player;

    int score = 0;
    bool gameEnded = false;

    // Start is called before the first frame update
    void Start()
    {
        // The player ignores input until the game starts here.
        player.GetComponent<PlayerController>().setAcceptInput(true);
    }

    // Update is called once per frame
    void Update()
    {
        // Runs once: the score is kept for the Result scene, then the screen fades out.
        if(!gameEnded && player.GetComponent<PlayerController>().isGameOver()){
            gameEnded = true;
            PlayerPrefs.SetInt("lastScore", score);
            StartCoroutine(fadeScreen());
        }
    }

    public void addScore(int points){
        score += points;
    }

    IEnumerator fadeScreen ()
    {
        float fadeTime = GetComponent<SceneFader>().BeginFade(1);
        yield return new WaitForSeconds (fadeTime);
        SceneManager.LoadScene("Result");
    }
}
