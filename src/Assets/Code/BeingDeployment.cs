/*
 * A clickable marker. When clicked, it creates a generation-0 being at its own position, frees one
 * of the spawner's deployer slots and destroys itself. Every frame it keeps its z at -1.
 */
using UnityEngine;

public class BeingDeployment : MonoBehaviour
{
    [Header("Spawn Parameters")]
    [SerializeField] private float xSpawnMin = -2f;
    [SerializeField] private float xSpawnMax = 2f;
    [SerializeField] private float ySpawnMin = -3f;
    [SerializeField] private float ySpawnMax = 2f;

    [Header("Variables")]
    [SerializeField] private float fallSpeed = .1f;

    private BeingSpawner beingSpawner;
    [SerializeField] private Evolver being;
    private Vector2 spawnTarget;
    // Start is called before the first frame update
    void Start()
    {
        beingSpawner = FindObjectOfType<BeingSpawner>();
    }

    private void Update()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, -1f);
    }

    private void OnMouseDown()
    {
        // The field is overwritten with the new instance, which is then started as generation 0.
        being = Instantiate(being, transform.position, Quaternion.identity);
        beingSpawner.RemoveDeployer();
        being.GetComponent<Evolver>().SpawnBeing(0);
        Destroy(gameObject);
        return;
    }
}
