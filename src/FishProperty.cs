using UnityEngine;

public class FishProperty : MonoBehaviour
{
    float moveSpeed;
    
    // Start is called before the first frame update
    void Start()
    {
        // Gives 0.03 to 0.1 units per frame, faster than clouds.
        moveSpeed = Random.Range(3f, 10f)/100;
        // Parents to the wave sprite so the fish moves with the wave. Find returns null if that
        // path is missing, and this line then throws.
        gameObject.transform.parent = GameObject.Find("Wave/waveSprite").transform;
        // Sets the world y between -5.5 and -4.5. Because it uses world position, the new parent
        // does not shift it.
        gameObject.transform.position = new Vector2(gameObject.transform.position.x, Random.Range(-4.5f, -5.5f));
    }

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.position = new Vector2(gameObject.transform.position.x-moveSpeed, gameObject.transform.position.y);
    }
}
