using UnityEngine;

public class Autosprite : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	void LateUpdate()
	{
		// Match the camera's rotation so the sprite always faces the view plane.
		transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward,
         Camera.main.transform.rotation * Vector3.up);
	}
}
