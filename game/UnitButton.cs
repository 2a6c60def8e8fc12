/*
 * Keeps a unit's radio button enabled only while the unit is purchased and the player's funds
 * cover its build cost, tinting it white when enabled and black when disabled. CheckAvailable runs
 * in Start and switches the button off when the unit is missing or not bought, after which Update
 * leaves it alone. Otherwise Update compares funds with the build cost each frame and retints only
 * when the enabled state changes.
 */
using UnityEngine;

[RequireComponent(typeof(UIRadioBtn))]
public class UnitButton : MonoBehaviour
{
    public Unit Unit;
    private UIRadioBtn button;

    private bool wasEnabled;
    private bool available = true;

	// Use this for initialization
	void Start ()
	{
        button = gameObject.GetComponent<UIRadioBtn>();
        CheckAvailable();
	    // This is read after CheckAvailable, so a button that CheckAvailable disabled becomes the
	    // baseline and Update does not retint it again.
	    wasEnabled = button.controlIsEnabled;
	}

    public void CheckAvailable()
    {
        available = true;
        if (Unit == null || Unit.PuchaseID == EPurchaseID.NONE || !CoreGame.Instance.CheckPurchase(Unit.PuchaseID))
        {
            button.controlIsEnabled = false;
            available = false;
            Clicked();
        }
    }

    // Update is called once per frame
    void Update ()
    {
        if (!available)
        {
            return;
        }

        // set the states of our buttons depending on if we have enough cash to afford them
        if (GameManager.instance.PlayerTeam.fundsManager.Funds >= Unit.BuildCost)
        {
            if (!button.controlIsEnabled)
            {
                button.controlIsEnabled = true;
            }
        }
        else
        {
            if (button.controlIsEnabled)
            {
                button.controlIsEnabled = false;
            }
        }

        if (wasEnabled != button.controlIsEnabled)
        {
            Clicked();
            wasEnabled = button.controlIsEnabled;
        }
	}

    private void Clicked()
    {
        if (button.controlIsEnabled)
        {
            button.SetColor(Color.white);
        }
        else
        {
            button.SetColor(Color.black);
        }
    }
}
