/*
 * Holds the shared game state: currency, the highest generation reached, three stats per
 * generation (strength, speed and luck at indices 0 to 2) and a cached sprite index per
 * generation. Evolver reads stats and sprite choice from here, and the upgrade methods spend
 * currency to raise one stat of the highest generation. After such a change, UpdateAllText
 * refreshes the three stat rows. Each row update also reapplies stats to every living being of the
 * highest generation and respawns its info panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStatus : MonoBehaviour
{
    
    private GenInfoUI genInfoUI;

    public array[] generationStats = new array[5];
    /// <summary>
    /// -1 marks a generation whose sprite has not been chosen yet; getGenSpriteIndex fills it in.
    /// </summary>
    [SerializeField] private int[] genSpriteIndex = new int[5];
    [SerializeField] private Text currencyText;
    [SerializeField] private double currency = 0;
    [SerializeField] private int highestGeneration = 0;

    [SerializeField] private Text strengthValueText;
    [SerializeField] private Text strengthCostText;
    [SerializeField] private Text speedValueText;
    [SerializeField] private Text speedCostText;
    [SerializeField] private Text luckValueText;
    [SerializeField] private Text luckCostText;
    float statUpgradeCost = 100f;

    [System.Serializable]
    public class array
    {
        public float[] stat = new float[3];
    }

    private void Start()
    {
        genInfoUI = FindObjectOfType<GenInfoUI>();
        // Every generation starts with no sprite chosen, and generation 0 starts with all stats at
        // zero.
        setGenSpriteIndex();
        for(int i =0; i<3; i++)
        {
            SetGenStat(0,i,0);
        }
    }

    void setGenSpriteIndex()
    {
        for(int i = 0; i < genSpriteIndex.Length; i++)
        {
            genSpriteIndex[i] = -1;
        }
    }

    public void setGenSpriteIndex(int gen, int index)
    {
        genSpriteIndex[gen] = index;
    }

    public void setHighestGen(int gen)
    {
        Debug.Log("Setting new highest generation to " + gen);
        highestGeneration = gen;
    }

    public float getHighestGen()
    {
        return highestGeneration;
    }

    public void SetGenStat(int gen, int stat, float value)
    {
        generationStats[gen].stat[stat] = value;
    }

    public float GetGenStat(int gen, int stat)
    {
        Debug.Log("Getting generation " + gen + ", stat: " + generationStats[gen].stat[stat]);
        return generationStats[gen].stat[stat];
    }

    public int getGenSpriteIndex(int gen)
    {
        Debug.Log("Getting Sprite Index for Generation " + gen);
        int sprite = 0;

        // A stored choice is returned as is, so later stat changes keep the old sprite unless the
        // entry is set back below 0.
        if (genSpriteIndex[gen] >= 0)
        {
            Debug.Log("Sprite Index = " +sprite);
            return genSpriteIndex[gen];
        }

        int i = 0, j = 0;
        float tempStat;
        string tempName;
        float[] tempArray = new float[] { generationStats[gen].stat[0], generationStats[gen].stat[1], generationStats[gen].stat[2] };
        string[] stats = new string[] { "Strength", "Speed", "Luck" };

        // A three-element ascending bubble sort that moves the stat names along with their values,
        // so index 2 ends up the largest and index 1 the middle.
        for (; i < 2; i++)
        {
            for (j = 0; j < 2 - i; j++)
            {
                if (tempArray[j] > tempArray[j + 1])
                {
                    tempStat = tempArray[j];
                    tempName = stats[j];
                    tempArray[j] = tempArray[j + 1];
                    stats[j] = stats[j + 1];
                    tempArray[j + 1] = tempStat;
                    stats[j + 1] = tempName;
                }
            }
        }

        // A largest value more than twice the middle gives a single-stat sprite (Strength 1, Speed
        // 3, Luck 5). Otherwise a middle above the smallest gives a pair sprite (Strength and
        // Speed 2, Speed and Luck 4, Luck and Strength 6), and anything else gives sprite 0. For
        // example, stats (3, 1, 0) sort to 0, 1, 3 with Strength on top, and 3 > 2, so sprite 1.
        // Stats (2, 2, 0) leave Strength and Speed on top, so sprite 2.
        if (tempArray[2] > tempArray[1] * 2)
        {
            if (stats[2] == "Strength")
            {
                sprite = 1;
            }
            if (stats[2] == "Speed")
            {
                sprite = 3;
            }
            if (stats[2] == "Luck")
            {
                sprite = 5;
            }
        }
        else if (tempArray[2] <= tempArray[1] * 2 && tempArray[1] > tempArray[0])
        {
            if ((stats[2] == "Strength" && stats[1] == "Speed") || (stats[1] == "Strength" && stats[2] == "Speed"))
            {
                sprite = 2;
            }
            if ((stats[2] == "Speed" && stats[1] == "Luck") || (stats[1] == "Speed" && stats[2] == "Luck"))
            {
                sprite = 4;
            }
            if ((stats[2] == "Luck" && stats[1] == "Strength") || (stats[1] == "Luck" && stats[2] == "Strength"))
            {
                sprite = 6;
            }
        }
        else if(tempArray[2] <= tempArray[1]*2 && tempArray[1] == tempArray[0])
        {
            sprite = 0;
        }

        genSpriteIndex[gen] = sprite;
        Debug.Log("Sprite = " + sprite);
        return sprite;
    }

    /// <summary>
    /// sign is 1 to add and -1 to spend; the label is rewritten on every change.
    /// </summary>
    public void ChangeCurrency(double sign, double value)
    {
        currency += sign * value;
        currencyText.text = currency.ToString();
    }

    public double GetCurrency()
    {
        return currency;
    }

    public float GetStatUpgradeCost()
    {
        return statUpgradeCost;
    }

    public void SetStatUpgradeCost(float cost)
    {
        statUpgradeCost = cost;
    }

    public void UpgradeGenStrength()
    {
        // Currency must strictly exceed the cost. One cost is shared by all three stats and grows
        // a hundredfold per purchase: 100, then 10,000, then 1,000,000.
        if (currency > statUpgradeCost)
        {
            ChangeCurrency(-1, statUpgradeCost);
            SetGenStat(highestGeneration, 0, GetGenStat(highestGeneration, 0) + 1);
            statUpgradeCost *= 100;
            UpdateAllText();
        }
    }

    void UpdateStrengthText()
    {
        // Shows the current level and the next one, such as "2 > 3".
        strengthValueText.text = GetGenStat(highestGeneration, 0).ToString() + " > " + (GetGenStat(highestGeneration, 0)+1).ToString();      
        strengthCostText.text = statUpgradeCost.ToString();
        Debug.Log("Updating being of the highest evolution");
        UpdateHighestGenBeings();
    }


    public void UpgradeGenSpeed()
    {
        if (currency > statUpgradeCost)
        {
            ChangeCurrency(-1, statUpgradeCost);
            SetGenStat(highestGeneration, 1, GetGenStat(highestGeneration, 1) + 1);
            statUpgradeCost *= 100;
            UpdateAllText();
        }
    }

    void UpdateSpeedText()
    {
        speedValueText.text = GetGenStat(highestGeneration, 1).ToString() + " > " + (GetGenStat(highestGeneration, 1) + 1).ToString();
        speedCostText.text = statUpgradeCost.ToString();
        UpdateHighestGenBeings();
    }

    public void UpgradeGenLuck()
    {
        if (currency > statUpgradeCost)
        {
            ChangeCurrency(-1,statUpgradeCost);
            SetGenStat(highestGeneration, 2, GetGenStat(highestGeneration, 2) + 1);
            statUpgradeCost *= 100;
            UpdateAllText();
        }
    }

    void UpdateLuckText()
    {
        luckValueText.text = GetGenStat(highestGeneration, 2).ToString() + " > " + (GetGenStat(highestGeneration, 2) + 1).ToString();
        luckCostText.text = statUpgradeCost.ToString();
        UpdateHighestGenBeings();
    }

    /// <summary>
    /// Compares each being's generation with the highest one. Only on a match does it reload that
    /// being's stats and sprite and respawn the info panel.
    /// </summary>
    void UpdateHighestGenBeings()
    {
        Evolver[] beings = FindObjectsOfType<Evolver>();
        
        foreach (Evolver being in beings)
        {
            if (being.GetGen() == highestGeneration)
            {
                Debug.Log(being + " is of the highest generation and will be set for generation " + highestGeneration);
                being.SetBeing(highestGeneration);
                genInfoUI.RespawnPanel(highestGeneration);
            }
        }
    }

    public void UpdateAllText()
    {
        Debug.Log("Updating all upgrade texts");
        UpdateStrengthText();
        UpdateSpeedText();
        UpdateLuckText();
    }
}
