/*
 * Drives one being. It wanders inside its page's box, produces currency on a timer, can be
 * dragged, and when dropped next to a being of the same generation it absorbs that being and moves
 * up one generation. Per-generation stats come from GameStatus; ApplyStats turns them into
 * production numbers, then ChangePage sends the being to the page for its generation. Each
 * generation sits on physics layer generation + 9, so the drop check finds only matching beings.
 * Whenever StopAllCoroutines ends the Move and Produce loops, MoveAway or GoToPage restarts them
 * on arrival.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class Evolver : MonoBehaviour
{
    [System.Serializable]
    public class array
    {
        /// <summary>
        /// One set of seven sprites for a generation, indexed by the 0 to 6 value that
        /// GameStatus.getGenSpriteIndex returns.
        /// </summary>
        public Sprite[] sprites = new Sprite[7];
    }

    new Camera camera;
    SpriteRenderer spriteRenderer;
    Upgrade upgrade;
    GameStatus gameStatus;
    Animator animator;
    ChangeArea changeArea;
    GenInfoUI genInfoUI;

    float[] stats = new float[3] { 0, 0, 0 };

    float produceIntervalTime = 2;
    float producePower = 1;
    float produceExtraChance = 10;
    float produceExtraMultiplier = 2;
    float castDistance = .5f;

    [Header("Spawn Parameters")]
    [SerializeField] private float xSpawnMin = -2.25f;
    [SerializeField] private float xSpawnMax = 2.25f;
    [SerializeField] private float ySpawnMin = -4.5f;
    [SerializeField] private float ySpawnMax = 3f;

    [SerializeField] private GameObject CurrencyHome = null;

    bool colliding = false;
    bool dragging = false;

    [SerializeField] private GameObject currencyDrop;
    public array[] generationSpritesArray = new array[5];

    Evolver otherBeing;
    Collider2D currentCollision;
    Vector2 targetPos;

    float produceOutput;

    float xDif;
    float yDif;

    int page;
    bool newHighestGen = false;
    int generation = 0;
    /// <summary>
    /// References are fetched in Awake because BeingDeployment calls SpawnBeing right after
    /// Instantiate, before Start would run.
    /// </summary>
    private void Awake()
    {
        camera = FindObjectOfType<Camera>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        upgrade = FindObjectOfType<Upgrade>();
        gameStatus = FindObjectOfType<GameStatus>();
        animator = GetComponent<Animator>();
        changeArea = FindObjectOfType<ChangeArea>();
        genInfoUI = FindObjectOfType<GenInfoUI>();
    }

    public void SpawnBeing(int generation)
    {
        SetBeing(generation);
        gameObject.layer = GetGenLayer(generation);
        StartCoroutine(Move());
        StartCoroutine(Produce());
    }

    public void SetBeing(int gen)
    {
        for(int i = 0; i < 3; i++)
        {
            stats[i] = gameStatus.GetGenStat(gen, i);
        }

        spriteRenderer.sprite = generationSpritesArray[gen].sprites[gameStatus.getGenSpriteIndex(gen)];
        Debug.Log("Sprite set to "+ spriteRenderer.sprite);
        ApplyStats();
    }

    IEnumerator Produce()
    {
        while (true)
        {
            ActuallyProduce();
            yield return new WaitForSeconds(produceIntervalTime);
        }
    }

    void ActuallyProduce()
    {
        // Random.Range with ints returns 0 to 99 and the check is inclusive, so a chance of 10
        // succeeds on 11 of 100 rolls.
        if (UnityEngine.Random.Range(0, 100) <= produceExtraChance)
        {
            produceOutput = producePower * produceExtraMultiplier;
            spriteRenderer.color = Color.yellow;
        }
        else
        {
            produceOutput = producePower;
        }

        animator.Play("BeingMove", 0, .25f);
        Instantiate(currencyDrop, transform.position, Quaternion.identity);
        gameStatus.ChangeCurrency(1, produceOutput);
        spriteRenderer.color = Color.white;
    }

    public float GetProduceOutput()
    {
        return produceOutput;
    }

    IEnumerator Move()
    {
        while (true)
        {
            // Targets stay in the spawn box shifted right by page*6, so a being on page 2 roams x
            // from 9.75 to 14.25.
            targetPos = new Vector2(UnityEngine.Random.Range(xSpawnMin + page * 6, xSpawnMax + page * 6), UnityEngine.Random.Range(ySpawnMin, ySpawnMax));
            float speed = 10f;
            if (UnityEngine.Random.Range(0, 100) <= 50)
            {
                animator.Play("BeingMove", 0, .25f);
                while (new Vector2(transform.position.x, transform.position.y) != targetPos)
                {
                    // While dragged, the loop only yields. OnMouseDrag rewrites targetPos to the
                    // being's own position, so this walk ends once the drag does.
                    if (!dragging)
                    {
                        speed = Vector2.Distance(transform.position, targetPos) + 2;
                        transform.position = Vector2.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
                        // z follows y: y = 3 gives z = -0.2 and y = -4.5 gives z = -0.95, so lower
                        // beings get smaller z.
                        transform.position = new Vector3(transform.position.x, transform.position.y, (transform.position.y - 5) / 10);
                    }
                    yield return new WaitForEndOfFrame();
                }
            }
            yield return new WaitForSeconds(5);
        }
    }

    IEnumerator MoveAway()
    {
        targetPos = new Vector2(UnityEngine.Random.Range(xSpawnMin + page * 6, xSpawnMax + page * 6), UnityEngine.Random.Range(ySpawnMin, ySpawnMax));
        while (new Vector2(transform.position.x, transform.position.y) != targetPos)
        {
            float speed = Vector2.Distance(transform.position, targetPos) + 2;
            transform.position = Vector2.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(Move());
        StartCoroutine(Produce());
    }

    /// <summary>
    /// A press yields one production at once and stores the offset from cursor to being, so the
    /// being does not jump onto the cursor.
    /// </summary>
    private void OnMouseDown()
    {
        dragging = true;
        ActuallyProduce();
        xDif = transform.position.x - camera.ScreenToWorldPoint(Input.mousePosition).x;
        yDif = transform.position.y - camera.ScreenToWorldPoint(Input.mousePosition).y;
    }

    private void OnMouseDrag()
    {
        if (dragging)
        {
            transform.position = new Vector3(camera.ScreenToWorldPoint(Input.mousePosition).x + xDif, camera.ScreenToWorldPoint(Input.mousePosition).y + yDif, (transform.position.y - 5) / 10);
            targetPos = transform.position;
            // Touching or crossing the page box edge ends the drag and walks the being back to a
            // random point inside. MoveAway then restarts Move and Produce.
            if(targetPos.x <= xSpawnMin + page*6 || targetPos.x >= xSpawnMax + page * 6 || targetPos.y <= ySpawnMin || targetPos.y >= ySpawnMax)
            {
                dragging = false;
                StopAllCoroutines();
                StartCoroutine(MoveAway());
            }
        }
    }

    private void OnMouseUp()
    {
        Debug.Log("Mouse Up");
        Vector2[] raycastPoints = new Vector2[8];
        raycastPoints[0] = new Vector2(1, 0);
        raycastPoints[1] = new Vector2(1, 1);
        raycastPoints[2] = new Vector2(0, 1);
        raycastPoints[3] = new Vector2(-1, 1);
        raycastPoints[4] = new Vector2(-1, 0);
        raycastPoints[5] = new Vector2(-1, -1);
        raycastPoints[6] = new Vector2(0, -1);
        raycastPoints[7] = new Vector2(1, -1);

        dragging = false;
        // Rays go out in eight directions, 45 degrees apart, and the first hit on this
        // generation's layer triggers a merge.
        for (int i = 0; i < 8; i++)
        {
            RaycastHit2D newBeing = CheckRaycast(raycastPoints[i]);

            // CheckRaycast put this being on layer 8 before casting; this puts it back on its
            // generation layer after each ray.
            gameObject.layer = GetGenLayer(generation);

            if (newBeing.collider)
            {
                otherBeing = newBeing.collider.GetComponent<Evolver>();
                Evolve();
                break;
            }
        }
    }

    RaycastHit2D CheckRaycast(Vector2 direction)
    {
        Debug.Log("Checking for hit");
        int layerMask = 1 << GetGenLayer(generation);
        // Moving to layer 8 takes this being off the masked layer, so the ray, which starts at its
        // own position, cannot hit itself.
        gameObject.layer = 8;
        return Physics2D.Raycast(transform.position, direction, castDistance, layerMask);
    }

    void Evolve()
    {
        Debug.Log("Evolving");
        Destroy(otherBeing.gameObject);
        generation++;

        gameObject.layer = GetGenLayer(generation);
        

        // Only a new record is passed to upgrade.UpgradeGeneration and sets newHighestGen, which
        // ChangePage later uses to turn the page view. Otherwise, stats and sprite are reloaded
        // for the new generation.
        if (generation > gameStatus.getHighestGen())
        {
            Debug.Log("Upgrading");
            upgrade.UpgradeGeneration(gameObject);
            newHighestGen = true;
            gameStatus.setHighestGen(generation);
        }
        else
        {
            SetBeing(generation);
        }
    }

    void ChangePage()
    {

        // Generations 0–3 use page 0, 4–6 page 1, 7–9 page 2, and 10 and up page 3. Going from
        // generation 3 to 4 raises the page limit to 1 and sends the being to (6, 0).
        if(generation <= 3)
        {
            page = 0;
            return;
        }
        else if(generation>3 && generation<=6)
        {
            if (page != 1)
            {
                page = 1;
                changeArea.IncreaseMaxPage(page);
            }
            else
            { 
                return;
            }
        }
        else if (generation > 6 && generation <= 9)
        {
            if(page != 2)
            {
                page = 2;
                changeArea.IncreaseMaxPage(page);
            }
            else
            {
                return;
            }
        }
        else if (generation > 9)
        {
            if (page != 3)
            {
                page = 3;
                changeArea.IncreaseMaxPage(page);
            }
            else
            {
                return;
            }
        }
        // The early returns above leave the running loops alone; only a page change stops them and
        // lets GoToPage restart them on arrival.
        StopAllCoroutines();
        StartCoroutine(GoToPage(page));
        if (newHighestGen)
        {
            changeArea.NextPage();
            newHighestGen = false;
        }
    }

    IEnumerator GoToPage(int p)
    {
        targetPos = new Vector2(p * 6, 0);
        while (new Vector2(transform.position.x, transform.position.y) != targetPos)
        {
            float speed = Vector2.Distance(transform.position, targetPos);
            // The +2 is added to the step length, not the speed, so each step covers at least 2
            // units; a 6-unit trip ends within about three steps.
            transform.position = Vector2.MoveTowards(transform.position, targetPos, Time.deltaTime * speed + 2);
            yield return new WaitForSeconds(.01f);
        }
        StartCoroutine(Move());
        StartCoroutine(Produce());
    }
    
    float getOtherGeneration()
    {
        return generation;
    }

    /// <summary>
    /// Only the first true flag raises its stat. All three stats are then written back to
    /// GameStatus for this generation before the panel, sprite, labels and production numbers are
    /// refreshed.
    /// </summary>
    public void IncreaseStat(bool st, bool sp, bool l)
    {
        if (st)
        {
            stats[0]++;

        }
        else if (sp)
        {
            stats[1]++;
        }
        else if (l)
        {
            stats[2]++;
        }

        for(int i =0; i < 3; i++)
        {
            gameStatus.SetGenStat(generation, i, stats[i]);
        }

        genInfoUI.SpawnPanel();
        spriteRenderer.sprite = generationSpritesArray[generation].sprites[gameStatus.getGenSpriteIndex(generation)];
        gameStatus.UpdateAllText();

        ApplyStats();
    }

    public void ApplyStats()
    {
        // Each stat level multiplies by 4. Stats (1, 1, 1) give power 4, a 1-second interval, 20%
        // extra chance and a 4x multiplier, while all zeros give 1, 4 s, 10% and 1x.
        producePower = Mathf.Pow(4, stats[0]);
        produceIntervalTime = 4 / Mathf.Pow(4, stats[1]);
        produceExtraChance = 10 + stats[2] * 10;
        produceExtraMultiplier = Mathf.Pow(4, stats[2]);
        ChangePage();
    }

    public float GetProducePower()
    {
        return producePower;
    }
    public float GetProduceIntervalTime()
    {
        return produceIntervalTime;
    }
    public float GetProduceExtraChance()
    {
        return produceExtraChance;
    }
    public float GetProduceExtraMultiplier()
    {
        return produceExtraMultiplier;
    }
    public int GetGen()
    {
        return generation;
    }

    int GetGenLayer(int g)
    {
        // Generation 0 uses layer 9 and generation 3 uses layer 12; layer 8 is left for the
        // raycast step.
        return g + 9;
    }
}
