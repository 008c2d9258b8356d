using UnityEngine;

public class RotateCamera : MonoBehaviour
{
	

    public float rotationSpeed = 5f;

    // Start is called before the first frame update
    void Start()
    {
    }


    void Update()
    {
	    // Turns about its own up axis at rotationSpeed degrees per second, whatever the frame
	    // rate.
	    transform.Rotate(Vector3.up * (rotationSpeed* Time.deltaTime));
    }
}
