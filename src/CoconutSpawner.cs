/*
 * Creates a CoconutItem copy at this object's position when asked and destroys that copy
 * selfDestroyTime seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoconutSpawner : MonoBehaviour
{
    public GameObject CoconutItem;
    public float selfDestroyTime;
    
    public void spawnCoconut() 
    {
        GameObject coconutObject = Instantiate(CoconutItem, gameObject.transform.position, Quaternion.identity);
        // The wait runs on this spawner, so deactivating or destroying its object cancels the
        // pending destroy.
        StartCoroutine(selfDestroy(coconutObject));
    }

    IEnumerator selfDestroy(GameObject target)
    {
        yield return new WaitForSeconds(selfDestroyTime);
        Destroy(target);
    }
}
