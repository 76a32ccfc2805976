using UnityEngine;

public class SelfDelete : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        //destroy objects that out of camera on left or bottom side
        if(gameObject.transform.position.x < -20 || gameObject.transform.position.y < -20){
            Destroy(gameObject);
        }
    }
}
