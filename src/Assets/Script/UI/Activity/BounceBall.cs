/*
 * Gives any body that hits this object a random push of 0 to 9 on x and 0 to 14 on y, unless
 * isBounce is off.
 */
using UnityEngine;

public class BounceBall : MonoBehaviour {
    public bool isBounce = true;

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (!isBounce)
			return;
        System.Random rd1 = new System.Random();
        float xForce = rd1.Next(10);

        System.Random rd2 = new System.Random();
        float yForce = rd2.Next(15);

        if (coll != null && coll.rigidbody != null)
        {
            coll.rigidbody.AddForce(new Vector2(xForce, yForce));
        }
    }
}
