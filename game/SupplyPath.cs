using UnityEngine;

[RequireComponent(typeof(iTweenPath))]
public class SupplyPath : MonoBehaviour 
{

    /// <summary>
    /// Index of the iTweenPath node where the plane drops its supplies.
    /// </summary>
    public int NodeToDropGoodiesAt;

    private iTweenPath myPath;

    public iTweenPath Path
    {
        get
        {
            return myPath;
        }
    }

    public int TeamID;

	// Use this for initialization
	void Start () 
    {
        // Set in Start, so Path is null until this object's Start has run.
        myPath = this.gameObject.GetComponent<iTweenPath>();
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
}
