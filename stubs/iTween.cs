// Small working replacement of the iTween tween library: MoveTo along a path, linear, over scaled
// time, then the oncomplete message. It lives on the moved object and stops with it.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear
    }

    Vector3[] path;
    float time, elapsed;
    string oncomplete;
    GameObject oncompletetarget;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.path = (Vector3[])args["path"];
        tween.time = (float)args["time"];
        tween.oncomplete = (string)args["oncomplete"];
        tween.oncompletetarget = (GameObject)args["oncompletetarget"] ?? target;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float along = Mathf.Clamp01(time > 0 ? elapsed / time : 1) * (path.Length - 1);
        int i = System.Math.Min((int)along, path.Length - 2);
        transform.position = path[i] + (path[i + 1] - path[i]) * (along - i);
        if (elapsed >= time)
        {
            Destroy(this);
            if (oncomplete != null)
            {
                oncompletetarget.SendMessage(oncomplete);
            }
        }
    }
}
