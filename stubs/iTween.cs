// Replacement for the iTween tweening library, which no registry here serves: only Hash, EaseType
// and MoveBy. MoveBy moves an object by (x, y) over "time" seconds along an ease-in-out sine
// curve, frame by frame; with "loopType" "pingPong" it goes back and forth forever. Tweens on one
// object add up.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInOutSine }

    Vector3 amount;
    float time, elapsed, eased;
    bool pingPong;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.amount = new Vector3(value(args, "x"), value(args, "y"), 0);
        tween.time = value(args, "time");
        tween.pingPong = "pingPong".Equals(args["loopType"]);
    }

    static float value(Hashtable args, string key)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float progress = elapsed / time;
        // pingPong: 0 to 1 in one period, back to 0 in the next.
        float along = pingPong ? 1 - Math.Abs(progress % 2 - 1) : Math.Min(progress, 1);
        float newEased = (1 - (float)Math.Cos(Math.PI * along)) / 2;
        transform.position = transform.position + amount * (newEased - eased);
        eased = newEased;
        if (!pingPong && progress >= 1)
            Destroy(this);
    }
}
