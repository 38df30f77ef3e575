/*
 * Plays the game through text commands (wait, click, drag, press, key) sent to Game.Command, and
 * reads the results back from scene objects found by name or by type. Every test starts from a
 * freshly built scene with no save file, so currency, costs and generation stats begin at their
 * starting values. The helpers build on one another: Hatch waits and clicks every deployer, Merge
 * drags one being onto another that has stopped moving, Grow repeats hatching and merging until a
 * generation appears, and EarnOver100 clicks a being until it has made enough currency. All steps
 * run in order against one shared scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static System.FormattableString;

// The scene is global, as in Unity: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of the game, and of the rules they rest on, each played through the scene that the start builds.
public class GameTests
{
    /// <summary>
    /// xUnit creates a new instance for each test. The save is deleted before Build so that a game
    /// saved by an earlier test is not loaded into this one. File.Delete does not throw when the
    /// file is already gone.
    /// </summary>
    public GameTests()
    {
        File.Delete(Application.persistentDataPath + "/GameData.dk");
        Game.Build();
    }

    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    static GameObject Named(string name) => Engine.scene.First(g => g.name == name);

    static string TextOf(string name) => Named(name).GetComponent<Text>().text;

    /// <summary>
    /// Only x and y are sent. Invariant formatting keeps the decimal point a dot under any culture,
    /// so 1.5 never becomes "1,5".
    /// </summary>
    static void Click(Component c) => Game.Command(Invariant($"click {c.transform.position.x} {c.transform.position.y}"));

    static void Drag(Component c, float x, float y) => Game.Command(Invariant($"drag {c.transform.position.x} {c.transform.position.y} {x} {y}"));

    /// <summary>
    /// Waits 8 * count + 1 seconds and then clicks every deployer present. For count 2 that is
    /// "wait 17", and DeployersAppear shows one deployer after 9 seconds. With count 0 it waits 1
    /// second and hatches from whatever deployers already exist.
    /// </summary>
    static void Hatch(int count)
    {
        Game.Command("wait " + (8 * count + 1));
        foreach (BeingDeployment deployer in All<BeingDeployment>())
        {
            Click(deployer);
        }
    }

    /// <summary>
    /// Each page is 6 units wide. Page 1 allows x from 3.75 to 8.25, and y has the same range on
    /// every page.
    /// </summary>
    static void InBounds(Evolver being, int page)
    {
        Assert.InRange(being.transform.position.x, -2.25f + 6 * page, 2.25f + 6 * page);
        Assert.InRange(being.transform.position.y, -4.5f, 3f);
    }

    // Drags one being onto another once that one stands still, trying again while both are there.
    static void Merge(Evolver being, Evolver other)
    {
        // Stops after three drags or once other tests false, which happens when a merge removes
        // it.
        for (int tries = 0; tries < 3 && other; tries++)
        {
            Vector3 spot;
            // Beings wander, so the position is sampled every 0.05 seconds until two samples
            // match. A drag to a stale spot could miss.
            do
            {
                spot = other.transform.position;
                Game.Command("wait 0.05");
            }
            while (other.transform.position != spot);
            Drag(being, spot.x, spot.y);
        }
    }

    // Hatches and merges beings, choosing strength for each new generation, until one reaches the generation.
    static Evolver Grow(int generation)
    {
        // Runs at most 200 rounds. The final First throws InvalidOperationException if no being
        // has reached the generation by then.
        for (int tries = 0; tries < 200 && !All<Evolver>().Any(b => b.GetGen() >= generation); tries++)
        {
            Hatch(0);
            // Groups follow the order of first appearance, so the lowest listed generation with
            // two or more beings is merged first.
            var pair = All<Evolver>().GroupBy(b => b.GetGen()).FirstOrDefault(g => g.Count() > 1);
            if (pair == null)
            {
                // No pair exists yet, so this waits one spawn interval for more deployers.
                Game.Command("wait 8");
                continue;
            }
            Merge(pair.First(), pair.Last());
            // The canvas appears only when a merge makes a generation with no stats yet. Answering
            // it with strength keeps later generations predictable.
            if (Named("UpgradeCanvas").activeSelf)
            {
                Game.Command("press UpgradeStrength");
            }
        }
        return All<Evolver>().First(b => b.GetGen() >= generation);
    }

    /// <summary>
    /// Has no limit on rounds. Each click adds the being's produce power, which is 1 for a new
    /// generation-0 being.
    /// </summary>
    static void EarnOver100(Evolver being)
    {
        while (All<GameStatus>()[0].GetCurrency() <= 100)
        {
            Click(being);
        }
    }

    [Fact]
    public void SpriteIndexFollowsTheStrongestStats()
    {
        GameStatus gameStatus = Object.FindObjectOfType<GameStatus>();
        float[][] stats = { new float[] { 0, 0, 0 }, new float[] { 3, 1, 0 }, new float[] { 0, 2, 0 }, new float[] { 1, 0, 3 },
            new float[] { 2, 2, 1 }, new float[] { 0, 1, 2 }, new float[] { 2, 0, 1 }, new float[] { 2, 1, 1 } };
        int[] expected = { 0, 1, 3, 5, 2, 4, 6, 0 };
        // Each generation's stats are set and then checked at once. For example, generation 1 gets
        // 3, 1, 0 and must give index 1.
        for (int gen = 0; gen < stats.Length; gen++)
        {
            for (int i = 0; i < 3; i++)
            {
                gameStatus.SetGenStat(gen, i, stats[gen][i]);
            }
            Assert.Equal(expected[gen], gameStatus.getGenSpriteIndex(gen));
        }
    }

    [Fact]
    public void DeployersAppear()
    {
        Game.Command("wait 9");
        BeingDeployment deployer = Assert.Single(All<BeingDeployment>());
        Assert.InRange(deployer.transform.position.x, -2f, 2f);
        Assert.InRange(deployer.transform.position.y, -3f, 3f);
        // Shows the current spawn interval and the next one.
        Assert.Equal("8s > 7.5s", TextOf("SpawnDetail"));
        Assert.Equal("100", TextOf("SpawnUpgradeCost"));
        Game.Command("wait 60");
        // After 69 seconds in all, which is more than eight intervals of 8 seconds, the test still
        // expects six deployers, so the count stops at six.
        Assert.Equal(6, All<BeingDeployment>().Length);
    }

    [Fact]
    public void ClickingADeployerHatchesABeing()
    {
        // 50 seconds is enough for all six deployers to appear.
        Game.Command("wait 50");
        BeingDeployment deployer = All<BeingDeployment>()[0];
        Vector3 spot = deployer.transform.position;
        Click(deployer);
        Evolver being = Assert.Single(All<Evolver>());
        Assert.Equal(0, being.GetGen());
        Assert.Equal("Gen0_0", being.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Vector2.Distance(spot, being.transform.position) < .5f);
        // Hatching uses up the deployer, and another one fills its place after one interval.
        Assert.Equal(5, All<BeingDeployment>().Length);
        Game.Command("wait 8");
        Assert.Equal(6, All<BeingDeployment>().Length);
    }

    [Fact]
    public void BeingsProduceCurrency()
    {
        Hatch(1);
        Evolver being = All<Evolver>()[0];
        // Hatching alone already gave 1 currency and dropped one currency object.
        Assert.Equal("1", TextOf("Currency"));
        Assert.Single(All<CurrencyDrop>());
        Click(being);
        Assert.Equal("2", TextOf("Currency"));
        Game.Command("wait 2");
        // The drop is gone within 2 seconds, and by 4 seconds the being has produced 1 more on its
        // own.
        Assert.Empty(All<CurrencyDrop>());
        Game.Command("wait 2");
        Assert.Equal("3", TextOf("Currency"));
    }

    [Fact]
    public void BeingsWanderAndAreDragged()
    {
        Hatch(1);
        Evolver being = All<Evolver>()[0];
        Drag(being, 1, 1);
        Assert.True(Vector2.Distance(being.transform.position, new Vector2(1, 1)) < .01f);
        // x = 5 lies past the page 0 limit of 2.25, so the being is held back below 4.
        Drag(being, 5, 1);
        Assert.True(being.transform.position.x < 4);
        for (int i = 0; i < 20; i++)
        {
            Game.Command("wait 1");
            InBounds(being, 0);
        }
    }

    [Fact]
    public void MergingTwoBeingsOfOneGeneration()
    {
        // Hatch(2) waits 17 seconds, so two deployers exist to hatch two generation-0 beings.
        Hatch(2);
        Evolver[] beings = All<Evolver>();
        Merge(beings[0], beings[1]);
        Assert.Equal(1, Assert.Single(All<Evolver>()).GetGen());
        Assert.True(Named("UpgradeCanvas").activeSelf);
        Game.Command("press UpgradeStrength");

        Hatch(2);
        // Filters on generation 0 because the earlier generation-1 being is still in the scene.
        beings = All<Evolver>().Where(b => b.GetGen() == 0).ToArray();
        Merge(beings[0], beings[1]);
        // Generation 1 already has stats, so no stat choice is offered.
        Assert.False(Named("UpgradeCanvas").activeSelf);
        Assert.Equal(2, All<Evolver>().Count(b => b.GetGen() == 1));
        Assert.Equal("Gen1_1", beings[0].GetComponent<SpriteRenderer>().sprite.name);
        // Choosing strength raises produce power from 1 to 4.
        Assert.Equal(4, beings[0].GetProducePower());
    }

    [Fact]
    public void ChoosingAStatMakesTheNewGeneration()
    {
        Hatch(2);
        Evolver[] beings = All<Evolver>();
        Merge(beings[0], beings[1]);
        Assert.True(Named("UpgradeCanvas").activeSelf);
        Game.Command("press UpgradeSpeed");
        Evolver being = Assert.Single(All<Evolver>());
        Assert.Equal(1, being.GetGen());
        // Choosing speed sets generation 1's stats to 0, 1, 0 and gives sprite Gen1_3.
        Assert.Equal(new[] { 0f, 1f, 0f }, Enumerable.Range(0, 3).Select(i => All<GameStatus>()[0].GetGenStat(1, i)));
        Assert.Equal("Gen1_3", being.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Named("GenInfoPanel1").activeSelf);
        Assert.Equal("1 > 2", TextOf("SpeedValue"));
        Assert.Equal("0 > 1", TextOf("StrengthValue"));
        Assert.False(Named("UpgradeCanvas").activeSelf);
    }

    [Fact]
    public void BuyingAStatUpgradeRaisesTheHighestGeneration()
    {
        Hatch(1);
        Evolver being = All<Evolver>()[0];
        // Fails quietly because the player cannot afford it yet: the text stays empty and power
        // stays 1.
        Game.Command("press UpgradeGenStrength");
        Assert.Equal("", TextOf("StrengthValue"));
        Assert.Equal(1, being.GetProducePower());
        EarnOver100(being);
        double currency = All<GameStatus>()[0].GetCurrency();
        Game.Command("press UpgradeGenStrength");
        // Costs 100. The next price, 10000, is shown afterwards.
        Assert.Equal(currency - 100, All<GameStatus>()[0].GetCurrency());
        Assert.Equal("1 > 2", TextOf("StrengthValue"));
        Assert.Equal("10000", TextOf("StrengthCost"));
        Assert.Equal(4, being.GetProducePower());
        Assert.Equal("4", TextOf("GenInfoPanel0.strengthValue"));
    }

    [Fact]
    public void BuyingAFasterSpawner()
    {
        Hatch(1);
        // Cannot be afforded yet, so the interval text does not change.
        Game.Command("press UpgradeSpawnSpeed");
        Assert.Equal("8s > 7.5s", TextOf("SpawnDetail"));
        EarnOver100(All<Evolver>()[0]);
        double currency = All<GameStatus>()[0].GetCurrency();
        Game.Command("press UpgradeSpawnSpeed");
        Assert.Equal(currency - 100, All<GameStatus>()[0].GetCurrency());
        Assert.Equal("7.5s > 7s", TextOf("SpawnDetail"));
        // The price rises from 100 to 1000 after one purchase.
        Assert.Equal("1000", TextOf("SpawnUpgradeCost"));
    }

    [Fact]
    public void GenerationFourMovesToTheNextPage()
    {
        Evolver being = Grow(4);
        Game.Command("wait 3");
        // The camera x of 6 matches page 1 in InBounds.
        Assert.Equal(6, Named("Main Camera").transform.position.x);
        InBounds(being, 1);
        // There is no page after 1, while PreviousPage stays usable.
        Assert.False(Named("NextPage").GetComponent<Button>().interactable);
        Game.Command("press PreviousPage");
        Game.Command("wait 3");
        Assert.Equal(0, Named("Main Camera").transform.position.x);
        Assert.True(Named("NextPage").GetComponent<Button>().interactable);
        Assert.False(Named("PreviousPage").GetComponent<Button>().interactable);
    }

    [Fact]
    public void PanelsSlideAndShowTheGeneration()
    {
        // Each toggle is pressed twice, 0.05 seconds apart, so the second press reverses the slide
        // partway through. The panels must end back at their hidden positions.
        Game.Command("press ToggleUpgrades");
        Game.Command("press ToggleGenInfo");
        Game.Command("wait 0.05");
        Game.Command("press ToggleUpgrades");
        Game.Command("press ToggleGenInfo");
        Game.Command("wait 1");
        Assert.Equal(-10, Named("UpgradesPanel").transform.position.y);
        Assert.Equal(10, Named("GenInfo").transform.position.y);

        Game.Command("press ToggleUpgrades");
        Game.Command("press ToggleGenInfo");
        Game.Command("wait 1");
        Assert.Equal(new Vector3(0, 0, 0), Named("UpgradesPanel").transform.position);
        Assert.Equal(new Vector3(0, 0, 0), Named("GenInfo").transform.position);
        Game.Command("press ToggleUpgrades");
        Game.Command("press ToggleGenInfo");
        Game.Command("wait 1");
        Assert.Equal(-10, Named("UpgradesPanel").transform.position.y);
        Assert.Equal(10, Named("GenInfo").transform.position.y);

        // Grow chooses strength, so generation 1 shows a strength value of 4.
        Grow(1);
        Assert.Equal("Gen #1", TextOf("GenInfoPanel1.GenNumber"));
        Assert.Equal("4", TextOf("GenInfoPanel1.strengthValue"));
        Assert.Equal("0.25/s", TextOf("GenInfoPanel1.speedValue"));
        Assert.Equal("10% 1x", TextOf("GenInfoPanel1.luckValue"));
    }

    [Fact]
    public void EscapeSavesAndQuits()
    {
        Grow(1);
        Game.Command("key Escape");
        Assert.True(Engine.quit);
        GameData data = SaveSystem.LoadGame();
        // Generation 1 holds the strength that Grow chose. Generation 2 was never made, so its
        // entry is null.
        Assert.Equal(new[] { 1f, 0f, 0f }, data.generationStats[1].stat);
        Assert.Null(data.generationStats[2]);
    }

    [Fact]
    public void ASavedGameIsLoadedAtStart()
    {
        Evolver grown = Grow(1);
        EarnOver100(grown);
        Game.Command("press UpgradeSpawnSpeed");
        EarnOver100(grown);
        Game.Command("press UpgradeGenSpeed");
        string currency = TextOf("Currency");
        Game.Command("key Escape");
        // The save is not deleted here, so Build loads it and the currency, costs and upgrade
        // texts carry over.
        Game.Build();
        Assert.Equal(currency, TextOf("Currency"));
        Assert.Equal("10000", TextOf("StrengthCost"));
        Assert.Equal("7.5s > 7s", TextOf("SpawnDetail"));
        Assert.Equal("1000", TextOf("SpawnUpgradeCost"));
        Assert.Equal("1 > 2", TextOf("StrengthValue"));
        Assert.Equal("1 > 2", TextOf("SpeedValue"));
        Evolver being = Grow(1);
        // Generation 1's stats came from the save, so merging offers no choice and the being keeps
        // the strength sprite.
        Assert.False(Named("UpgradeCanvas").activeSelf);
        Assert.Equal("Gen1_1", being.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(4, being.GetProducePower());
    }
}
