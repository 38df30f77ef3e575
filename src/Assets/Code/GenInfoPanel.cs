/*
 * Shows the highest generation's number and the production figures its three stats give. The
 * values are read from GameStatus on Awake and again whenever CollectPanelInfo is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenInfoPanel : MonoBehaviour
{
    GenInfoUI genInfoUI;
    GameStatus gameStatus;

    [SerializeField] Text GenNumber;
    [SerializeField] Text strengthValue;
    [SerializeField] Text speedValue;
    [SerializeField] Text luckValue;

    float[] stats = new float[] { 0,0,0 };
    float index;

    private void Awake()
    {
        CollectPanelInfo();
    }

    public void CollectPanelInfo()
    {
        genInfoUI = FindObjectOfType<GenInfoUI>();
        gameStatus = FindObjectOfType<GameStatus>();
        index = gameStatus.getHighestGen();

        GenNumber.text = "Gen #" + index;

        stats[0] = gameStatus.GetGenStat(Mathf.RoundToInt(index), 0);
        stats[1] = gameStatus.GetGenStat(Mathf.RoundToInt(index), 1);
        stats[2] = gameStatus.GetGenStat(Mathf.RoundToInt(index), 2);

        ApplyStats();
    }

    void ApplyStats()
    {

        float producePower = Mathf.Pow(4, stats[0]);
        // The reciprocal of Evolver's interval, shown as productions per second: speed 0 gives
        // 0.25/s, matching a 4-second interval.
        float produceIntervalTime = (Mathf.Pow(4, stats[1]) / 4);
        float produceExtraChance = 10 + stats[2] * 10;
        float produceExtraMultiplier = Mathf.Pow(4, stats[2]);

        strengthValue.text = producePower.ToString();
        speedValue.text = produceIntervalTime.ToString() + "/s";
        // Luck 1 shows as "20% 4x": the extra chance, then the multiplier applied on an extra
        // roll.
        luckValue.text = produceExtraChance.ToString()+"% " + produceExtraMultiplier.ToString() + "x";
    }
}
