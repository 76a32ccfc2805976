/*
 * Spawns one weighted-random prefab from spawnList at this position, waits between spawnTime and
 * spawnTime plus randomDelay seconds, then starts itself again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectSpawner : MonoBehaviour
{
    public GameObject[] spawnList;
    public float[] probabilityList;
    public float spawnTime;
    public float randomDelay;
    
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(SpawnItem());
    }

    IEnumerator SpawnItem()
    {
        float randomVal = Random.Range(0f, 1f);
        float counter = 0;
        int indexOffset = 0;

        // Running sums of the weights pick the entry. For example, with weights 0.5, 0.3, 0.2 and
        // a roll of 0.6, the sum first reaches 0.8 at index 1. If no sum reaches the roll, index 0
        // is used. probabilityList must be at least as long as spawnList.
        for (int i = 0; i < spawnList.Length; i++){
            counter += probabilityList[i];
            if(counter >= randomVal){
                indexOffset = i;
                break;
            }
        }

        Instantiate(spawnList[indexOffset], gameObject.transform.position, Quaternion.identity);

        yield return new WaitForSeconds(Random.Range(spawnTime, spawnTime+randomDelay));
        StartCoroutine(SpawnItem());
    }
    
}
