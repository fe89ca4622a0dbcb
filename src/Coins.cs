/*
 * Spawns random coin prefabs onto free child slots of "coinpositions" at a fixed interval while
 * the game clock runs. It keeps at most six coins alive. Each coin's slot is encoded in its name,
 * so DeleteCoin can free the slot when CoinColision removes a picked-up coin.
 */
using UnityEngine;

public class Coins : MonoBehaviour
{

    /// <summary>
    /// Number of coins alive, held to at most 6 by GenerateCoins.
    /// </summary>
    private int tcoins;

    /// <summary>
    /// True where a slot holds a coin.
    /// </summary>
    private bool[] coinPositionsStates;
    private Transform coinpositions;

    private float timer;//temporizador para generar monedas nuevas
    public float regenerationTime = 3;
    public int regenerationQuantity = 1;


    // Use this for initialization
    void Start()
    {
        coinpositions = GameObject.Find("coinpositions").transform;
        coinPositionsStates = new bool[coinpositions.childCount];
        for (int i = 0; i < coinPositionsStates.Length; i++)
        {
            coinPositionsStates[i] = false;
        }
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (Game.isTimeOn)
        {
            // The timer is checked before it is advanced, so with the defaults a coin appears a
            // little over 3 s after the previous spawn.
            if (timer > regenerationTime)
            {
                GenerateCoins(regenerationQuantity);
                timer = 0;
            }
            timer += Time.fixedDeltaTime;
        }
    }

    public void GenerateCoins(int nCoins)
    {
        // With 5 coins alive and 3 requested, only 1 spawns. With 6 alive, none spawns.
        if (6 - tcoins < nCoins)
        {
            nCoins = 6 - tcoins;
        }
        for (int i = 0; i < nCoins; i++)
        {
            int randPos = Random.Range(0, coinPositionsStates.Length);
            // Needs a free slot, so there must be more slots than live coins.
            while (coinPositionsStates[randPos])
            {
                randPos = Random.Range(0, coinPositionsStates.Length);
            }
            coinPositionsStates[randPos] = true;
            // The upper bound is exclusive, so prefabs Coin1..Coin3 are used.
            int coin = Random.Range(1, 4);
            GameObject curCoin = Instantiate(Resources.Load("Prefabs/Coin" + coin)) as GameObject;
            curCoin.transform.position = coinpositions.transform.GetChild(randPos).transform.position;
            curCoin.transform.rotation = coinpositions.transform.GetChild(randPos).transform.rotation;
            // For "coin2_14", DeleteCoin's Substring(6) yields "14". This relies on the prefab
            // number being one digit.
            curCoin.name = "coin" + coin + "_" + randPos;
            tcoins++;
        }
    }

    public void DeleteCoin(Transform coin)
    {
        int posCoin = int.Parse(coin.name.Substring(6));
        Destroy(coin.gameObject);
        // The slot and count are released at once, even though Destroy removes the object later.
        coinPositionsStates[posCoin] = false;
        tcoins--;
    }
}
