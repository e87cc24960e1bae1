/*
 * Builds the road path from a bone chain, moves enemies along it via SetEnemyPosition, and runs
 * the shared HP meter: HP drains over time, and reaching 0 or 100 pauses time and shows a panel
 * until ResetScene reloads the level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class VertexManager : MonoBehaviour
{
    Mesh mesh;
    public Transform enemy;
    public Transform firstBone;


    List<Vector3> vertices;

    public GameObject player;
    public Slider HPslider;
    public Text HPtext;

    public GameObject victoryPanel;
    public GameObject gameoverPanel;

    

    float currentProgress = 0f;
    public int playerHP = 50;
    int roadVertexID = 1;

    // Use this for initialization
    void Start()
    {
        HPslider.maxValue = 100;
        vertices = new List<Vector3>();
        vertices.Add(firstBone.position);
        var bone = firstBone.GetChild(0);
        vertices.Add(bone.position);

        // Follows only the first child at each level, so the path is the bone chain's world
        // positions captured once at start; firstBone needs at least one child.
        while (bone.childCount > 0){
            bone = bone.GetChild(0);
            vertices.Add(bone.position);
        }

        for (int i = 0; i < vertices.Count; i++)
        {
            print(vertices[i]);

        }

        // Starts at once and removes 1 HP every 3 s of scaled time.
        InvokeRepeating("ReduceHP", 0, 3);
    }

    void ReduceHP(){
        playerHP--;
    }

    void FixedUpdate()
    {
        if (playerHP <= 0){
            playerHP = 0;
            Time.timeScale = 0;
            gameoverPanel.SetActive(true);
        }
        if(playerHP >= 100){
            playerHP = 100;
            Time.timeScale = 0;
            victoryPanel.SetActive(true);
        }

        HPslider.value = playerHP;
        HPtext.text = playerHP.ToString() + " %";
    }


    public void SetEnemyPosition(EnemyManager e){
        int prevroadVertexID = e.roadVertexID - 1;

        if (prevroadVertexID < 0)
        {
            prevroadVertexID = vertices.Count-1;
        }

        // Dividing by segment length keeps world speed constant: speed 12 on a 24-unit segment
        // with a 0.02 s step adds 0.01, so the segment takes 2 s; overshoot past 1 is dropped, not
        // carried.
        e.currentProgress += Time.deltaTime * e.speed / Vector3.Distance(vertices[prevroadVertexID], vertices[e.roadVertexID]);

        Vector3 newPos = (vertices[prevroadVertexID] + (vertices[e.roadVertexID] - vertices[prevroadVertexID]) * e.currentProgress);

        if (e.currentProgress > 1)
        {
            e.currentProgress = 0;
            e.roadVertexID++;
            if (e.roadVertexID >= vertices.Count)
            {
                e.roadVertexID = 0;
            }

        }
        e.transform.position = newPos;
    }

    public Vector3 GetNextRoadVertex(int roadVertexID){
        if(roadVertexID >= vertices.Count){
            roadVertexID = 0;
        }
        return vertices[roadVertexID];
    }

	public void ResetScene() {
        // The end screens set timeScale to 0, so it is restored before reloading.
        Time.timeScale = 1;
		var scene = SceneManager.GetActiveScene().buildIndex;
		SceneManager.LoadScene(scene);
	}
}
