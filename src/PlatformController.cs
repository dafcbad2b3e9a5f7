/*
 * Base for input controllers. Init stores five callbacks that a subclass calls as touch events
 * arrive; any of them may be null, and a later Init replaces all five.
 */
using UnityEngine;

public class PlatformController : MonoBehaviour {
    protected System.Action beginCallBack;
    protected System.Action<Vector2> moveCallBack;
    protected System.Action<float>  scaleCallBack;
    protected System.Action updateCallBack;
    protected System.Action endCallBack;

    public virtual void Init(System.Action begin,System.Action<Vector2> move,System.Action<float> scale,System.Action update,System.Action end)
    {
        beginCallBack = begin;
        moveCallBack = move;
        scaleCallBack = scale;
        updateCallBack = update;
        endCallBack = end;
    }
}
