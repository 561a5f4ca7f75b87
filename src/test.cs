/*
 * Each frame casts a ray toward player from one unit along this object's up direction, reaching as
 * far as the radius of col's SphereCollider. inside is set only when the hit collider is named
 * Ganstar.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI;

public class test : MonoBehaviour {
    public RaycastHit hit;
    public float fieldOfViewAngle = 110f;
    public Vector3 dirction;
    public Transform player;
    public Transform col;
    public bool inside;
    void Start () 
    {
	
	}
	
	void Update ()
    {
        Vector3 direction = player.transform.position - transform.position;
        // Reset every frame, so inside reflects only the current frame's ray.
        inside = false;
        RaycastHit hit;
        if (Physics.Raycast(transform.position + transform.up, direction.normalized, out hit, col.GetComponent<SphereCollider>().radius))
        {
            print(hit.transform.name);
            if (hit.collider.name == "Ganstar")
            {
                print("find you");
                inside = true;
            }
        }
	}
}
