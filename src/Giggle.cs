/*
 * Moves the object up by maxMovePos and back forever, with two-second eased legs.
 */
using UnityEngine;

public class Giggle : MonoBehaviour
{

    public float maxMovePos;

    void Awake()
    {
        iTween.MoveBy(gameObject, iTween.Hash("y", maxMovePos, "time", 2, "loopType", "pingPong",  "easeType", iTween.EaseType.easeInOutSine));
    }
}
