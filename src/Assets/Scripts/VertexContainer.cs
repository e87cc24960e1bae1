/*
 * Moves the enemy transform through the mesh's vertices in order, spending one second per segment
 * regardless of its length and looping back to vertex 0 after the last.
 */
using UnityEngine;

public class VertexContainer : MonoBehaviour {

    Mesh mesh;
    Vector3[] vertices;

    public Transform enemy;

    float currentProgress = 0f;
    int roadVertexID = 1;

    // Use this for initialization
    void Start () {
        mesh = GetComponent<MeshFilter>().mesh;
        vertices = mesh.vertices;

        for(int i = 0; i < vertices.Length; i++) {
            print(vertices[i]);
        }

        enemy.localPosition = vertices[0];
    }

    void FixedUpdate () {
        int prevroadVertexID = roadVertexID - 1;

        if (prevroadVertexID < 0)
        {
            prevroadVertexID = vertices.Length - 1;
        }

        currentProgress += Time.deltaTime;

        // Linear interpolation: at progress 0.5 between (0,0,0) and (4,0,0) the enemy is at
        // (2,0,0), applied as its local position.
        Vector3 newPos = (vertices[prevroadVertexID] + (vertices[roadVertexID] - vertices[prevroadVertexID]) * currentProgress);

        if (currentProgress > 1)
        {
            currentProgress = 0;
            roadVertexID++;
            if (roadVertexID >= vertices.Length)
            {
                roadVertexID = 0;
            }

        }

        enemy.localPosition = newPos;
    }
}
