/*
 * Casts a ray from the main camera through the screen centre. An object tagged Enemy is put into
 * its Police GET_HIT state, and one tagged Partner gets GetHit on the Partner at its hierarchy
 * root.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class Crosshair
{
    public Text txt;
    public Transform CrosshairObj;
    public float Distance;
    public Transform target;
    RaycastHit hit;
    public Vector3 temp;
    public void CrosshairHit()
    {
    }
    public void HitEnemy()
    {
        // Screen.width / 2 is integer division, so on a 1920x1080 screen the ray passes through
        // pixel (960, 540).
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        Debug.DrawRay(Camera.main.transform.position, Camera.main.transform.forward, Color.green);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit))
        {
            if (hit.transform.tag == "Enemy")
            {
                Debug.Log("I'm looking at inside " + hit.transform.tag);
                hit.transform.GetComponent<Police>().enemyState = Police.EnemyState.GET_HIT;
            }
            else if (hit.transform.tag == "Partner")
            {
                hit.transform.root.GetComponent<Partner>().GetHit();
            }
        }
    }
}
