using UnityEngine;
using Xunit;

// The scene is global, as in Unity: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameStatusTests
{
    [Fact]
    public void SpriteIndexFollowsTheStrongestStats()
    {
        Game.Build();
        GameStatus gameStatus = Object.FindObjectOfType<GameStatus>();

        float[][] stats = { new float[] { 0, 0, 0 }, new float[] { 3, 1, 0 }, new float[] { 0, 2, 0 }, new float[] { 1, 0, 3 },
            new float[] { 2, 2, 1 }, new float[] { 0, 1, 2 }, new float[] { 2, 0, 1 }, new float[] { 2, 1, 1 } };
        int[] expected = { 0, 1, 3, 5, 2, 4, 6, 0 };
        for (int gen = 0; gen < stats.Length; gen++)
        {
            for (int i = 0; i < 3; i++)
            {
                gameStatus.SetGenStat(gen, i, stats[gen][i]);
            }
            Assert.Equal(expected[gen], gameStatus.getGenSpriteIndex(gen));
        }
    }
}
