/*
 * On each Fire1 press, casts a ray from the main camera through the mouse position and, where it
 * hits a collider, places a copy of the Resources waypoint prefab, parented under this object.
 */
using UnityEngine;

public class WaypointCreator : MonoBehaviour
{

    private GameObject waypointPrefab;

    public WaypointCreator()
    {
    }

    // Use this for initialization
    void Start()
    {
        waypointPrefab = (GameObject)Resources.Load("Prefabs/Waypoint");
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            RaycastHit raycastHit;
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
            if (Physics.Raycast(ray, out raycastHit, Mathf.Infinity))
            {
                GameObject waypointObject = Instantiate(waypointPrefab);
                waypointObject.name = "Waypoint";
                waypointObject.transform.position = raycastHit.point;
                // SetParent keeps the world position here, so the waypoint stays at the hit point.
                waypointObject.transform.SetParent(this.transform);
            }
        }
    }
}
