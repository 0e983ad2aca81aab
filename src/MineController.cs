using UnityEngine;

/// <summary>
/// Holds gem sprites for other scripts; it has no behaviour of its own.
/// </summary>
public class MineController : MonoBehaviour
{
    public Sprite[] gems;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
