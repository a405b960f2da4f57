using UnityEngine;

public class Junction : MonoBehaviour
{
    public Transform target;		// The character that's going to trigger this
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
    void OnTriggerStay(Collider other)
    {
        if(target == other.transform)
        {
            // Dot with world right: 1 when facing +X, 0 when facing across that axis, -1 when
            // facing -X.
            float dir = Vector3.Dot(other.transform.forward, Vector3.right);
            if(dir > 0)
            {

            }
            else if(dir == 0)
            {

            }
        }
    }
}
