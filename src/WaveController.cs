/*
 * Moves this object in an endless wave: each cycle sinks it by a random fraction of moveHeight
 * while drifting sideways, then moves it back, switching the BuoyancyEffector2D flow angle between
 * two ranges.
 */
using UnityEngine;
using System.Collections;

public class WaveController : MonoBehaviour
{
	public float moveHeight;
	public float waveTime;
	public float variation;
    private float newHeight;
    private float shiftX;
	private BuoyancyEffector2D buoyancy;
	private float randomFlow;

	// Use this for initialization
	void Start () 
	{
		buoyancy = this.gameObject.GetComponent<BuoyancyEffector2D>();
		StartCoroutine(RandomNewHeight());
	}

	IEnumerator RandomNewHeight()
	{
        // The fraction lies between 1/variation and 1; with variation 4 and moveHeight 2, the drop
        // is 0.5 to 2.
        newHeight = moveHeight * (Random.Range(1f, variation) / variation);
        shiftX = (moveHeight/2) * (Random.Range(1f, variation) / variation);
		// The integer overload excludes the maximum, so this gives 55 to 84.
		randomFlow = Random.Range (55, 85);
		buoyancy.flowAngle = randomFlow;
        iTween.MoveBy(this.gameObject, iTween.Hash("x", shiftX,"y", -newHeight, "time", waveTime / 2, "easeType", iTween.EaseType.easeInOutSine));
		yield return new WaitForSeconds (waveTime / 2);
		randomFlow = Random.Range (125, 155);
		buoyancy.flowAngle = randomFlow;
        iTween.MoveBy(this.gameObject, iTween.Hash("x", -shiftX,"y", newHeight, "time", waveTime / 2, "easeType", iTween.EaseType.easeInOutSine));
        yield return new WaitForSeconds(waveTime/2);
        // This starts a fresh cycle, and the current coroutine then ends.
        StartCoroutine(RandomNewHeight());
	}
}
