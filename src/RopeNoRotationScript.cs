using UnityEngine;

public class RopeNoRotationScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void FixedUpdate() {
		Vector3 rot = transform.eulerAngles;
		rot.x = 0;
		rot.y = 0;
		
		Vector3 pos = transform.localPosition;
		pos.z = 0;
		transform.localPosition = pos;
		
		// Keeps only z rotation and z=0 position so rope pieces stay in the 2D plane.
		transform.eulerAngles = rot;
	}
}
