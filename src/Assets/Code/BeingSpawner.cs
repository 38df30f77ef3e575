/*
 * Places deployer markers at random points inside a fixed box every spawnTime seconds, parented to
 * this object, with at most six alive at a time; each marker calls RemoveDeployer when clicked to
 * free its slot. Players can buy a half-second cut to the interval, and SetSpawnSpeed lets saved
 * values replace both the interval and its cost. Both labels show the current interval followed by
 * the next one, so 8 gives "8s > 7.5s".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BeingSpawner : MonoBehaviour
{
    private GameStatus gameStatus;
    [SerializeField] private float spawnTime = 8f;
    [SerializeField] private float spawnTimeUpgradeCost = 100f;

    [Header("Spawn Parameters")]
    [SerializeField] private float xSpawnMin = -2f;
    [SerializeField] private float xSpawnMax = 2f;
    [SerializeField] private float ySpawnMin = -3f;
    [SerializeField] private float ySpawnMax = 3f;

    [SerializeField] private BeingDeployment spawnDeployer;

    [SerializeField] private Text spawnDetailText;
    [SerializeField] private Text spawnUpgradeText;

    int maxDeployers = 6;
    private int existingDeployers = 0;
    // Start is called before the first frame update
    void Start()
    {
        gameStatus = FindObjectOfType<GameStatus>();
        spawnDetailText.text = spawnTime.ToString() + "s > " + (spawnTime - .5f).ToString() + "s";
        spawnUpgradeText.text = spawnTimeUpgradeCost.ToString();
        StartCoroutine(Spawn());
    }

    IEnumerator Spawn()
    {
        while (true)
        {
            // The wait reads spawnTime on every loop, so a purchased or loaded interval applies
            // from the next wait onward.
            yield return new WaitForSeconds(spawnTime);
            SpawnBeing();
        }
    }

    public void SpawnBeing()
    {
        if (existingDeployers < maxDeployers)
        {
            Instantiate(spawnDeployer, new Vector2(Random.Range(xSpawnMin, xSpawnMax), Random.Range(ySpawnMin, ySpawnMax)), Quaternion.identity, gameObject.transform);
            existingDeployers++;
        }
    }

    public void RemoveDeployer()
    {
        existingDeployers--;
    }

    public float GetSpawnTime()
    {
        return spawnTime;
    }

    public float GetSpawnTimeUpgradeCost()
    {
        return spawnTimeUpgradeCost;
    }

    public void SetSpawnSpeed(float time, float cost)
    {
        spawnTime = time;
        spawnTimeUpgradeCost = cost;
        spawnDetailText.text = spawnTime.ToString() + "s > " + (spawnTime - .5f).ToString() + "s";
        spawnUpgradeText.text = spawnTimeUpgradeCost.ToString();
    }

    public void UpgradeSpawnSpeed()
    {
        // Currency must strictly exceed the cost. Each purchase cuts 0.5 s and multiplies the cost
        // by ten, so 8 s at 100 becomes 7.5 s at 1000.
        if(gameStatus.GetCurrency() > spawnTimeUpgradeCost && spawnTime > 0)
        {
            gameStatus.ChangeCurrency(-1, spawnTimeUpgradeCost);
            spawnTime -= .5f;
            spawnTimeUpgradeCost *= 10f;
            spawnDetailText.text = spawnTime.ToString() + "s > " + (spawnTime - .5f).ToString() + "s";
            spawnUpgradeText.text = spawnTimeUpgradeCost.ToString();
        }
    }
}
