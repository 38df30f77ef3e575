using UnityEngine;

[System.Serializable]
public class GameData : MonoBehaviour
{
    GameStatus gameStatus;

    float highestGeneration;
    public array[] generationStats = new array[11];
    int[] generationSpriteIndex = new int[11];

    public GameData(GameStatus game)
    {
        gameStatus = FindObjectOfType<GameStatus>();
        highestGeneration = gameStatus.getHighestGen();

        for(int i=0; i <= highestGeneration; i++)
        {
            generationSpriteIndex[i] = gameStatus.getGenSpriteIndex(i);

            for(int n=0; n < 3; n++)
            {
                gameStatus = FindObjectOfType<GameStatus>();
                generationStats[i].stat[n] = gameStatus.GetGenStat(i, n);
            }
        }
    }

    public class array
    {
        public float[] stat= new float[3];
    }

}
