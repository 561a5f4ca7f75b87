using UnityEngine;

/// <summary>
/// Switches the people object by whether this mesh is rendered by any camera.
/// </summary>
public class OnInvisible : MonoBehaviour {

    Renderer rend;

    public Transform mesh;

    public Transform people;

	// Use this for initialization
	void Start () {

        rend = mesh.GetComponent<Renderer>();
		
	}
	
	// Update is called once per frame
	void Update () {

       // isVisible also counts scene-view and shadow cameras, so the result can differ between the
       // editor and a build.
       if(!rend.isVisible)
        {
            // Hides the people object while the mesh is not rendered and shows it when it is.
            people.gameObject.SetActive(false);

            print("on invisible "+gameObject.name);
        }
       else
        {
            people.gameObject.SetActive(true);
            print("on visible " + gameObject.name);
        }

	}
}
