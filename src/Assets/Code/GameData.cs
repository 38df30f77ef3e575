/*
 * A serializable save snapshot. The constructor copies the highest generation, currency, stat
 * upgrade cost, spawner interval and cost, plus the stats and sprite index of generations 0
 * through the highest, from GameStatus and the scene's BeingSpawner. LoadData writes them back and
 * refreshes the labels.
 */
using UnityEngine;

[System.Serializable]
public class GameData
{
    /// <summary>
    /// Marked non-serialized so the scene reference is not written into the save.
    /// </summary>
    [System.NonSerialized] GameStatus gameStatus;

    float highestGeneration;
    public array[] generationStats = new array[11];
    int[] generationSpriteIndex = new int[11];
    double currency;
    float statUpgradeCost;
    float spawnTime;
    float spawnTimeUpgradeCost;

    public GameData(GameStatus game)
    {
        gameStatus = game;
        highestGeneration = gameStatus.getHighestGen();
        currency = gameStatus.GetCurrency();
        statUpgradeCost = gameStatus.GetStatUpgradeCost();
        BeingSpawner spawner = Object.FindObjectOfType<BeingSpawner>();
        spawnTime = spawner.GetSpawnTime();
        spawnTimeUpgradeCost = spawner.GetSpawnTimeUpgradeCost();

        // The bound is inclusive: a highest generation of 2 saves entries 0, 1 and 2 and leaves
        // later entries null.
        for(int i=0; i <= highestGeneration; i++)
        {
            generationSpriteIndex[i] = gameStatus.getGenSpriteIndex(i);
            generationStats[i] = new array();

            for(int n=0; n < 3; n++)
            {
                generationStats[i].stat[n] = gameStatus.GetGenStat(i, n);
            }
        }
    }

    public void LoadData(GameStatus game)
    {
        game.setHighestGen(Mathf.RoundToInt(highestGeneration));
        // Adds the saved amount to whatever balance GameStatus holds at load time.
        game.ChangeCurrency(1, currency);
        game.SetStatUpgradeCost(statUpgradeCost);
        Object.FindObjectOfType<BeingSpawner>().SetSpawnSpeed(spawnTime, spawnTimeUpgradeCost);

        for(int i=0; i <= highestGeneration; i++)
        {
            game.setGenSpriteIndex(i, generationSpriteIndex[i]);

            for(int n=0; n < 3; n++)
            {
                game.SetGenStat(i, n, generationStats[i].stat[n]);
            }
        }

        game.UpdateAllText();
    }

    [System.Serializable]
    public class array
    {
        public float[] stat= new float[3];
    }

}
