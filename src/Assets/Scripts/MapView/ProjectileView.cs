/*
 * Drives one projectile visual. SetType chooses which child object is the visible body, and
 * SetAnimationSpline gives the path and speed to the PolyBezierAnimator on this object. That body
 * is shown only when the animator reports its first running frame. SetPosition and SetDepth
 * forward to components on the chosen body, and OnTargetReached plays its end animation, notifies
 * it and stops the tail particles.
 */
using UnityEngine;
using GalveTor;

namespace Alsanor.Hex4{
public class ProjectileView : MonoBehaviour {

    public ParticleSystem tail;
    public GameObject hand;
    public GameObject rocket;
    public PlungerSelector plunger;
    public ClampPosition clamp;

    public PolyBezierAnimator splineAnimator;

    /// <summary>
    /// The body chosen by SetType, shared by every other member; it stays null until SetType
    /// receives Hand or Rocket, and other types leave it unchanged.
    /// </summary>
    private GameObject current;

    private void Awake ()
    {
        hand.SetActive(false);
        rocket.SetActive(false);
        plunger.gameObject.SetActive(false);
        splineAnimator = GetComponent<PolyBezierAnimator>();
        splineAnimator.onStarted += onSplineAnimationStarted;
    }

    private void onSplineAnimationStarted()
    {
        // Unsubscribes before showing the body, so this instance switches the body on only once
        // even if onStarted is raised again.
        splineAnimator.onStarted -= onSplineAnimationStarted;
        current.SetActive(true);
    }

    public void SetType(ProjectileType type)
    {
        switch (type){
        case ProjectileType.Hand:
            // Hand selects the clamp object and Rocket the plunger object; the later component
            // lookups do nothing when the chosen body lacks the component they look for.
            current = clamp.gameObject;
            break;
        case ProjectileType.Rocket:
            current = plunger.gameObject;
            break;
        }
    }

    public void SetPosition(Vector3 pos)
    {
        if (current != null){
            var moveable = current.GetComponent<ClampPosition>();
            if (moveable != null){
                moveable.SetPosition(pos);
                moveable.Play();
            }
        }
    }

    public void SetDepth(int depth)
    {
        if (current != null){
            var plunger = current.GetComponent<PlungerSelector>();
            if (plunger != null)
            {
                plunger.SetArrow(depth);
            }
        }
    }

    public void OnTargetReached()
    {
        // With a legacy Animation that has clips, the body plays it and is hidden after the
        // default clip's length; otherwise the body stays visible.
        if(current.GetComponent<Animation>() != null && current.GetComponent<Animation>().GetClipCount() > 0)
        {
            current.GetComponent<Animation>().Play();
            Invoke("OnAnimationFinished", current.GetComponent<Animation>().clip.length);
        }
        current.SendMessage("OnTargetReached", SendMessageOptions.DontRequireReceiver);

        tail.enableEmission = false;
    }

    public void SetAnimationSpline(PolyBezier spline,float speed)
    {
        splineAnimator.curveToFollow = spline;
        splineAnimator.speed = speed;
    }

    public float GetAnimationDurationByType(ProjectileType type)
    {
        switch (type)
        {
            case ProjectileType.Hand:
                return -0.7f;
            default:
                return 0f;
        }
    }

    void OnAnimationFinished()
    {
        current.SetActive(false);
    }

}
}
