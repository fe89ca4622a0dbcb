/*
 * Applies a coin's effect when something enters its trigger. Points go to the checkpoint, time to
 * Parking's counter and repairs to car life. It then reports the pickup and hands the coin back to
 * Coins to be removed.
 */
using UnityEngine;

public class CoinColision : MonoBehaviour
{
    public enum coinType
    {
        POINTS,
        TIME,
        REPAIR

    }

    public coinType type;

    public int value;
    private Coins coinPositions;
    /// <summary>
    /// Cleared every Update, so several trigger entries in one frame, such as from different
    /// colliders of the car, count once.
    /// </summary>
    private bool isColliding;

    private Parking parking;

    void Start()
    {
        coinPositions = GameObject.Find("coinpositions").GetComponent<Coins>();
        parking = GameObject.Find("parking").GetComponent<Parking>();
        isColliding = false;
    }

    void Update()
    {
        isColliding = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!isColliding)
        {
            isColliding = true;
            if (coinPositions)
            {
                switch (type)
                {
                    case coinType.POINTS:

                        // Banked in extraPoints and paid out with the next park's score.
                        GameObject.Find("checkpoint").GetComponent<Checkpoint>().extraPoints += value;
                        break;

                    case coinType.TIME:

                        // Subtracts value from Parking's timeCount.
                        parking.timeCount -= value;
                        break;

                    case coinType.REPAIR:

                        Game.carlife += value;
                        // Repairs never raise life above 100.
                        Game.carlife = (Game.carlife <= 100) ? Game.carlife : 100;
                        parking.lifefx = Game.carlife;
                        break;
                }

                parking.OnReceiveExtraCoin(type);
                // Frees the coin's slot and destroys the coin. Without the Coins object, nothing
                // happens at all.
                coinPositions.DeleteCoin(transform);
            }
        }
    }
}
