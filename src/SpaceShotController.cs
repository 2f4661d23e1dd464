/*
 * Once Go is called, moves this object each frame toward a point 1000 times the given direction,
 * at 10 units per second.
 */
using UnityEngine;

public class SpaceShotController : MonoBehaviour {

    private bool started;

    Vector3 target;

    public void Go(Vector3 direction)
    {
        target = direction * 1000;
        started = true;
    }

    private void Update()
    {
        if (!started)
            return;

        transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * 10);
    }
}
