using UnityEngine;

/// <summary>
/// Make something spin
/// </summary>
public class Spinner : MonoBehaviour
{
    private float yAngle;
    // Use this for initialization
    void Start()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
        // 90 degrees per second, independent of frame rate.
        yAngle += 90 * Time.deltaTime;
        transform.rotation = Quaternion.Euler(0, yAngle, 0);
    }
}
