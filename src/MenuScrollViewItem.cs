using UnityEngine;

public class MenuScrollViewItem : MonoBehaviour
{

    protected float baseBackgroundSpriteHeight = 170.0f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public virtual float GetHeight()
    {
        return 0.0f;
    }

    public virtual void Unselect()
    {
        
    }
}
