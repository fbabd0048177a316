/*
 * Each frame moves source to target's world position, doing nothing while either is unset.
 */
using UnityEngine;



public class TransformFollow : MonoBehaviour {

    [SerializeField]
    Transform source;
    [SerializeField]
    Transform target;

    void Update()
    {
        if(source == null || target == null)
        {
            return;
        }

        source.position = target.position;
    }
}
