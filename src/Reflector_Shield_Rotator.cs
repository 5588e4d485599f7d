/*
 * Creates two cubes at x = 0.75 and x = -0.75 and rotates both every frame by the same Euler
 * angles, one in its own space and one in world space, so the two spaces can be compared side by
 * side.
 */
using UnityEngine;

public class Reflector_Shield_Rotator : MonoBehaviour
{
	public float xAngle, yAngle, zAngle;
	public Material selfMat, worldMat; 
	private GameObject cube1, cube2;

	void Awake()
	{
		// Materials are assigned in Awake, so selfMat and worldMat must already be set in the
		// inspector.
		cube1 = GameObject.CreatePrimitive(PrimitiveType.Cube);
		cube1.transform.position = new Vector3(0.75f, 0, 0);
		cube1.GetComponent<Renderer>().material = selfMat;
		cube1.name = "Self";
		cube2 = GameObject.CreatePrimitive(PrimitiveType.Cube);
		cube2.transform.position = new Vector3(-0.75f, 0, 0);
		cube2.GetComponent<Renderer>().material = worldMat;
		cube2.name = "World";

	}

	// Update is called once per frame
	void Update ()
	{
		cube1.transform.Rotate(xAngle, yAngle, zAngle, Space.Self);
		cube2.transform.Rotate(xAngle, yAngle, zAngle, Space.World);
	}
}
