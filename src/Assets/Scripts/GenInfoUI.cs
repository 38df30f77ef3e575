/*
 * Slides a generation-info panel vertically between a resting height of 10 and a shown height of
 * 0, and turns on or refreshes the per-generation panels. Each toggle flips the target height and
 * runs one coroutine that eases the object there. SpawnPanel reads the highest generation from the
 * shared GameStatus, which is found in Start.
 */
using System.Collections;
using UnityEngine;

public class GenInfoUI : MonoBehaviour
{
    private GameStatus gameStatus;
    [SerializeField] private Canvas genInfoCanvas;
    /// <summary>
    /// Indexed by generation number, so with the default size of 11 only generations 0 to 10 have a
    /// panel.
    /// </summary>
    [SerializeField] GenInfoPanel[] genInfoPanel = new GenInfoPanel[11];
    private float[] yPosition = new float[2];
    private int posIndex, genInfoPanelIndex;

    void Start()
    {
        gameStatus = FindObjectOfType<GameStatus>();

        yPosition[0] = 10;
        yPosition[1] = 0;
        transform.position = new Vector2(transform.position.x, yPosition[0]);
    }

    public void ToggleGenInfo()
    {
        // Stopping the running slide first lets a toggle mid-move reverse direction from wherever
        // the panel currently is.
        StopAllCoroutines();
        StartCoroutine(ToggleMenu());
    }

    IEnumerator ToggleMenu()
    {
        if (posIndex == 0) posIndex = 1;
        else posIndex = 0;

        Vector3 targetPos = new Vector2(transform.position.x, yPosition[posIndex]);
        // Speed grows with the square of the remaining distance. A full 10-unit slide moves at
        // 100.1 units per second, and the 0.1 keeps short moves from stalling.
        float speed = (Mathf.Pow(Vector2.Distance(transform.position, targetPos), 2) + 0.1f);

        while (transform.position != targetPos)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void SpawnPanel()
    {
        // For example, a highest generation of 3.6 rounds to 4 and activates panel 4.
        genInfoPanel[Mathf.RoundToInt(gameStatus.getHighestGen())].gameObject.SetActive(true);
    }

    public void RespawnPanel(int g) // Gen to collect data from
    {
        genInfoPanel[g].CollectPanelInfo();
    }
}
