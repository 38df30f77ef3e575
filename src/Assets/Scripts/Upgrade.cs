/*
 * Shows an upgrade menu for one chosen Evolver. When the player picks strength, speed or luck, it
 * raises that stat and hides the menu.
 */
using UnityEngine;

public class Upgrade : MonoBehaviour
{
    private Evolver evolver;
    [SerializeField] Canvas canvas;

    void Start()
    {
        evolver = FindObjectOfType<Evolver>();
        canvas.gameObject.SetActive(false);
    }

    public void UpgradeGeneration(GameObject evolverGameObject)
    {
        // The Evolver found in Start is replaced here, so upgrades go to the object that opened
        // the menu.
        evolver = evolverGameObject.GetComponent<Evolver>();
        canvas.gameObject.SetActive(true);
    }

    public void UpgradeStrength()
    {
        // Exactly one of the three flags is true for each upgrade.
        evolver.IncreaseStat(true, false, false);
        CloseMenu();
    }

    public void UpgradeSpeed()
    {
        evolver.IncreaseStat(false, true, false);
        CloseMenu();
    }

    public void UpgradeLuck()
    {
        evolver.IncreaseStat(false, false, true);
        CloseMenu();
    }

    public void CloseMenu()
    {
        canvas.gameObject.SetActive(false);
    }
}
