/// <summary>
/// Holds the credits text reference only.
/// </summary>
public class Store : UnityEngine.MonoBehaviour
{
    public SpriteText CreditsText;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
