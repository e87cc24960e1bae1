/*
 * Moves one enemy along the road path by passing itself to VertexManager every physics step, which
 * advances its roadVertexID and currentProgress at its speed; a rocket hit stalls it and drops a
 * repair pickup ahead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnemyManager : MonoBehaviour
{

    public VertexManager gm;

    public int roadVertexID = 1;
    public float currentProgress;

    public float speed = 12.0f;

    public GameObject repairUpPrefab;
    public GameObject explPrefab;
    // Use this for initialization
    void Start()
    {

    }

    private void FixedUpdate()
    {
        gm.SetEnemyPosition(this);
    }

    public void TakeDamage()
    {
        speed = 0;
        GetComponent<BoxCollider>().isTrigger = true;
        // Recover restores the speed of 12 and a solid collider after 2 s; until then the enemy is
        // a trigger the player can drive through.
        Invoke("Recover", 2f);

        GameObject repair = Instantiate(repairUpPrefab, transform.position, repairUpPrefab.transform.rotation);
        repair.transform.position = gm.GetNextRoadVertex(roadVertexID + 1) + Vector3.up * 0.5f;

        Instantiate(explPrefab, transform.position +  Vector3.up * 0.5f, explPrefab.transform.rotation);
    }


    void Recover(){
        speed = 12.0f;
        GetComponent<BoxCollider>().isTrigger = false;
    }
}
