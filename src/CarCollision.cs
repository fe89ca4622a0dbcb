/*
 * Takes car life off the shared Game.carlife when this trigger hits walls or parked cars, scaled
 * by the root rigidbody's speed. It then sends Crash to the car root.
 */
using UnityEngine;

public class CarCollision : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        var rigidbody = transform.root.rigidbody;
        // Contacts below 0.1 units per second cost nothing.
        if (rigidbody.velocity.magnitude < .1)
        {
            return;
        }

        switch (other.tag)
        {
            case "Walls":
                // Speed 3 gives (int)6.6 = 6, so 60 damage. The clamp also caps life at 75 after
                // any wall hit.
                Game.carlife = Mathf.Clamp(Game.carlife - 10 * ((int)(rigidbody.velocity.magnitude * 2.2f)), 0, 75);
                transform.root.SendMessage("Crash", 1.0);
                break;
            case "staticCar":
                // The factor is held to 1..7, so a parked-car hit costs between 10 and 70.
                Game.carlife = Mathf.Clamp(Game.carlife - 10 * Mathf.Clamp((int)(rigidbody.velocity.magnitude * 1.5f), 1, 7), 0, 75);
                transform.root.SendMessage("Crash", 0.0);
                break;
        }
    }

    void OnTriggerStay(Collider other)
    {
    }
}
