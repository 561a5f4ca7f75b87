/*
 * Casts a ray from the main camera through the screen centre and stores the hit object in target
 * and the hit point in temp; when nothing is hit, both keep their previous values.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class Crosshair1
{
    public Text txt;
    public GameObject CrosshairObj;
    public float Distance;
    public Transform target;
    RaycastHit hit;
    public Vector3 temp;
    public void CrosshairHit()
    {

        Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit))
        {
            if (hit.collider != null)
            {
                target = hit.transform;
                temp = hit.point;

            }
        }
    }

}
