/*
 * Slides the upgrades panel between a resting height of -10 and a shown height of 0. Its
 * horizontal position follows the current page from ChangeArea. Each toggle stops any running
 * slide and starts a new one toward the flipped height.
 */
using System.Collections;
using UnityEngine;

public class UpgradesUI : MonoBehaviour
{
    private ChangeArea changeArea;
    private float[] yPosition = new float[2];
    private int posIndex;

    void Start()
    {
        changeArea = FindObjectOfType<ChangeArea>();

        yPosition[0] = -10;
        yPosition[1] = 0;
        transform.position = new Vector2(0, yPosition[0]);
    }

    public void ToggleUpgrades()
    {
        StopAllCoroutines();
        StartCoroutine(ToggleMenu());
    }

    IEnumerator ToggleMenu()
    {
        if (posIndex == 0) posIndex = 1;
        else posIndex = 0;

        // Pages are 6 units apart, so page 2 targets x = 12.
        Vector2 targetPos = new Vector2(changeArea.GetPage() * 6, yPosition[posIndex]);
        float speed = (Mathf.Pow(Vector2.Distance(transform.position, targetPos), 2) + 0.1f);

        // Only x and y are compared, so the loop can end even if z differs.
        while (new Vector2(transform.position.x, transform.position.y) != targetPos)
        {
            transform.position = Vector2.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
            yield return new WaitForSeconds(0.01f);
        }
    }
}
