/*
 * Catches the first bounce ball that touches it, enables the pot bottom object and slides itself
 * 29 units down. On arrival it sends "GotGachaBall" with the ball id to target. Reset restores the
 * start position and returns the ball to local zero.
 */
using UnityEngine;

public class GachaBallContainer : MonoBehaviour {
    public GameObject target;
    public EdgeCollider2D gachaPotBottom;
    Vector3 originalPos;
    Vector3 targetPos;
    bool isGotBall = false;
    GameObject bounceBall = null;
    int ballID = -1;
    bool isInit = false;

    void Awake()
    {
        isInit = true;
        originalPos = transform.localPosition;
        targetPos = new Vector3(originalPos.x, originalPos.y - 29f, originalPos.z);
    }

    void Update() {
        if (isGotBall) {
            // Moving half the remaining distance each frame takes 8 frames to get within 0.2 of a
            // 29 unit drop, since 29/256 is about 0.11.
            transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, 0.5f);
            if (Mathf.Abs(transform.localPosition.y - targetPos.y) < 0.2f) {
				isGotBall = false;
                target.SendMessage("GotGachaBall", ballID);
            }
        }
    }
    void OnCollisionEnter2D(Collision2D coll) {
        if (!isGotBall) {
            BounceBall b = coll.gameObject.GetComponent<BounceBall>();
            if (b != null) {
                gachaPotBottom.gameObject.SetActive(true);
                isGotBall = true;
                bounceBall = b.gameObject;
                ballID = 0;
            }
        }
    }

    public void Reset()
    {
        // Skipped until Awake has stored the start position.
        if (!isInit)
            return;
        transform.localPosition = originalPos;
        isGotBall = false;
        ballID = -1;
        if (bounceBall != null) {
            bounceBall.transform.localPosition = Vector3.zero;
        }
    }
}
