/*
 * Launches the linked rocket base when an enemy missile enters this trigger, unless the base is
 * nuked or cooling down, or this copy is a network object it does not own.
 */
using UnityEngine;

public class AutoLauncher : MonoBehaviour {

    public RocketBase Launcher;

    void Start()
    {
    }

    void Update()
    {

    }

    public void OnTriggerEnter(Collider collider)
    {
        if(Launcher == null || (networkView != null && !networkView.isMine))
        {
            return;
        }

        if(collider.CompareTag("Rocket"))
        {
            Missile missile = collider.GetComponent<Missile>();
            
            // A missile of the base's own team never causes a launch.
            if(missile != null && !Launcher.Nuked && !Launcher.Cooling && missile.TeamID != Launcher.TeamID)
            {
                Debug.Log("launching because a unit is close");
                Launcher.Launch();
            }
        }
    }
}
