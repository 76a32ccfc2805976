using UnityEngine;

/// <summary>
/// Drifts left at a random per-object speed; movement is per frame, so the speed on screen depends
/// on frame rate.
/// </summary>
public class CloudProperty : MonoBehaviour
{
    float moveSpeed;
    
    // Start is called before the first frame update
    void Start()
    {
        // Gives 0.001 to 0.01 units per frame, e.g. 5 / 1000 = 0.005.
        moveSpeed = Random.Range(1f, 10f)/1000;
    }

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.position = new Vector2(gameObject.transform.position.x-moveSpeed, gameObject.transform.position.y);
    }
}
